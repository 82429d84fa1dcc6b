/*
 * Connects the command-line optimizer exports of the native OptimizationCore.Interop library to
 * managed code and exposes them through ICommandLineOptimizerMethods. The constructor loads the
 * library once through the given LibraryLoader and looks up each export by name. It turns every
 * address into a typed delegate and stores that delegate in a field. The public methods only pass
 * their arguments on to those fields, so the nested delegate types at the bottom decide all
 * marshalling. Create is the only method here that returns a native pointer, and every other
 * method takes such a pointer as its first argument. Managed callbacks given to the setter methods
 * become native function pointers, so the caller must keep each callback delegate reachable while
 * native code may call it.
 */
using System;
using System.Runtime.InteropServices;
using InteropDotNet;
namespace Synoro.Core.Internal
{
  /// <summary>
  /// Its only state is the delegate fields filled in by the constructor. It keeps neither the
  /// module handle nor any native object pointer, so each call must receive nativeObj explicitly.
  /// Nothing here records whether that pointer was created, is still alive or was already
  /// destroyed.
  /// </summary>
  internal class CommandLineOptimizerMethodsImplementation : ICommandLineOptimizerMethods {
    /// <summary>
    /// Each field from here down holds a delegate bound to one native export. Each is assigned
    /// exactly once, in the constructor, and never reassigned. Once construction succeeds, no field
    /// is null, because GetDelegateForFunctionPointer either returns a delegate or throws.
    /// </summary>
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_CreateDelegate CommandLineOptimizer_CreateField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DestroyDelegate CommandLineOptimizer_DestroyField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetDestroyCallbackDelegate CommandLineOptimizer_SetDestroyCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetGlobalInitialSeedCallbackDelegate CommandLineOptimizer_SetGlobalInitialSeedCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetCancelOptimizationCallbackDelegate CommandLineOptimizer_SetCancelOptimizationCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintBestSolutionCallbackDelegate CommandLineOptimizer_SetPrintBestSolutionCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintBestSolutionObjectiveCallbackDelegate CommandLineOptimizer_SetPrintBestSolutionObjectiveCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintResultCallbackDelegate CommandLineOptimizer_SetPrintResultCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallbackDelegate CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintTerminationReasonCallbackDelegate CommandLineOptimizer_SetPrintTerminationReasonCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintSummaryCallbackDelegate CommandLineOptimizer_SetPrintSummaryCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetInputSourceCallbackDelegate CommandLineOptimizer_SetInputSourceCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetIntParameterCallbackDelegate CommandLineOptimizer_SetSetIntParameterCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetInt64ParameterCallbackDelegate CommandLineOptimizer_SetSetInt64ParameterCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetStringParameterCallbackDelegate CommandLineOptimizer_SetSetStringParameterCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetDoubleParameterCallbackDelegate CommandLineOptimizer_SetSetDoubleParameterCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetBoolParameterCallbackDelegate CommandLineOptimizer_SetSetBoolParameterCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetCheckParametersCallbackDelegate CommandLineOptimizer_SetCheckParametersCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintLineCallbackDelegate CommandLineOptimizer_SetPrintLineCallbackField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintErrorLineCallbackDelegate CommandLineOptimizer_SetPrintErrorLineCallbackField;
    /// <summary>
    /// Run's delegate type is the only one with an out parameter and an explicit return
    /// marshalling, so treat its field with more care than the others when changing signatures.
    /// </summary>
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_RunDelegate CommandLineOptimizer_RunField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintBestSolutionDelegate CommandLineOptimizer_DefaultPrintBestSolutionField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintBestSolutionObjectiveDelegate CommandLineOptimizer_DefaultPrintBestSolutionObjectiveField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintResultDelegate CommandLineOptimizer_DefaultPrintResultField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintSolvingUnitStatisticsDelegate CommandLineOptimizer_DefaultPrintSolvingUnitStatisticsField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintTerminationReasonDelegate CommandLineOptimizer_DefaultPrintTerminationReasonField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintSummaryDelegate CommandLineOptimizer_DefaultPrintSummaryField;
    /// <summary>
    /// The Add...Parameter fields come in pairs. The plain form takes only a range, or nothing
    /// extra for string and bool. The Ex form also passes an isMandatory flag and a default value.
    /// </summary>
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddIntParameterDelegate CommandLineOptimizer_AddIntParameterField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddIntParameterExDelegate CommandLineOptimizer_AddIntParameterExField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddInt64ParameterDelegate CommandLineOptimizer_AddInt64ParameterField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddInt64ParameterExDelegate CommandLineOptimizer_AddInt64ParameterExField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddStringParameterDelegate CommandLineOptimizer_AddStringParameterField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddStringParameterExDelegate CommandLineOptimizer_AddStringParameterExField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddDoubleParameterDelegate CommandLineOptimizer_AddDoubleParameterField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddDoubleParameterExDelegate CommandLineOptimizer_AddDoubleParameterExField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddBoolParameterDelegate CommandLineOptimizer_AddBoolParameterField;
    private CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddBoolParameterExDelegate CommandLineOptimizer_AddBoolParameterExField;
    /// <summary>
    /// Binds every export eagerly, before any method can be called. If the loader returns
    /// IntPtr.Zero for a name, Marshal.GetDelegateForFunctionPointer throws ArgumentNullException,
    /// so that failure shows up here during construction instead of at the first call. Any
    /// exception leaves no usable object behind.
    /// </summary>
    public CommandLineOptimizerMethodsImplementation(LibraryLoader loader) {
      // Scratch variable reused for every export address. Its initial value is overwritten by the
      // first lookup and never read.
      System.IntPtr zero = System.IntPtr.Zero;
      // Loads the interop library by name through the loader, with null as the second argument.
      // The module handle lives only in this local and is used only for the lookups below. Nothing
      // in this class keeps it or unloads the library.
      IntPtr moduleHandle = loader.LoadLibrary("OptimizationCore.Interop", null);
      // Every pair of lines from here repeats one pattern: look up an export whose name is exactly
      // the managed method's name, then wrap the address in the delegate type with the matching
      // name. Export and delegate must agree in argument types and order. A mismatched pair still
      // compiles, but it calls native code with the wrong argument layout.
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_Create");
      // The cast is needed because GetDelegateForFunctionPointer returns a plain Delegate. The
      // runtime type of the result is the type passed as the second argument, so the cast itself
      // matches for every pair here.
      CommandLineOptimizer_CreateField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_CreateDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_CreateDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_Destroy");
      CommandLineOptimizer_DestroyField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DestroyDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DestroyDelegate));
      // Callback setter exports take a managed delegate as their second argument. How that
      // callback's own arguments cross the boundary is set by attributes on the CallbackDelegates
      // types, not by anything in this class.
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetDestroyCallback");
      CommandLineOptimizer_SetDestroyCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetDestroyCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetDestroyCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetGlobalInitialSeedCallback");
      CommandLineOptimizer_SetGlobalInitialSeedCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetGlobalInitialSeedCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetGlobalInitialSeedCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetCancelOptimizationCallback");
      CommandLineOptimizer_SetCancelOptimizationCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetCancelOptimizationCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetCancelOptimizationCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetPrintBestSolutionCallback");
      CommandLineOptimizer_SetPrintBestSolutionCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintBestSolutionCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintBestSolutionCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetPrintBestSolutionObjectiveCallback");
      CommandLineOptimizer_SetPrintBestSolutionObjectiveCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintBestSolutionObjectiveCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintBestSolutionObjectiveCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetPrintResultCallback");
      CommandLineOptimizer_SetPrintResultCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintResultCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintResultCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallback");
      CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetPrintTerminationReasonCallback");
      CommandLineOptimizer_SetPrintTerminationReasonCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintTerminationReasonCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintTerminationReasonCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetPrintSummaryCallback");
      CommandLineOptimizer_SetPrintSummaryCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintSummaryCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintSummaryCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetInputSourceCallback");
      CommandLineOptimizer_SetInputSourceCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetInputSourceCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetInputSourceCallbackDelegate));
      // The five parameter-setter registrations below differ only in the value type their callback
      // receives: int, long, string, double or bool.
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetSetIntParameterCallback");
      CommandLineOptimizer_SetSetIntParameterCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetIntParameterCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetIntParameterCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetSetInt64ParameterCallback");
      CommandLineOptimizer_SetSetInt64ParameterCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetInt64ParameterCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetInt64ParameterCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetSetStringParameterCallback");
      CommandLineOptimizer_SetSetStringParameterCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetStringParameterCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetStringParameterCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetSetDoubleParameterCallback");
      CommandLineOptimizer_SetSetDoubleParameterCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetDoubleParameterCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetDoubleParameterCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetSetBoolParameterCallback");
      CommandLineOptimizer_SetSetBoolParameterCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetBoolParameterCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetSetBoolParameterCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetCheckParametersCallback");
      CommandLineOptimizer_SetCheckParametersCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetCheckParametersCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetCheckParametersCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetPrintLineCallback");
      CommandLineOptimizer_SetPrintLineCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintLineCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintLineCallbackDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_SetPrintErrorLineCallback");
      CommandLineOptimizer_SetPrintErrorLineCallbackField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintErrorLineCallbackDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_SetPrintErrorLineCallbackDelegate));
      // Run is bound between the callback setters and the DefaultPrint exports. Binding order does
      // not matter, since each lookup is by name and independent of the others.
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_Run");
      CommandLineOptimizer_RunField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_RunDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_RunDelegate));
      // The six DefaultPrint exports are bound next. None of their delegate types declares a
      // CharSet, and none of them takes a string.
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_DefaultPrintBestSolution");
      CommandLineOptimizer_DefaultPrintBestSolutionField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintBestSolutionDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintBestSolutionDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_DefaultPrintBestSolutionObjective");
      CommandLineOptimizer_DefaultPrintBestSolutionObjectiveField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintBestSolutionObjectiveDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintBestSolutionObjectiveDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_DefaultPrintResult");
      CommandLineOptimizer_DefaultPrintResultField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintResultDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintResultDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_DefaultPrintSolvingUnitStatistics");
      CommandLineOptimizer_DefaultPrintSolvingUnitStatisticsField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintSolvingUnitStatisticsDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintSolvingUnitStatisticsDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_DefaultPrintTerminationReason");
      CommandLineOptimizer_DefaultPrintTerminationReasonField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintTerminationReasonDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintTerminationReasonDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_DefaultPrintSummary");
      CommandLineOptimizer_DefaultPrintSummaryField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintSummaryDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_DefaultPrintSummaryDelegate));
      // The ten Add...Parameter exports are bound last. All of their delegate types use
      // CharSet.Unicode, so the string arguments reach native code as UTF-16.
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_AddIntParameter");
      CommandLineOptimizer_AddIntParameterField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddIntParameterDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddIntParameterDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_AddIntParameterEx");
      CommandLineOptimizer_AddIntParameterExField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddIntParameterExDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddIntParameterExDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_AddInt64Parameter");
      CommandLineOptimizer_AddInt64ParameterField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddInt64ParameterDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddInt64ParameterDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_AddInt64ParameterEx");
      CommandLineOptimizer_AddInt64ParameterExField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddInt64ParameterExDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddInt64ParameterExDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_AddStringParameter");
      CommandLineOptimizer_AddStringParameterField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddStringParameterDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddStringParameterDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_AddStringParameterEx");
      CommandLineOptimizer_AddStringParameterExField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddStringParameterExDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddStringParameterExDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_AddDoubleParameter");
      CommandLineOptimizer_AddDoubleParameterField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddDoubleParameterDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddDoubleParameterDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_AddDoubleParameterEx");
      CommandLineOptimizer_AddDoubleParameterExField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddDoubleParameterExDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddDoubleParameterExDelegate));
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_AddBoolParameter");
      CommandLineOptimizer_AddBoolParameterField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddBoolParameterDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddBoolParameterDelegate));
      // Last binding. After this line every field declared above has been assigned, which is why
      // the forwarding methods below call their fields without null checks.
      zero = loader.GetProcAddress(moduleHandle, "CommandLineOptimizer_AddBoolParameterEx");
      CommandLineOptimizer_AddBoolParameterExField = (CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddBoolParameterExDelegate)Marshal.GetDelegateForFunctionPointer(zero, typeof(CommandLineOptimizerMethodsImplementation.CommandLineOptimizer_AddBoolParameterExDelegate));
    }
    
    
    /// <summary>
    /// Passes the arguments to the native create export and returns its pointer unchanged. GCHandle
    /// is a struct around one pointer-sized value, so native code receives only that opaque value.
    /// This call neither allocates nor frees the handle, so the handle's lifetime stays with the
    /// caller. The two bools have no MarshalAs, so each is sent as a 4-byte integer: 1 for true, 0
    /// for false.
    /// </summary>
    public System.IntPtr CommandLineOptimizer_Create(GCHandle managedHandle, IntPtr unmanagedOpt, bool requireInput, bool allowCancel) {
      return CommandLineOptimizer_CreateField(managedHandle, unmanagedOpt, requireInput, allowCancel);
    }
    /// <summary>
    /// Passes the pointer to the native destroy export. The wrapper does not record that the
    /// pointer was destroyed, so keeping later calls, including a second Destroy, away from that
    /// value is up to the caller.
    /// </summary>
    public void CommandLineOptimizer_Destroy(IntPtr nativeObj) {
      CommandLineOptimizer_DestroyField(nativeObj);
    }
    /// <summary>
    /// Registers a no-argument callback. For this call the marshaller creates a native entry point
    /// for cb, which stays valid only while the cb delegate object is reachable. This class stores
    /// no reference to cb, so the caller must hold it for as long as native code may invoke it.
    /// </summary>
    public void CommandLineOptimizer_SetDestroyCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb) {
      CommandLineOptimizer_SetDestroyCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// Registers a callback that takes one int. The DGPar1Int type decides how that int is
    /// marshalled. The same lifetime rule applies: the caller keeps cb reachable.
    /// </summary>
    public void CommandLineOptimizer_SetGlobalInitialSeedCallback(IntPtr nativeObj, CallbackDelegates.DGPar1Int cb) {
      CommandLineOptimizer_SetGlobalInitialSeedCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// Uses the DGVoid type, as the destroy, result, statistics and summary setters do. The
    /// compiler therefore cannot catch a delegate handed to the wrong one of these five setters;
    /// pick the setter by purpose.
    /// </summary>
    public void CommandLineOptimizer_SetCancelOptimizationCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb) {
      CommandLineOptimizer_SetCancelOptimizationCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// Registers a callback of type DGOnBestSolutionFound, whose arguments are set by that type.
    /// DefaultPrintBestSolution below takes a time, a solution pointer and a nativeSU pointer for
    /// the same kind of event.
    /// </summary>
    public void CommandLineOptimizer_SetPrintBestSolutionCallback(IntPtr nativeObj, CallbackDelegates.DGOnBestSolutionFound cb) {
      CommandLineOptimizer_SetPrintBestSolutionCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// Same as the previous setter with DGOnBestSolutionObjectiveFound.
    /// DefaultPrintBestSolutionObjective below adds an objective index to the best-solution
    /// arguments.
    /// </summary>
    public void CommandLineOptimizer_SetPrintBestSolutionObjectiveCallback(IntPtr nativeObj, CallbackDelegates.DGOnBestSolutionObjectiveFound cb) {
      CommandLineOptimizer_SetPrintBestSolutionObjectiveCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// The result and statistics setters each take a DGVoid callback. They only pass nativeObj and
    /// cb through.
    /// </summary>
    public void CommandLineOptimizer_SetPrintResultCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb) {
      CommandLineOptimizer_SetPrintResultCallbackField(nativeObj, cb);
    }
    public void CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb) {
      CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// The callback type here is DGPrintTerminationReason, not DGVoid. It corresponds to
    /// DefaultPrintTerminationReason, which takes a TerminationReason value.
    /// </summary>
    public void CommandLineOptimizer_SetPrintTerminationReasonCallback(IntPtr nativeObj, CallbackDelegates.DGPrintTerminationReason cb) {
      CommandLineOptimizer_SetPrintTerminationReasonCallbackField(nativeObj, cb);
    }
    public void CommandLineOptimizer_SetPrintSummaryCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb) {
      CommandLineOptimizer_SetPrintSummaryCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// Registers a callback that takes one string. The print-line and error-line setters use the
    /// same DGPar1String type, so these three accept one another's delegates without a compile
    /// error.
    /// </summary>
    public void CommandLineOptimizer_SetInputSourceCallback(IntPtr nativeObj, CallbackDelegates.DGPar1String cb) {
      CommandLineOptimizer_SetInputSourceCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// Five setter registrations follow, one per value type. Each callback type is distinct, so
    /// unlike the DGVoid and DGPar1String setters, a delegate cannot be handed to the wrong one of
    /// them.
    /// </summary>
    public void CommandLineOptimizer_SetSetIntParameterCallback(IntPtr nativeObj, CallbackDelegates.DGSetIntParameter cb) {
      CommandLineOptimizer_SetSetIntParameterCallbackField(nativeObj, cb);
    }
    public void CommandLineOptimizer_SetSetInt64ParameterCallback(IntPtr nativeObj, CallbackDelegates.DGSetInt64Parameter cb) {
      CommandLineOptimizer_SetSetInt64ParameterCallbackField(nativeObj, cb);
    }
    public void CommandLineOptimizer_SetSetStringParameterCallback(IntPtr nativeObj, CallbackDelegates.DGSetStringParameter cb) {
      CommandLineOptimizer_SetSetStringParameterCallbackField(nativeObj, cb);
    }
    public void CommandLineOptimizer_SetSetDoubleParameterCallback(IntPtr nativeObj, CallbackDelegates.DGSetDoubleParameter cb) {
      CommandLineOptimizer_SetSetDoubleParameterCallbackField(nativeObj, cb);
    }
    public void CommandLineOptimizer_SetSetBoolParameterCallback(IntPtr nativeObj, CallbackDelegates.DGSetBoolParameter cb) {
      CommandLineOptimizer_SetSetBoolParameterCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// Registers a callback that returns a bool through DGRetBool. How that bool is read back from
    /// managed code is decided on the callback type.
    /// </summary>
    public void CommandLineOptimizer_SetCheckParametersCallback(IntPtr nativeObj, CallbackDelegates.DGRetBool cb) {
      CommandLineOptimizer_SetCheckParametersCallbackField(nativeObj, cb);
    }
    public void CommandLineOptimizer_SetPrintLineCallback(IntPtr nativeObj, CallbackDelegates.DGPar1String cb) {
      CommandLineOptimizer_SetPrintLineCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// Error-line registration mirrors the print-line one: same delegate type, different export.
    /// Keeping the two apart depends only on calling the right method.
    /// </summary>
    public void CommandLineOptimizer_SetPrintErrorLineCallback(IntPtr nativeObj, CallbackDelegates.DGPar1String cb) {
      CommandLineOptimizer_SetPrintErrorLineCallbackField(nativeObj, cb);
    }
    /// <summary>
    /// Passes argc and argv separately. The marshaller builds the native array from argv's own
    /// length and never compares it with argc, so the caller keeps them consistent: for example,
    /// argv {"-a", "5"} goes with argc 2. Each element is sent as a UTF-16 string, and the result
    /// is read as a one-byte boolean. exception is written by native code and handed back as a raw
    /// pointer that this wrapper neither inspects nor frees.
    /// </summary>
    public bool CommandLineOptimizer_Run(IntPtr nativeObj, int argc, string[] argv, out IntPtr exception) {
      return CommandLineOptimizer_RunField(nativeObj, argc, argv, out exception);
    }
    /// <summary>
    /// Passes time as a 64-bit double and both pointers unchanged. nativeSol and nativeSU are both
    /// IntPtr, so swapping them at a call site still compiles. Argument order has to be checked by
    /// eye.
    /// </summary>
    public void CommandLineOptimizer_DefaultPrintBestSolution(IntPtr nativeObj, double time, IntPtr nativeSol, IntPtr nativeSU) {
      CommandLineOptimizer_DefaultPrintBestSolutionField(nativeObj, time, nativeSol, nativeSU);
    }
    /// <summary>
    /// Same as the previous method, with objectiveIdx placed between the solution pointer and
    /// nativeSU. It is sent as a 4-byte int and is not checked here against any objective count.
    /// </summary>
    public void CommandLineOptimizer_DefaultPrintBestSolutionObjective(IntPtr nativeObj, double time, IntPtr nativeSol, int objectiveIdx, IntPtr nativeSU) {
      CommandLineOptimizer_DefaultPrintBestSolutionObjectiveField(nativeObj, time, nativeSol, objectiveIdx, nativeSU);
    }
    /// <summary>
    /// This and the two following no-argument calls pass only nativeObj. Whatever they produce
    /// depends solely on state reached through that pointer.
    /// </summary>
    public void CommandLineOptimizer_DefaultPrintResult(IntPtr nativeObj) {
      CommandLineOptimizer_DefaultPrintResultField(nativeObj);
    }
    public void CommandLineOptimizer_DefaultPrintSolvingUnitStatistics(IntPtr nativeObj) {
      CommandLineOptimizer_DefaultPrintSolvingUnitStatisticsField(nativeObj);
    }
    /// <summary>
    /// The enum is passed by value as its underlying integer. Native code receives the numeric
    /// member value, not its name.
    /// </summary>
    public void CommandLineOptimizer_DefaultPrintTerminationReason(IntPtr nativeObj, Synoro.Core.TerminationReason reason) {
      CommandLineOptimizer_DefaultPrintTerminationReasonField(nativeObj, reason);
    }
    public void CommandLineOptimizer_DefaultPrintSummary(IntPtr nativeObj) {
      CommandLineOptimizer_DefaultPrintSummaryField(nativeObj);
    }
    /// <summary>
    /// Passes a parameter definition on. shortName is a signed byte, so a character must be cast
    /// and must lie within 0 to 127 to keep its code; for example 'n' is 110. The strings go out as
    /// UTF-16 because the delegate uses CharSet.Unicode. The range is passed as given with no check
    /// here, so ordering minValue and maxValue is the caller's part.
    /// </summary>
    public void CommandLineOptimizer_AddIntParameter(IntPtr nativeObj, string group, string name, sbyte shortName, string description, int minValue, int maxValue) {
      CommandLineOptimizer_AddIntParameterField(nativeObj, group, name, shortName, description, minValue, maxValue);
    }
    /// <summary>
    /// Adds isMandatory and defaultValue before the range. isMandatory has no MarshalAs on its
    /// delegate, so it is sent as a 4-byte integer, unlike Run's one-byte return. For example, a
    /// default of 5 with range 1 to 10 reaches native code as 5, 1, 10. Whether a default outside
    /// the range is accepted is not decided in this method.
    /// </summary>
    public void CommandLineOptimizer_AddIntParameterEx(IntPtr nativeObj, string group, string name, sbyte shortName, string description, bool isMandatory, int defaultValue, int minValue, int maxValue) {
      CommandLineOptimizer_AddIntParameterExField(nativeObj, group, name, shortName, description, isMandatory, defaultValue, minValue, maxValue);
    }
    /// <summary>
    /// Same as the int form with 64-bit bounds. Both bounds are sent as 8-byte integers, so
    /// long.MinValue and long.MaxValue pass through unchanged.
    /// </summary>
    public void CommandLineOptimizer_AddInt64Parameter(IntPtr nativeObj, string group, string name, sbyte shortName, string description, long minValue, long maxValue) {
      CommandLineOptimizer_AddInt64ParameterField(nativeObj, group, name, shortName, description, minValue, maxValue);
    }
    /// <summary>
    /// The 64-bit Ex form, with the same argument order as the int Ex form: flag, default, then
    /// range.
    /// </summary>
    public void CommandLineOptimizer_AddInt64ParameterEx(IntPtr nativeObj, string group, string name, sbyte shortName, string description, bool isMandatory, long defaultValue, long minValue, long maxValue) {
      CommandLineOptimizer_AddInt64ParameterExField(nativeObj, group, name, shortName, description, isMandatory, defaultValue, minValue, maxValue);
    }
    /// <summary>
    /// String parameters have no range. The plain form sends only group, name, shortName and
    /// description.
    /// </summary>
    public void CommandLineOptimizer_AddStringParameter(IntPtr nativeObj, string group, string name, sbyte shortName, string description) {
      CommandLineOptimizer_AddStringParameterField(nativeObj, group, name, shortName, description);
    }
    /// <summary>
    /// defaultValue is marshalled like the other strings, as UTF-16. A null reference reaches
    /// native code as a null pointer.
    /// </summary>
    public void CommandLineOptimizer_AddStringParameterEx(IntPtr nativeObj, string group, string name, sbyte shortName, string description, bool isMandatory, string defaultValue) {
      CommandLineOptimizer_AddStringParameterExField(nativeObj, group, name, shortName, description, isMandatory, defaultValue);
    }
    /// <summary>
    /// Bounds are sent as 64-bit doubles. The marshaller does not interpret NaN or infinities, so
    /// they arrive as those bit patterns.
    /// </summary>
    public void CommandLineOptimizer_AddDoubleParameter(IntPtr nativeObj, string group, string name, sbyte shortName, string description, double minValue, double maxValue) {
      CommandLineOptimizer_AddDoubleParameterField(nativeObj, group, name, shortName, description, minValue, maxValue);
    }
    /// <summary>
    /// The double Ex form keeps the same flag, default, minimum, maximum order as the integer Ex
    /// forms.
    /// </summary>
    public void CommandLineOptimizer_AddDoubleParameterEx(IntPtr nativeObj, string group, string name, sbyte shortName, string description, bool isMandatory, double defaultValue, double minValue, double maxValue) {
      CommandLineOptimizer_AddDoubleParameterExField(nativeObj, group, name, shortName, description, isMandatory, defaultValue, minValue, maxValue);
    }
    /// <summary>
    /// Bool parameters take neither a range nor a default in the plain form.
    /// </summary>
    public void CommandLineOptimizer_AddBoolParameter(IntPtr nativeObj, string group, string name, sbyte shortName, string description) {
      CommandLineOptimizer_AddBoolParameterField(nativeObj, group, name, shortName, description);
    }
    /// <summary>
    /// isMandatory and defaultValue are both bools without MarshalAs, so each is sent as a 4-byte
    /// integer: true as 1, false as 0.
    /// </summary>
    public void CommandLineOptimizer_AddBoolParameterEx(IntPtr nativeObj, string group, string name, sbyte shortName, string description, bool isMandatory, bool defaultValue) {
      CommandLineOptimizer_AddBoolParameterExField(nativeObj, group, name, shortName, description, isMandatory, defaultValue);
    }
    
    
    /// <summary>
    /// Every delegate below uses Cdecl, so the caller clears the arguments from the stack. The
    /// Add...Parameter delegates and Run also set CharSet.Unicode. Each of their string arguments
    /// becomes a pointer to a null-terminated UTF-16 buffer that is valid only for the duration of
    /// the call, so native code must copy any text it keeps.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void CommandLineOptimizer_AddBoolParameterDelegate(IntPtr nativeObj, string group, string name, sbyte shortName, string description);
    /// <summary>
    /// The parameter order in each declaration is the native signature. The forwarding method above
    /// passes its arguments in exactly this order.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void CommandLineOptimizer_AddBoolParameterExDelegate(IntPtr nativeObj, string group, string name, sbyte shortName, string description, bool isMandatory, bool defaultValue);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void CommandLineOptimizer_AddDoubleParameterDelegate(IntPtr nativeObj, string group, string name, sbyte shortName, string description, double minValue, double maxValue);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void CommandLineOptimizer_AddDoubleParameterExDelegate(IntPtr nativeObj, string group, string name, sbyte shortName, string description, bool isMandatory, double defaultValue, double minValue, double maxValue);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void CommandLineOptimizer_AddInt64ParameterDelegate(IntPtr nativeObj, string group, string name, sbyte shortName, string description, long minValue, long maxValue);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void CommandLineOptimizer_AddInt64ParameterExDelegate(IntPtr nativeObj, string group, string name, sbyte shortName, string description, bool isMandatory, long defaultValue, long minValue, long maxValue);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void CommandLineOptimizer_AddIntParameterDelegate(IntPtr nativeObj, string group, string name, sbyte shortName, string description, int minValue, int maxValue);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void CommandLineOptimizer_AddIntParameterExDelegate(IntPtr nativeObj, string group, string name, sbyte shortName, string description, bool isMandatory, int defaultValue, int minValue, int maxValue);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void CommandLineOptimizer_AddStringParameterDelegate(IntPtr nativeObj, string group, string name, sbyte shortName, string description);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    public delegate void CommandLineOptimizer_AddStringParameterExDelegate(IntPtr nativeObj, string group, string name, sbyte shortName, string description, bool isMandatory, string defaultValue);
    /// <summary>
    /// No CharSet here, since no strings cross. GCHandle is sent as its pointer-sized value and the
    /// two bools as 4-byte integers.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate System.IntPtr CommandLineOptimizer_CreateDelegate(GCHandle managedHandle, System.IntPtr unmanagedOpt, bool requireInput, bool allowCancel);
    /// <summary>
    /// The DefaultPrint delegates carry no strings. time is sent as an 8-byte floating-point value,
    /// and the pointers are sent unchanged.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_DefaultPrintBestSolutionDelegate(IntPtr nativeObj, double time, IntPtr nativeSol, IntPtr nativeSU);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_DefaultPrintBestSolutionObjectiveDelegate(IntPtr nativeObj, double time, IntPtr nativeSol, int objectiveIdx, IntPtr nativeSU);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_DefaultPrintResultDelegate(IntPtr nativeObj);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_DefaultPrintSolvingUnitStatisticsDelegate(IntPtr nativeObj);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_DefaultPrintSummaryDelegate(IntPtr nativeObj);
    /// <summary>
    /// TerminationReason is sent as its underlying integer type. Adding or renumbering members
    /// changes the values native code receives.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_DefaultPrintTerminationReasonDelegate(IntPtr nativeObj, Synoro.Core.TerminationReason reason);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_DestroyDelegate(IntPtr nativeObj);
    /// <summary>
    /// Run is the only delegate with a return MarshalAs. I1 reads the native result as one byte,
    /// and any nonzero value becomes true. With CharSet.Unicode, the string array is sent as an
    /// array of pointers to UTF-16 strings, and the out IntPtr is sent as the address of a
    /// pointer-sized slot.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
    [return: MarshalAs(UnmanagedType.I1)]
    public delegate bool CommandLineOptimizer_RunDelegate(IntPtr nativeObj, int argc, string[] argv, out IntPtr exception);
    /// <summary>
    /// The setter delegates declare no CharSet. For a delegate argument, the marshaller hands
    /// native code a function pointer, and that callback's calling convention and string handling
    /// come from the callback type's own attributes.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetCancelOptimizationCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGVoid cb);
    /// <summary>
    /// DGRetBool is the only callback type here whose name marks a return value. Its bool return
    /// marshalling is set on that type.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetCheckParametersCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGRetBool cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetDestroyCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGVoid cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetGlobalInitialSeedCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGPar1Int cb);
    /// <summary>
    /// The input-source, print-line and error-line setter delegates share the DGPar1String callback
    /// type.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetInputSourceCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGPar1String cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetPrintBestSolutionCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGOnBestSolutionFound cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetPrintBestSolutionObjectiveCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGOnBestSolutionObjectiveFound cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetPrintErrorLineCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGPar1String cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetPrintLineCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGPar1String cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetPrintResultCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGVoid cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGVoid cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetPrintSummaryCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGVoid cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetPrintTerminationReasonCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGPrintTerminationReason cb);
    /// <summary>
    /// The constructor binds the five parameter-setter delegates by name, so the order in which
    /// they are declared here has no effect.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetSetBoolParameterCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGSetBoolParameter cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetSetDoubleParameterCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGSetDoubleParameter cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetSetInt64ParameterCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGSetInt64Parameter cb);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetSetIntParameterCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGSetIntParameter cb);
    /// <summary>
    /// Last declaration. Adding an export means adding a delegate type here, a field, a
    /// lookup-and-wrap pair in the constructor and a forwarding method, all with the same name
    /// stem.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
    public delegate void CommandLineOptimizer_SetSetStringParameterCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGSetStringParameter cb);
  }
}
