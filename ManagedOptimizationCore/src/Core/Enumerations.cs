/*
 * Defines the public enums the optimizer reports and is configured with, and the internal
 * interfaces that declare entry points into the native OptimizationCore.Interop library. Each
 * native object comes from one of the Create functions, which receives a GCHandle to its managed
 * owner and returns an IntPtr. That pointer is the first argument of every other call on the same
 * object. The Set...Callback methods hand delegate types from CallbackDelegates to the native
 * object, and CommandLineOptimizer_Run then starts a run from a command line.
 * TailingDivisionType.Both has the value 3, the bitwise OR of LastValue (1) and TimeInterval (2).
 */
using InteropDotNet;
using System;
using System.Runtime.InteropServices;

namespace Synoro.Core
{
    /// <summary>Declares the reason for a search trace event.</summary>
    public enum TerminationReason
    {
        /// <summary>Normal operation, no termination.</summary>
        Unknown = 0,

        /// <summary>Time limit.</summary>
        Time,

        /// <summary>Objective value limit reached.</summary>
        Value,

        /// <summary>Iteration limit.</summary>
        Iteration,

        /// <summary>Time limit relative to time of the best solution known
        /// before the search.</summary>
        RelativeTime,

        /// <summary>Time limitrelative to the time of the last improvement.</summary>
        RelativeTimeToLast,

        /// <summary>Tailing off limit for objective value reached.</summary>
        ValueTailingOff,

        /// <summary>Tailing off limit for objective value trend reached.</summary>
        ValueTrendTailingOff,

        /// <summary>Search halt by external command.</summary>
        Stopped,

        /// <summary>No solving units left.</summary>
        NoActiveSolvingUnits,

        /// <summary>
        /// Used only internally.
        /// </summary>
        Paused,

        /// <summary>No more solutions to produce. No more feasible branches.</summary>
        NoMoreSolutions,

        /// <summary>No initial solution can be found.</summary>
        NoInitialSolution,

        /// <summary>The initial solution(s) didn't meet some criteria, i.e. they were invalid.</summary>
        InitialSolutionIllegal,

        /// <summary>All solving unit calls has been performed.</summary>
        SolvingUnitCalls
    }

    /// <summary>Options for treating tailing of the value mean and value trend.</summary>
    public enum TailingDivisionType
    {
        /// <summary>Use only the last value per division.</summary>
        LastValue = 1,

        /// <summary>Use the time interval per division.</summary>
        TimeInterval = 2,

        /// <summary>Use both options.</summary>
        Both = 3
    }

    /// <summary>
    /// The termination reference type determines whether tailing off should consider
    /// time or the number of iterations.
    /// </summary>
    public enum TailingOffTerminationReference
    {
        /// <summary>Use time based termination references.</summary>
        Runtime = 0,

        /// <summary>Use iteration based termination references.</summary>
        Iterations = 1
    }

    /// <summary>Type of data, which to exchange.</summary>
    public enum SolutionExchangeMode
    {
        /// <summary>No exchange</summary>
        NoExchange = 0,

        /// <summary>Best Found Solution.</summary>
        BestAvailable = 1,

        /// <summary>Best Valid Solution.</summary>
        BestValidSolution = 2,

        /// <summary>Best Valid and Invalid Solution.</summary>
        BestValidAndInvalid = 3
    }
} //namespace Synoro.Core

namespace Synoro.Core.Internal
{
    /// <summary>
    /// Entry points for the native input-data object, bound at runtime to OptimizationCore.Interop
    /// through the RuntimeDllImport attribute rather than at compile time with DllImport. Every
    /// call uses the cdecl calling convention.
    /// </summary>
    public interface IInputDataMethods
    {
        /// <summary>
        /// GCHandle is a struct that wraps one pointer-sized value, so it crosses to native code as
        /// that value. The returned IntPtr is the native object that the two setters below expect
        /// as nativeObj.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        IntPtr InputData_Create(GCHandle managedHandle);

        /// <summary>
        /// The delegate reaches native code as a function pointer. The managed side has to keep a
        /// reference to the delegate instance for as long as native code may call it, because a
        /// collected delegate leaves that pointer invalid.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void InputData_SetDestroyCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        /// <summary>
        /// The handler receives the change object only as a native-sized pointer (nint), not as a
        /// managed object.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void InputData_SetHandleChangeInternalCallback(IntPtr nativeObj, CallbackDelegates.DGHandleChangeObject cb);

        /// <summary>
        /// DGSerialize takes a destination pointer and returns an int, and it also writes a second
        /// pointer through its out parameter.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void InputData_SetGetSerializedBytesCallback(IntPtr nativeObj, CallbackDelegates.DGSerialize cb);
    }

    /// <summary>
    /// Same pattern as IInputDataMethods: create with the owner's GCHandle, then register callbacks
    /// on the returned pointer.
    /// </summary>
    public interface IChangeObjectMethods
    {
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        IntPtr ChangeObject_Create(GCHandle managedHandle);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void ChangeObject_SetDestroyCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        /// <summary>
        /// DGMergeChangeObject passes the other change object as a raw nint, so the handler sees
        /// only a pointer. The same delegate-lifetime rule as for the destroy callback applies
        /// here.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void ChangeObject_SetMergeInternalCallback(IntPtr nativeObj, CallbackDelegates.DGMergeChangeObject cb);
    }

    /// <summary>
    /// Entry points for the native command-line optimizer. Unlike the other two interfaces, this
    /// one also has an explicit Destroy, default print routines that a managed handler can forward
    /// to, and functions that register typed command-line parameters.
    /// </summary>
    public interface ICommandLineOptimizerMethods
    {
        /// <summary>
        /// Besides the owner handle, Create takes a second native pointer, unmanagedOpt, and two
        /// flags. These bools carry no MarshalAs attribute, so they use the default bool marshaling
        /// rather than the one-byte form declared for Run's return value.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        IntPtr CommandLineOptimizer_Create(GCHandle managedHandle, IntPtr unmanagedOpt, bool requireInput,
                                           bool allowCancel);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_Destroy(IntPtr nativeObj);

        /// <summary>
        /// DGVoid is the parameterless callback type. In this interface it is shared by five
        /// setters: destroy, cancel, print result, print solving-unit statistics and print summary.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetDestroyCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetGlobalInitialSeedCallback(IntPtr nativeObj, CallbackDelegates.DGPar1Int cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetCancelOptimizationCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        /// <summary>
        /// The callback receives the time as a double and the solution and solving unit as native
        /// pointers. CommandLineOptimizer_DefaultPrintBestSolution takes the same three values in
        /// the same order after nativeObj, so a handler can pass them on unchanged.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetPrintBestSolutionCallback(IntPtr nativeObj,
                                                               CallbackDelegates.DGOnBestSolutionFound cb);

        /// <summary>
        /// Same as the best-solution callback, with an objective index between the solution and the
        /// solving unit. The matching default printer keeps that order.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetPrintBestSolutionObjectiveCallback(IntPtr nativeObj,
                                                                        CallbackDelegates.
                                                                            DGOnBestSolutionObjectiveFound cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetPrintResultCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        /// <summary>
        /// The reason arrives as the TerminationReason enum, marshaled as its underlying int. See
        /// DefaultPrintTerminationReason for the numbering.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetPrintTerminationReasonCallback(IntPtr nativeObj,
                                                                    CallbackDelegates.DGPrintTerminationReason cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetPrintSummaryCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        /// <summary>
        /// DGPar1String delivers an LPWStr pointer as a managed UTF-16 string. The same delegate
        /// type also serves the print-line and print-error-line setters.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetInputSourceCallback(IntPtr nativeObj, CallbackDelegates.DGPar1String cb);

        /// <summary>
        /// Each of these five setters registers a callback that gets the parameter name as UTF-16
        /// text plus a value of one type. The types (int, Int64, string, double, bool) match the
        /// Add...Parameter functions below.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetSetIntParameterCallback(IntPtr nativeObj, CallbackDelegates.DGSetIntParameter cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetSetInt64ParameterCallback(IntPtr nativeObj,
                                                               CallbackDelegates.DGSetInt64Parameter cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetSetStringParameterCallback(IntPtr nativeObj,
                                                                CallbackDelegates.DGSetStringParameter cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetSetDoubleParameterCallback(IntPtr nativeObj,
                                                                CallbackDelegates.DGSetDoubleParameter cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetSetBoolParameterCallback(IntPtr nativeObj, CallbackDelegates.DGSetBoolParameter cb);

        /// <summary>
        /// The callback's bool result goes back to native code. DGRetBool declares no MarshalAs on
        /// its return, so that value uses the default bool marshaling.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetCheckParametersCallback(IntPtr nativeObj, CallbackDelegates.DGRetBool cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetPrintLineCallback(IntPtr nativeObj, CallbackDelegates.DGPar1String cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_SetPrintErrorLineCallback(IntPtr nativeObj, CallbackDelegates.DGPar1String cb);

        /// <summary>
        /// The Unicode CharSet and the LPArray of LPWStr pass argv as a pointer to an array of
        /// UTF-16 string pointers. That marshaling carries no length, so argc is the only count the
        /// native side gets and should equal argv.Length, for example 3 for a three-element array.
        /// The bool result crosses as one byte, and exception is an IntPtr written by the native
        /// call.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop",
            CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool CommandLineOptimizer_Run(IntPtr nativeObj,
                                      int argc,
                                      [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)]
                                      string[] argv,
                                      out IntPtr exception);

        /// <summary>
        /// Takes nativeObj followed by exactly the arguments of DGOnBestSolutionFound, in the same
        /// order.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_DefaultPrintBestSolution(IntPtr nativeObj, double time, IntPtr nativeSol,
                                                           IntPtr nativeSU);

        /// <summary>
        /// The objective index sits in the same position as in DGOnBestSolutionObjectiveFound.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_DefaultPrintBestSolutionObjective(IntPtr nativeObj, double time, IntPtr nativeSol,
                                                                    int objectiveIdx, IntPtr nativeSU);

        /// <summary>
        /// This default and the two parameterless defaults below it match the DGVoid callbacks for
        /// result, solving-unit statistics and summary.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_DefaultPrintResult(IntPtr nativeObj);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_DefaultPrintSolvingUnitStatistics(IntPtr nativeObj);

        /// <summary>
        /// TerminationReason sets only Unknown = 0, so the other members are numbered in
        /// declaration order: Time 1, Value 2, Iteration 3, and so on up to SolvingUnitCalls 14.
        /// Inserting or reordering a member changes the number the native side receives for every
        /// member after it.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_DefaultPrintTerminationReason(IntPtr nativeObj, TerminationReason reason);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void CommandLineOptimizer_DefaultPrintSummary(IntPtr nativeObj);

        /// <summary>
        /// shortName is one signed byte, so a short option character must lie in 0 to 127; for
        /// example, 'v' becomes 118. minValue and maxValue give the accepted range, and all strings
        /// cross as UTF-16.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        void CommandLineOptimizer_AddIntParameter(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPWStr)] string group,
                                                  [MarshalAs(UnmanagedType.LPWStr)] string name,
                                                  sbyte shortName, [MarshalAs(UnmanagedType.LPWStr)] string description,
                                                  int minValue, int maxValue);

        /// <summary>
        /// The Ex form inserts isMandatory and defaultValue between the description and the range.
        /// Native code reads the arguments by position, so this order must match the export.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        void CommandLineOptimizer_AddIntParameterEx(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPWStr)] string group,
                                                    [MarshalAs(UnmanagedType.LPWStr)] string name,
                                                    sbyte shortName,
                                                    [MarshalAs(UnmanagedType.LPWStr)] string description, bool isMandatory,
                                                    int defaultValue, int minValue, int maxValue);

        /// <summary>
        /// Same shape as the int pair, but the bounds are 64-bit and cross as 8-byte values on
        /// every platform.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        void CommandLineOptimizer_AddInt64Parameter(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPWStr)] string group,
                                                    [MarshalAs(UnmanagedType.LPWStr)] string name,
                                                    sbyte shortName,
                                                    [MarshalAs(UnmanagedType.LPWStr)] string description,
                                                    Int64 minValue, Int64 maxValue);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        void CommandLineOptimizer_AddInt64ParameterEx(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPWStr)] string group,
                                                      [MarshalAs(UnmanagedType.LPWStr)] string name,
                                                      sbyte shortName,
                                                      [MarshalAs(UnmanagedType.LPWStr)] string description,
                                                      bool isMandatory,
                                                      Int64 defaultValue, Int64 minValue, Int64 maxValue);

        /// <summary>
        /// String parameters have no range, so only the group, name, short name and description are
        /// passed.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        void CommandLineOptimizer_AddStringParameter(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPWStr)] string group,
                                                     [MarshalAs(UnmanagedType.LPWStr)] string name,
                                                     sbyte shortName,
                                                     [MarshalAs(UnmanagedType.LPWStr)] string description);

        /// <summary>
        /// The Ex form adds isMandatory and a default string, which is also passed as a UTF-16
        /// pointer.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        void CommandLineOptimizer_AddStringParameterEx(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPWStr)] string group,
                                                       [MarshalAs(UnmanagedType.LPWStr)] string name,
                                                       sbyte shortName,
                                                       [MarshalAs(UnmanagedType.LPWStr)] string description,
                                                       bool isMandatory,
                                                       [MarshalAs(UnmanagedType.LPWStr)] string defaultValue);

        /// <summary>
        /// Same layout as the int form, with double bounds.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        void CommandLineOptimizer_AddDoubleParameter(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPWStr)] string group,
                                                     [MarshalAs(UnmanagedType.LPWStr)] string name,
                                                     sbyte shortName,
                                                     [MarshalAs(UnmanagedType.LPWStr)] string description, double minValue,
                                                     double maxValue);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        void CommandLineOptimizer_AddDoubleParameterEx(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPWStr)] string group,
                                                       [MarshalAs(UnmanagedType.LPWStr)] string name,
                                                       sbyte shortName,
                                                       [MarshalAs(UnmanagedType.LPWStr)] string description,
                                                       bool isMandatory,
                                                       double defaultValue, double minValue, double maxValue);

        /// <summary>
        /// Bool parameters, like strings, take no range.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        void CommandLineOptimizer_AddBoolParameter(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPWStr)] string group,
                                                   [MarshalAs(UnmanagedType.LPWStr)] string name,
                                                   sbyte shortName,
                                                   [MarshalAs(UnmanagedType.LPWStr)] string description);

        /// <summary>
        /// The Ex form ends with isMandatory and the default value, both plain bools without
        /// MarshalAs.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl,
            CharSet = CharSet.Unicode)]
        void CommandLineOptimizer_AddBoolParameterEx(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPWStr)] string group,
                                                     [MarshalAs(UnmanagedType.LPWStr)] string name,
                                                     sbyte shortName,
                                                     [MarshalAs(UnmanagedType.LPWStr)] string description,
                                                     bool isMandatory,
                                                     bool defaultValue);
    }
} //namespace Synoro.Core.Internal
