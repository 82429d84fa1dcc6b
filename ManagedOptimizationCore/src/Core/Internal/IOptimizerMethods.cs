/*
 * Declares the managed binding to the native optimizer library: each member maps by name to a
 * Cdecl export of OptimizationCore.Interop, and the InteropDotNet RuntimeDllImport attribute lets
 * an implementation of the interface be bound when that library is loaded at runtime rather than
 * through static DllImport. Optimizer_Create yields the native pointer that every instance member
 * takes first, and Optimizer_Destroy ends its validity, so all other instance calls fall between
 * the two. Managed behaviour reaches the native object only through the delegates passed to the
 * callback setters. Values cross as raw IntPtr, plain numbers, enums, and strings whose encoding
 * each member fixes through CharSet, LPStr or a custom marshaler.
 */
using System;
using System.Runtime.InteropServices;
using InteropDotNet;

namespace Synoro.Core.Internal
{
    /// <summary>
    /// Every member except Optimizer_Create and Optimizer_StaticSetInitialSeed takes the native
    /// object pointer as its first argument. Nothing on the managed side validates that pointer, so
    /// it must come from Optimizer_Create and must not yet have been passed to Optimizer_Destroy.
    /// </summary>
    public interface IOptimizerMethods
    {
        #region Lifetime management
        /// <summary>
        /// GCHandle is a struct wrapping one pointer-sized value, so it crosses as an opaque
        /// handle. The handle must stay allocated while native code may still use it, and the
        /// returned IntPtr is the value every instance member below expects.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        IntPtr Optimizer_Create(GCHandle managedHandle);

        /// <summary>
        /// After this call the pointer must not be passed to any other member. Delegates registered
        /// through the setters below must stay reachable at least until this call returns.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_Destroy(IntPtr nativeObj);
        #endregion

        #region Delegate setters
        /// <summary>
        /// Each setter converts its managed delegate to an unmanaged function pointer. The garbage
        /// collector does not know that native code holds that pointer, so the caller must keep its
        /// own reference to the delegate, for example in a field. Otherwise the delegate can be
        /// collected, and a later callback would jump into freed code.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetDestroyCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        /// <summary>
        /// The delegate type fixes the arguments and return value that native code uses when it
        /// calls back to obtain solving units.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetCreateSolvingUnitsCallback(IntPtr nativeObj, CallbackDelegates.DGCreateSolvingUnits cb);

        /// <summary>
        /// The input-data and initial-solution slots share DGRetPointer, so a delegate meant for
        /// one compiles just as well in the other. Which slot it lands in is checked only by
        /// reading the call site.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetCreateInputDataInternalCallback(IntPtr nativeObj, CallbackDelegates.DGRetPointer cb);

        /// <summary>
        /// The pointer a DGRetPointer delegate returns goes to native code as is. If it refers to
        /// managed memory, that memory must be pinned or otherwise kept from moving and being
        /// collected while native code uses it.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetCreateInitialSolutionInternalCallback(IntPtr nativeObj, CallbackDelegates.DGRetPointer cb);

        /// <summary>
        /// HasInvalidSolutions and CanTerminate below share DGRetBool, so one delegate type carries
        /// two different questions, and the slot alone decides which one is being answered.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetHasInvalidSolutionsCallback(IntPtr nativeObj, CallbackDelegates.DGRetBool cb);

        /// <summary>
        /// The single-objective and multi-objective best-solution hooks have separate setters and
        /// separate delegate types. A delegate registered here is not reused for the
        /// multi-objective slot.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetOnBestSolutionFoundCallback(IntPtr nativeObj, CallbackDelegates.DGOnBestSolutionFound cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetOnMultiObjectiveBestSolutionFoundCallback(IntPtr nativeObj, CallbackDelegates.DGOnMultiObjectiveBestSolutionFound cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetOnSecondPassedCallback(IntPtr nativeObj, CallbackDelegates.DGOnSecondPassed cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetOnSolutionWriteCallback(IntPtr nativeObj, CallbackDelegates.DGOnSolutionWrite cb);

        /// <summary>
        /// Input data and solutions share DGDeserializeData, so one deserializer delegate type
        /// covers both. The kind of data that arrives depends only on which of these two setters
        /// registered it.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetDeserializeInputDataCallback(IntPtr nativeObj, CallbackDelegates.DGDeserializeData cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetDeserializeSolutionCallback(IntPtr nativeObj, CallbackDelegates.DGDeserializeData cb);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetCanTerminateCallback(IntPtr nativeObj, CallbackDelegates.DGRetBool cb);
        #endregion

        #region Implementation-specific methods
        /// <summary>
        /// UnmanagedType.I1 reads the return as a single byte, matching a one-byte native bool.
        /// Without it, the marshaler reads a four-byte Win32 BOOL.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_GetIgnoreSolvingUnitExceptions(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetIgnoreSolvingUnitExceptions(IntPtr nativeObj, bool flag);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetNrObjectives(IntPtr nativeObj);
        /// <summary>
        /// The requested objective count goes across as a plain 32-bit int. The one-byte bool is
        /// the only result this call reports.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_SetNrObjectives(IntPtr nativeObj, int val);

        /// <summary>
        /// The out IntPtr gives native code the address of a pointer-sized slot to write into. That
        /// value is meaningful only after the call returns, and it is read together with the
        /// one-byte bool result.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_Run(IntPtr nativeObj, out IntPtr exception);

        /// <summary>
        /// One-byte bool, like the other I1-marshaled queries; it reports the native object's state
        /// at the moment of the call.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_IsInitialized(IntPtr nativeObj);

        /// <summary>
        /// Unlike the string setters further down, which send UTF-16 through CharSet.Unicode, this
        /// one marshals to a null-terminated ANSI char* in the system code page. Characters that
        /// page cannot represent are best-fit mapped or replaced, so non-ASCII text may not arrive
        /// intact.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetInputSource(IntPtr nativeObj, [MarshalAs(UnmanagedType.LPStr)] string mInputSource);

        /// <summary>
        /// The solution getters return raw native pointers. The marshaler neither wraps nor frees
        /// them, so their ownership and lifetime are whatever the native side defines.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        IntPtr Optimizer_GetBestSolution(IntPtr nativeObj);

        /// <summary>
        /// objectiveIdx is passed through unchecked; Optimizer_GetNrObjectives reports how many
        /// objectives the instance has.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        IntPtr Optimizer_GetBestSolutionObjective(IntPtr nativeObj, int objectiveIdx);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        IntPtr Optimizer_GetMinInvalidSolution(IntPtr nativeObj);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        IntPtr Optimizer_GetBestValidOrInvalidSolution(IntPtr nativeObj);

        /// <summary>
        /// Returns an array as a pointer plus an element count through two out slots. The count
        /// bounds every read from the pointer, and a count of zero means there is nothing to read,
        /// whatever the pointer holds.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_GetAllFinalSolutions(IntPtr nativeObj, out IntPtr ptrSols, out int sizeArr);

        /// <summary>
        /// Same pointer-and-count shape as Optimizer_GetAllFinalSolutions, so the same reading code
        /// serves both.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_GetAllValidFinalSolutions(IntPtr nativeObj, out IntPtr ptrSols, out int sizeArr);

        /// <summary>
        /// Optimizer_SetRuntime returns void, so reading the value back with this getter is the
        /// only way to see what was stored.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetRuntime(IntPtr nativeObj);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetRuntime(IntPtr nativeObj, int value);

        /// <summary>
        /// Each pool-size setter returns a bool; reading back with the matching getter shows the
        /// value actually held.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetPoolSize(IntPtr nativeObj);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetPoolSize(IntPtr nativeObj, int value);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetMaxPoolSize(IntPtr nativeObj);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetMaxPoolSize(IntPtr nativeObj, int value);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetNrParallelOptimizers(IntPtr nativeObj);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetNrParallelOptimizers(IntPtr nativeObj, int value);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetNrParallelSolvingUnits(IntPtr nativeObj);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetNrParallelSolvingUnits(IntPtr nativeObj, int value);

        /// <summary>
        /// The default marshaling of a string return frees the native buffer after copying it.
        /// Routing the result through the custom marshaler named by MarshalType leaves that
        /// conversion to that type, which the runtime resolves from the string when the call is
        /// marshaled. All five log-file settings share this shape: getters use this marshaler and
        /// setters send UTF-16.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        string Optimizer_GetLogfileScoreEvolution(IntPtr nativeObj);
        /// <summary>
        /// CharSet.Unicode sends the string as a null-terminated UTF-16 buffer. A null string
        /// reaches native code as a null pointer.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        bool Optimizer_SetLogfileScoreEvolution(IntPtr nativeObj, string value);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        string Optimizer_GetLogfileSolutionEvolution(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        bool Optimizer_SetLogfileSolutionEvolution(IntPtr nativeObj, string value);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        string Optimizer_GetLogfileSolutionAges(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        bool Optimizer_SetLogfileSolutionAges(IntPtr nativeObj, string value);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        string Optimizer_GetLogfileSolvingUnitStatistics(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        bool Optimizer_SetLogfileSolvingUnitStatistics(IntPtr nativeObj, string value);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        string Optimizer_GetLogfileCleaningInfo(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        bool Optimizer_SetLogfileCleaningInfo(IntPtr nativeObj, string value);

        /// <summary>
        /// The getter is I1-marshaled; the setter takes a bool parameter and returns a bool.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_GetUseUserLocale(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetUseUserLocale(IntPtr nativeObj, bool value);

        /// <summary>
        /// The logging interval is a 32-bit int with a bool-returning setter.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetLoggingInterval(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetLoggingInterval(IntPtr nativeObj, int interval);

        /// <summary>
        /// The iteration limit is a 32-bit int, while Optimizer_GetNrIterations reports a 64-bit
        /// long. A count can therefore exceed any limit expressible here, since int.MaxValue is
        /// 2,147,483,647.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetNrMaxIterations(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetNrMaxIterations(IntPtr nativeObj, int value);

        /// <summary>
        /// The termination value is a double, and its setter returns void.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetTerminationValue(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetTerminationValue(IntPtr nativeObj, double value);

        /// <summary>
        /// The pool growth settings come in two parts: a double factor and an int rate, each with a
        /// bool-returning setter.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetPoolGrowingFactor(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetPoolGrowingFactor(IntPtr nativeObj, double value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetPoolGrowingRate(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetPoolGrowingRate(IntPtr nativeObj, int value);
        /// <summary>
        /// MaxScore crosses as a double in both directions.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetMaxScore(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetMaxScore(IntPtr nativeObj, double value);
        /// <summary>
        /// The getter reads a one-byte bool; the setter returns void, so the getter is the only way
        /// to confirm the stored flag.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_GetUseSingleThreadedDeterminism(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetUseSingleThreadedDeterminism(IntPtr nativeObj, bool value);
        /// <summary>
        /// The minimum runtime and the minimum iteration count are separate ints, each set through
        /// a bool-returning setter.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetMinRuntime(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetMinRuntime(IntPtr nativeObj, int value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetMinNrIterations(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetMinNrIterations(IntPtr nativeObj, int value);

        /// <summary>
        /// Four termination modes are switched by bool flags: relative time, relative time to last,
        /// value tailing off, and value trend tailing off. The settings named after them follow
        /// below as factors, intervals, steps and derivation counts.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_GetRelativeTimeTermination(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetRelativeTimeTermination(IntPtr nativeObj, bool value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_GetRelativeTimeToLastTermination(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetRelativeTimeToLastTermination(IntPtr nativeObj, bool value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_GetValueTailingOffTermination(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetValueTailingOffTermination(IntPtr nativeObj, bool value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_GetValueTrendTailingOffTermination(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetValueTrendTailingOffTermination(IntPtr nativeObj, bool value);

        /// <summary>
        /// The factors in this block are doubles, and the step and count settings are ints. Each
        /// has its own bool-returning setter.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetRelativeTimeTerminationFactor(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetRelativeTimeTerminationFactor(IntPtr nativeObj, double value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetTerminationMinNrBestSolutions(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetTerminationMinNrBestSolutions(IntPtr nativeObj, int value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetRelativeTimeToLastTerminationFactor(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetRelativeTimeToLastTerminationFactor(IntPtr nativeObj, double value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetRelativeTimeToLastTerminationInterval(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetRelativeTimeToLastTerminationInterval(IntPtr nativeObj, double value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetValueTailingOffTerminationFactor(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetValueTailingOffTerminationFactor(IntPtr nativeObj, double value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetValueTailingOffTerminationSteps(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetValueTailingOffTerminationSteps(IntPtr nativeObj, int value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetValueTrendTailingOffTerminationFactor(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetValueTrendTailingOffTerminationFactor(IntPtr nativeObj, double value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetValueTrendTailingOffTerminationNrDerivations(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetValueTrendTailingOffTerminationNrDerivations(IntPtr nativeObj, int value);
        /// <summary>
        /// Enums cross as their underlying integer, so the numeric values of TailingDivisionType
        /// must match the native enumeration exactly. Adding or reordering a managed member shifts
        /// the value sent, and no error is raised.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        TailingDivisionType Optimizer_GetValueTailingOffTerminationDivisionType(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetValueTailingOffTerminationDivisionType(IntPtr nativeObj, TailingDivisionType value);
        /// <summary>
        /// The same integer-matching rule applies to TailingOffTerminationReference in both
        /// directions.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        TailingOffTerminationReference Optimizer_GetValueTailingOffTerminationReference(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetValueTailingOffTerminationReference(IntPtr nativeObj, TailingOffTerminationReference value);

        /// <summary>
        /// No setter is declared for the termination reason. The value is converted straight from
        /// the native integer, so a native value with no managed member arrives as an undefined
        /// enum value rather than failing.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        TerminationReason Optimizer_GetTerminationReason(IntPtr nativeObj);

        /// <summary>
        /// SolutionExchangeMode follows the same integer-matching rule; its interval setting below
        /// is a plain int.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        SolutionExchangeMode Optimizer_GetSolutionExchangeMode(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetSolutionExchangeMode(IntPtr nativeObj, SolutionExchangeMode value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetSolutionExchangeInterval(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetSolutionExchangeInterval(IntPtr nativeObj, int value);

        /// <summary>
        /// The getter reads a one-byte bool; the setter takes a bool and returns nothing.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_UsesRuntimeForScores(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetUseRuntimeForScores(IntPtr nativeObj, bool value);

        /// <summary>
        /// Takes no value and only switches deterministic mode on. The per-instance seed is set
        /// through Optimizer_SetInitialSeed, while Optimizer_StaticSetInitialSeed takes no instance
        /// pointer and so is not tied to any one optimizer.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetDeterministicMode(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetInitialSeed(IntPtr nativeObj, int v);
        /// <summary>
        /// Reads back the mode that Optimizer_SetDeterministicMode switches on, as a one-byte bool.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_IsDeterministicMode(IntPtr nativeObj);

        /// <summary>
        /// The plain and secure connection ports are two separate int settings, each with its own
        /// getter and a setter that returns a one-byte bool.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetOptimizerConnectionPort(IntPtr nativeObj);

        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_SetSecureOptimizerConnectionPort(IntPtr nativeObj, int port);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_SetOptimizerConnectionPort(IntPtr nativeObj, int port);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetSecureOptimizerConnectionPort(IntPtr nativeObj);

        /// <summary>
        /// CharSet.Unicode sends host as UTF-16; the port and the secure flag are passed as given.
        /// The one-byte bool is the only outcome this call reports.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_ConnectToOptimizer(IntPtr nativeObj, string host, int port, bool secure);

        /// <summary>
        /// The connection id getter uses the same custom marshaler as the log-file getters; its
        /// setter sends UTF-16.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
        string Optimizer_GetOptimizerConnectionId(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        bool Optimizer_SetOptimizerConnectionId(IntPtr nativeObj, string value);

        /// <summary>
        /// Takes no flag, so it can only switch fetching on. The matching Is...Enabled query reads
        /// the state back as a one-byte bool.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_EnableInputDataFetching(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_IsInputDataFetchingEnabled(IntPtr nativeObj);
        /// <summary>
        /// The initial-solution fetching pair has the same enable-only shape as input-data fetching
        /// above.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_EnableInitialSolutionFetching(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_IsInitialSolutionFetchingEnabled(IntPtr nativeObj);
        /// <summary>
        /// The distribution interval and the first distribution interval are separate int settings,
        /// each with a bool-returning setter.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetSolutionDistributionInterval(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetSolutionDistributionInterval(IntPtr nativeObj, int value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetFirstSolutionDistributionInterval(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetFirstSolutionDistributionInterval(IntPtr nativeObj, int value);
        /// <summary>
        /// The compression threshold is an int with a bool-returning setter.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetDataCompressionThreshold(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetDataCompressionThreshold(IntPtr nativeObj, int value);

        /// <summary>
        /// IsRunning and IsFinished are separate one-byte queries, so a caller reads each state on
        /// its own.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_IsRunning(IntPtr nativeObj);
        /// <summary>
        /// Takes only the seed and no instance pointer, so it does not act on any particular
        /// optimizer created through Optimizer_Create.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_StaticSetInitialSeed(int seed);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Optimizer_IsFinished(IntPtr nativeObj);
        /// <summary>
        /// Stop returns nothing, while Pause and Resume each return a bool. Pause also takes
        /// releaseLicensedThreads as a bool argument.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_Stop(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_Pause(IntPtr nativeObj, bool releaseLicensedThreads);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_Resume(IntPtr nativeObj);
        /// <summary>
        /// nativeSolObj is a raw native pointer and source is sent as UTF-16. Nothing here copies
        /// or pins the solution, so the pointer must be valid for the duration of the call.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        void Optimizer_Inject(IntPtr nativeObj, IntPtr nativeSolObj, string source);
        /// <summary>
        /// nativeCOObj is handed to native code unchanged as a raw pointer.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_HandleChange(IntPtr nativeObj, IntPtr nativeCOObj);

        /// <summary>
        /// Each statistic is read with a fresh native call; counters come back as 64-bit longs, and
        /// times and ratios as doubles.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetDuration(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long Optimizer_GetNrIterations(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long Optimizer_GetNrSolvingUnitCalls(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetCPUTime(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetAverageChainLength(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetSolutionCollisionFactor(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetCleaningTime(IntPtr nativeObj);
        /// <summary>
        /// Solving units come back in the same pointer-and-count shape as the final-solution
        /// getters, so the count bounds every read from ptrUnits.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_GetSolvingUnits(IntPtr nativeObj, out IntPtr ptrUnits, out int sizeArr);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double Optimizer_GetTime(IntPtr nativeObj);

        /// <summary>
        /// The solving-unit call limits are 64-bit, matching Optimizer_GetNrSolvingUnitCalls,
        /// unlike the 32-bit iteration limit. The maximum's setter returns void, while the
        /// minimum's returns a bool.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long Optimizer_GetNrMaxSolvingUnitCalls(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetNrMaxSolvingUnitCalls(IntPtr nativeObj, long value);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long Optimizer_GetMinNrSolvingUnitCalls(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        bool Optimizer_SetMinNrSolvingUnitCalls(IntPtr nativeObj, long value);
        /// <summary>
        /// The intermediate solution interval is an int, and its setter returns void, so reading it
        /// back is the only check of the stored value.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        int Optimizer_GetIntermediateSolutionInterval(IntPtr nativeObj);
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Optimizer_SetIntermediateSolutionInterval(IntPtr nativeObj, int value);
        #endregion
    }
}
