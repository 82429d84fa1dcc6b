/*
 * Bridges a native command-line front end to a managed optimizer. The constructor creates the
 * native object from a GCHandle to this instance and the wrapped optimizer's native pointer, then
 * registers managed methods as callbacks for printing, parameter setting, seeding, cancelling,
 * input selection and teardown. Callers declare options through the Add*Parameter overloads, which
 * register each option natively and, when a setter is given, store it by long name in
 * mSetterMethods. Run hands the argument vector to native code, which calls back into the
 * Set*Parameter methods and the print hooks; the default print hooks forward to native defaults.
 * Dispose destroys the native object, and the GCHandle is freed only when native code invokes the
 * destroy callback.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Synoro.Core; // Optimizer, Solution, Input
using Synoro.Util;// CommandLineOptimizer
using Synoro.Core.Internal; // CacheEntry
using InteropDotNet;
using System.Linq;

namespace Synoro.Util
{
	/// <summary>
	/// Wrapper class for a command line interface to an optimizer.
	/// It is capable to handle all necessary functionality except for checking parameters and setting the parameters of the optimizer.
	/// When extending this class, the print methods as well as CheckParameters can be overridden, if necessary.
	/// This class provides a wrapper for directly creating a native cmd-line interface class.
	/// By overriding the callbacks we can provide output and error analyzation.
	/// </summary>
	/// <typeparam name="SolutionType">Type of the solution to manage.</typeparam>
	/// <typeparam name="InputDataType">type of the input data for the optimization.</typeparam>
	public class CommandLineOptimizer<SolutionType, InputDataType> : IDisposable
		where SolutionType : Solution<InputDataType>
		where InputDataType : InputData
	{
		/// <summary>
		/// Typed setter signatures for the Add*Parameter overloads; they are stored as plain
		/// Delegate in mSetterMethods and cast back to exactly this type when the matching
		/// Set*Parameter callback arrives.
		/// </summary>
		public delegate void BoolSettingMethod(bool value);
		public delegate void IntSettingMethod(int value);
		public delegate void Int64SettingMethod(Int64 value);
		public delegate void DoubleSettingMethod(double value);
		public delegate void StringSettingMethod(string value);
		/// <summary>
		/// Static, so all instances of one closed generic type share a single binding to the native
		/// library; C# gives each distinct SolutionType/InputDataType pair its own copy, each
		/// created from LibraryLoader.Instance.
		/// </summary>
		private static ICommandLineOptimizerMethods mCommandLineOptimizerMethods = new CommandLineOptimizerMethodsImplementation(LibraryLoader.Instance);
		/// <summary>
		/// Native command-line object. It is IntPtr.Zero before creation and after Dispose, and
		/// every native call in this class passes it as the first argument.
		/// </summary>
		private IntPtr mNativeCmdLineOpt = IntPtr.Zero;
		/// <summary>
		/// Handle to this instance, passed to native code at creation so callbacks can refer back
		/// to the managed object; it keeps the object alive until FreeHandle releases it.
		/// </summary>
		private GCHandle mHandle;

		// delegates for the callback methods
		private CallbackDelegates.DGVoid mDestroyCallback; // reference to prevent possible garbage collection of the delegate
		/// <summary>
		/// Like the destroy delegate above, each callback delegate is held in a field for the whole
		/// lifetime of the wrapper, because native code keeps only the function pointer and a
		/// collected delegate would leave it dangling.
		/// </summary>
		private CallbackDelegates.DGPar1Int mSetGlobalInitialSeedCallback;
		private CallbackDelegates.DGVoid mCancelOptimizationCallback;
		private CallbackDelegates.DGOnBestSolutionFound mPrintBestSolutionCallback;
		private CallbackDelegates.DGOnBestSolutionObjectiveFound mPrintBestSolutionObjectiveCallback;
		private CallbackDelegates.DGVoid mPrintResultCallback;
		private CallbackDelegates.DGVoid mPrintSolvingUnitStatisticsCallback;
		private CallbackDelegates.DGPrintTerminationReason mPrintTerminationReasonCallback;
		private CallbackDelegates.DGVoid mPrintSummaryCallback;
		private CallbackDelegates.DGPar1String mSetInputSourceCallback;
		private CallbackDelegates.DGSetIntParameter mSetIntParameterCallback;
		private CallbackDelegates.DGSetInt64Parameter mSetInt64ParameterCallback;
		private CallbackDelegates.DGSetStringParameter mSetStringParameterCallback;
		private CallbackDelegates.DGSetDoubleParameter mSetDoubleParameterCallback;
		private CallbackDelegates.DGSetBoolParameter mSetBoolParameterCallback;
		private CallbackDelegates.DGRetBool mCheckParametersCallback;
		private CallbackDelegates.DGPar1String mPrintLineCallback;
		private CallbackDelegates.DGPar1String mPrintErrorLineCallback;

		/// <summary>
		/// Optimizer passed in at construction; its native pointer is bound into the native object,
		/// and cancel and input-source callbacks act on it.
		/// </summary>
		private Optimizer<SolutionType, InputDataType> mOptimizer;
		public Optimizer<SolutionType, InputDataType> Optimizer { get { return mOptimizer; } }

		/// <summary>
		/// Maps a parameter's long name to its typed setter. The short name is not a key, and
		/// registering the same long name again replaces the earlier setter.
		/// </summary>
		private Dictionary<string, Delegate> mSetterMethods = new Dictionary<string, Delegate>();

		/// <summary>
		/// requireInput and allowCancel are passed straight to native creation; whether the native
		/// front end then demands an input source or offers cancelling is decided there.
		/// </summary>
		public CommandLineOptimizer(Optimizer<SolutionType, InputDataType> opt, bool requireInput = true, bool allowCancel = false) {
			// The handle must exist before CommandLineOptimizer_Create because it is one of its
			// arguments.
			mHandle = GCHandle.Alloc(this);
			mOptimizer = opt;
			mNativeCmdLineOpt = mCommandLineOptimizerMethods.CommandLineOptimizer_Create(mHandle, opt.GetNativeOptimizer(), requireInput, allowCancel);
			// Registration comes after creation because every registration call needs the native
			// pointer just obtained.
			RegisterCallbacks();
		}

		/// <summary>
		/// Creates one delegate per callback, keeps it in its field and hands it to the matching
		/// native setter. The destroy callback is registered first, so teardown is wired before any
		/// other hook.
		/// </summary>
		private void RegisterCallbacks() {
			mDestroyCallback = new CallbackDelegates.DGVoid(FreeHandle);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetDestroyCallback(mNativeCmdLineOpt, mDestroyCallback);
			mSetGlobalInitialSeedCallback = new CallbackDelegates.DGPar1Int(SetGlobalInitialSeed);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetGlobalInitialSeedCallback(mNativeCmdLineOpt, mSetGlobalInitialSeedCallback);
			mCancelOptimizationCallback = new CallbackDelegates.DGVoid(CancelOptimization);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetCancelOptimizationCallback(mNativeCmdLineOpt, mCancelOptimizationCallback);
			mPrintBestSolutionCallback = new CallbackDelegates.DGOnBestSolutionFound(PrintBestSolutionInternal);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetPrintBestSolutionCallback(mNativeCmdLineOpt, mPrintBestSolutionCallback);
			mPrintBestSolutionObjectiveCallback = new CallbackDelegates.DGOnBestSolutionObjectiveFound(PrintBestSolutionObjectiveInternal);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetPrintBestSolutionObjectiveCallback(mNativeCmdLineOpt, mPrintBestSolutionObjectiveCallback);
			mPrintResultCallback = new CallbackDelegates.DGVoid(PrintResult);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetPrintResultCallback(mNativeCmdLineOpt, mPrintResultCallback);
			mPrintSolvingUnitStatisticsCallback = new CallbackDelegates.DGVoid(PrintSolvingUnitStatistics);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetPrintSolvingUnitStatisticsCallback(mNativeCmdLineOpt, mPrintSolvingUnitStatisticsCallback);
			mPrintTerminationReasonCallback = new CallbackDelegates.DGPrintTerminationReason(PrintTerminationReason);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetPrintTerminationReasonCallback(mNativeCmdLineOpt, mPrintTerminationReasonCallback);
			mPrintSummaryCallback = new CallbackDelegates.DGVoid(PrintSummary);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetPrintSummaryCallback(mNativeCmdLineOpt, mPrintSummaryCallback);
			mSetInputSourceCallback = new CallbackDelegates.DGPar1String(SetInputSource);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetInputSourceCallback(mNativeCmdLineOpt, mSetInputSourceCallback);
			mSetIntParameterCallback = new CallbackDelegates.DGSetIntParameter(SetIntParameter);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetSetIntParameterCallback(mNativeCmdLineOpt, mSetIntParameterCallback);
			mSetInt64ParameterCallback = new CallbackDelegates.DGSetInt64Parameter(SetInt64Parameter);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetSetInt64ParameterCallback(mNativeCmdLineOpt, mSetInt64ParameterCallback);
			mSetStringParameterCallback = new CallbackDelegates.DGSetStringParameter(SetStringParameter);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetSetStringParameterCallback(mNativeCmdLineOpt, mSetStringParameterCallback);
			mSetDoubleParameterCallback = new CallbackDelegates.DGSetDoubleParameter(SetDoubleParameter);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetSetDoubleParameterCallback(mNativeCmdLineOpt, mSetDoubleParameterCallback);
			mSetBoolParameterCallback = new CallbackDelegates.DGSetBoolParameter(SetBoolParameter);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetSetBoolParameterCallback(mNativeCmdLineOpt, mSetBoolParameterCallback);
			mCheckParametersCallback = new CallbackDelegates.DGRetBool(CheckParameters);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetCheckParametersCallback(mNativeCmdLineOpt, mCheckParametersCallback);
			mPrintLineCallback = new CallbackDelegates.DGPar1String(PrintLine);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetPrintLineCallback(mNativeCmdLineOpt, mPrintLineCallback);
			mPrintErrorLineCallback = new CallbackDelegates.DGPar1String(PrintErrorLine);
			mCommandLineOptimizerMethods.CommandLineOptimizer_SetPrintErrorLineCallback(mNativeCmdLineOpt, mPrintErrorLineCallback);
		}

		/// <summary>
		/// Safe to call more than once: after the first call the pointer is zero and later calls
		/// return at once.
		/// </summary>
		public void Dispose() {
			if (mNativeCmdLineOpt == IntPtr.Zero)
				return;
			// Destroys the native object; the managed handle is released separately through the
			// destroy callback, not here.
			mCommandLineOptimizerMethods.CommandLineOptimizer_Destroy(mNativeCmdLineOpt);
			// Clearing the pointer makes later Dispose calls no-ops.
			mNativeCmdLineOpt = IntPtr.Zero;
		}

		/// <summary>
		/// Called by native code through mDestroyCallback; after this the instance is no longer
		/// kept alive on behalf of native code, so a second call would fail because the handle is
		/// already freed.
		/// </summary>
		private void FreeHandle() {
			mHandle.Free();
		}

        /// <summary>
        /// Returns the native result. If native code reports an exception, the inner exception of
        /// the wrapped ManagedException is thrown in place of a result.
        /// </summary>
        public bool Run(string [] args)
        {
            // Native parsing expects a C-style argv whose first entry is the program name, so the
            // current process's first command-line argument is put in front.
            string programName = System.Environment.GetCommandLineArgs()[0];
            List<String> argsL = new List<String>() { programName };
            // Example: args {"-t", "5"} becomes {program, "-t", "5"}, and argsL.Count passes 3 as
            // the argument count.
            argsL.AddRange(args);

            IntPtr ex;
            bool res = mCommandLineOptimizerMethods.CommandLineOptimizer_Run(mNativeCmdLineOpt, argsL.Count, argsL.ToArray(), out ex);
            // A non-zero ex is a GCHandle to a ManagedException, presumably raised in a callback
            // during the run; its inner exception is rethrown so callers see the original managed
            // error type.
            if (ex != IntPtr.Zero)
            {
                throw (GCHandle.FromIntPtr(ex).Target as ManagedException).InnerException;
            }
            return res;
        }

		/// <summary>
		/// Registered as the native cancel callback and also public, so managed code can stop the
		/// wrapped optimizer directly.
		/// </summary>
		public void CancelOptimization() {
			mOptimizer.Stop();
		}

		/// <summary>
		/// Native code passes the chosen input source here, and it is stored on the wrapped
		/// optimizer as given.
		/// </summary>
		public void SetInputSource(string source) {
			mOptimizer.InputSource = source;
		}

		/// <summary>
		/// Override to print results in managed code; the default defers to the native
		/// implementation for this object.
		/// </summary>
		protected virtual void PrintResult() {
			mCommandLineOptimizerMethods.CommandLineOptimizer_DefaultPrintResult(mNativeCmdLineOpt);
		}

		/// <summary>
		/// Override hook for per-solving-unit statistics; by default it forwards to the native
		/// printer.
		/// </summary>
		protected virtual void PrintSolvingUnitStatistics() {
			mCommandLineOptimizerMethods.CommandLineOptimizer_DefaultPrintSolvingUnitStatistics(mNativeCmdLineOpt);
		}

		/// <summary>
		/// Receives the reason the optimizer stopped; the default forwards it unchanged to the
		/// native printer.
		/// </summary>
		protected virtual void PrintTerminationReason(TerminationReason reason) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_DefaultPrintTerminationReason(mNativeCmdLineOpt, reason);
		}

		/// <summary>
		/// Override hook for the final summary; by default it forwards to the native printer.
		/// </summary>
		protected virtual void PrintSummary() {
			mCommandLineOptimizerMethods.CommandLineOptimizer_DefaultPrintSummary(mNativeCmdLineOpt);
		}

		/// <summary>
		/// Calls the static SetInitialSeed on the optimizer type rather than on mOptimizer, so the
		/// seed is not tied to this wrapper's instance.
		/// </summary>
		protected void SetGlobalInitialSeed(int value) {
			Optimizer<SolutionType, InputDataType>.SetInitialSeed(value);
		}

		/// <summary>
		/// Default turns the managed objects back into native pointers; a null solving unit becomes
		/// IntPtr.Zero, mirroring how PrintBestSolutionInternal produced null from a zero pointer.
		/// </summary>
		protected virtual void PrintBestSolution(double time, SolutionType s, SolvingUnit<SolutionType, InputDataType> su) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_DefaultPrintBestSolution(mNativeCmdLineOpt, time, s.GetNativeSolution(), su != null ? su.GetNativeSolvingUnit() : IntPtr.Zero);
		}

		/// <summary>
		/// Same round trip as the overload above, plus the index of the objective that improved,
		/// passed unchanged to the native default printer.
		/// </summary>
		protected virtual void PrintBestSolution(double time, SolutionType s, int objectiveIdx, SolvingUnit<SolutionType, InputDataType> su) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_DefaultPrintBestSolutionObjective(mNativeCmdLineOpt, time, s.GetNativeSolution(), objectiveIdx, su != null ? su.GetNativeSolvingUnit() : IntPtr.Zero);
		}

		#region Add parameter methods
		/// <summary>
		/// Overloads without a shortName pass '\0' as the short name. Overloads taking a setter
		/// first register the option natively through the setter-less overload, then store the
		/// setter under name.
		/// </summary>
		public void AddIntParameter(string group, string name, string description, IntSettingMethod setter, int minValue = 0, int maxValue = int.MaxValue) {
			AddIntParameter(group, name, '\0', description, setter, minValue, maxValue);
		}

		public void AddIntParameter(string group, string name, char shortName, string description, IntSettingMethod setter, int minValue = 0, int maxValue = int.MaxValue) {
			AddIntParameter(group, name, shortName, description, minValue, maxValue);
			// Stored after native registration; if the native call throws, no setter is recorded.
			mSetterMethods[name] = setter;
		}

		public void AddIntParameter(string group, string name, string description, IntSettingMethod setter, bool isMandatory, int defaultValue = 0, int minValue = 0, int maxValue = int.MaxValue) {
			AddIntParameter(group, name, '\0', description, setter, isMandatory, defaultValue, minValue, maxValue);
		}

		public void AddIntParameter(string group, string name, char shortName, string description, IntSettingMethod setter, bool isMandatory, int defaultValue = 0, int minValue = 0, int maxValue = int.MaxValue) {
			AddIntParameter(group, name, shortName, description, isMandatory, defaultValue, minValue, maxValue);
			mSetterMethods[name] = setter;
		}

		public void AddIntParameter(string group, string name, string description, int minValue = 0, int maxValue = int.MaxValue) {
			AddIntParameter(group, name, '\0', description, minValue, maxValue);
		}
		/// <summary>
		/// The short name is cast to sbyte, so only single-byte characters survive unchanged; for
		/// example 'v' (118) passes as 118.
		/// </summary>
		public void AddIntParameter(string group, string name, char shortName, string description, int minValue = 0, int maxValue = int.MaxValue) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_AddIntParameter(mNativeCmdLineOpt, group, name, (sbyte)shortName, description, minValue, maxValue);
		}

		public void AddIntParameter(string group, string name, string description, bool isMandatory = false, int defaultValue = 0, int minValue = 0, int maxValue = int.MaxValue) {
			AddIntParameter(group, name, '\0', description, isMandatory, defaultValue, minValue, maxValue);
		}
		/// <summary>
		/// Overloads taking isMandatory and defaultValue go to the Ex native entry point; the
		/// others use the plain one, which has no mandatory flag or default.
		/// </summary>
		public void AddIntParameter(string group, string name, char shortName, string description, bool isMandatory, int defaultValue = 0, int minValue = 0, int maxValue = int.MaxValue) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_AddIntParameterEx(mNativeCmdLineOpt, group, name, (sbyte)shortName, description, isMandatory, defaultValue, minValue, maxValue);
		}

		/// <summary>
		/// Int64 variant of the integer overloads with the same structure: setter-storing wrappers
		/// delegate to setter-less ones, and only the two bottom overloads call native code.
		/// </summary>
		public void AddInt64Parameter(string group, string name, string description, Int64SettingMethod setter, Int64 minValue = 0, Int64 maxValue = Int64.MaxValue) {
			AddInt64Parameter(group, name, '\0', description, setter, minValue, maxValue);
		}

		public void AddInt64Parameter(string group, string name, char shortName, string description, Int64SettingMethod setter, Int64 minValue = 0, Int64 maxValue = Int64.MaxValue) {
			AddInt64Parameter(group, name, shortName, description, minValue, maxValue);
			mSetterMethods[name] = setter;
		}

		public void AddInt64Parameter(string group, string name, string description, Int64SettingMethod setter, bool isMandatory, Int64 defaultValue = 0, Int64 minValue = 0, Int64 maxValue = Int64.MaxValue) {
			AddInt64Parameter(group, name, '\0', description, setter, isMandatory, defaultValue, minValue, maxValue);
		}

		public void AddInt64Parameter(string group, string name, char shortName, string description, Int64SettingMethod setter, bool isMandatory, Int64 defaultValue = 0, Int64 minValue = 0, Int64 maxValue = Int64.MaxValue) {
			AddInt64Parameter(group, name, shortName, description, isMandatory, defaultValue, minValue, maxValue);
			mSetterMethods[name] = setter;
		}

		public void AddInt64Parameter(string group, string name, string description, Int64 minValue = 0, Int64 maxValue = Int64.MaxValue) {
			AddInt64Parameter(group, name, '\0', description, minValue, maxValue);
		}

		/// <summary>
		/// Default range is 0 to Int64.MaxValue, so negative values are outside the range unless
		/// minValue is lowered.
		/// </summary>
		public void AddInt64Parameter(string group, string name, char shortName, string description, Int64 minValue = 0, Int64 maxValue = Int64.MaxValue) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_AddInt64Parameter(mNativeCmdLineOpt, group, name, (sbyte)shortName, description, minValue, maxValue);
		}

		public void AddInt64Parameter(string group, string name, string description, bool isMandatory, Int64 defaultValue = 0, Int64 minValue = 0, Int64 maxValue = Int64.MaxValue) {
			AddInt64Parameter(group, name, '\0', description, isMandatory, defaultValue, minValue, maxValue);
		}

		/// <summary>
		/// Ex entry point carrying the mandatory flag and default value for 64-bit options.
		/// </summary>
		public void AddInt64Parameter(string group, string name, char shortName, string description, bool isMandatory, Int64 defaultValue = 0, Int64 minValue = 0, Int64 maxValue = Int64.MaxValue) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_AddInt64ParameterEx(mNativeCmdLineOpt, group, name, (sbyte)shortName, description, isMandatory, defaultValue, minValue, maxValue);
		}

		/// <summary>
		/// String options have no range; the overloads differ only in short name, setter and the
		/// mandatory/default pair, whose default value is the empty string.
		/// </summary>
		public void AddStringParameter(string group, string name, string description, StringSettingMethod setter) {
			AddStringParameter(group, name, '\0', description, setter);
		}

		public void AddStringParameter(string group, string name, char shortName, string description, StringSettingMethod setter) {
			AddStringParameter(group, name, shortName, description);
			mSetterMethods[name] = setter;
		}

		public void AddStringParameter(string group, string name, string description, StringSettingMethod setter, bool isMandatory, string defaultValue = "") {
			AddStringParameter(group, name, '\0', description, setter, isMandatory, defaultValue);
		}

		public void AddStringParameter(string group, string name, char shortName, string description, StringSettingMethod setter, bool isMandatory, string defaultValue = "") {
			AddStringParameter(group, name, shortName, description, isMandatory, defaultValue);
			mSetterMethods[name] = setter;
		}

		public void AddStringParameter(string group, string name, string description) {
			AddStringParameter(group, name, '\0', description);
		}
		/// <summary>
		/// Plain native registration for a string option without mandatory flag or default.
		/// </summary>
		public void AddStringParameter(string group, string name, char shortName, string description) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_AddStringParameter(mNativeCmdLineOpt, group, name, (sbyte)shortName, description);
		}
		public void AddStringParameter(string group, string name, string description, bool isMandatory, string defaultValue = "") {
			AddStringParameter(group, name, '\0', description, isMandatory, defaultValue);
		}

		/// <summary>
		/// Ex entry point for string options with mandatory flag and default value.
		/// </summary>
		public void AddStringParameter(string group, string name, char shortName, string description, bool isMandatory, string defaultValue = "") {
			mCommandLineOptimizerMethods.CommandLineOptimizer_AddStringParameterEx(mNativeCmdLineOpt, group, name, (sbyte)shortName, description, isMandatory, defaultValue);
		}

		/// <summary>
		/// Double options default to the range 0 to double.MaxValue, so negative values need an
		/// explicit minValue.
		/// </summary>
		public void AddDoubleParameter(string group, string name, string description, DoubleSettingMethod setter, double minValue = 0, double maxValue = double.MaxValue) {
			AddDoubleParameter(group, name, '\0', description, setter, minValue, maxValue);
		}

		public void AddDoubleParameter(string group, string name, char shortName, string description, DoubleSettingMethod setter, double minValue = 0, double maxValue = double.MaxValue) {
			AddDoubleParameter(group, name, shortName, description, minValue, maxValue);
			mSetterMethods[name] = setter;
		}

		public void AddDoubleParameter(string group, string name, string description, DoubleSettingMethod setter, bool isMandatory, double defaultValue = 0, double minValue = 0, double maxValue = double.MaxValue) {
			AddDoubleParameter(group, name, '\0', description, setter, isMandatory, defaultValue, minValue, maxValue);
		}

		public void AddDoubleParameter(string group, string name, char shortName, string description, DoubleSettingMethod setter, bool isMandatory, double defaultValue = 0, double minValue = 0, double maxValue = double.MaxValue) {
			AddDoubleParameter(group, name, shortName, description, isMandatory, defaultValue, minValue, maxValue);
			mSetterMethods[name] = setter;
		}

		public void AddDoubleParameter(string group, string name, string description, double minValue = 0, double maxValue = double.MaxValue) {
			AddDoubleParameter(group, name, '\0', description, minValue, maxValue);
		}

		/// <summary>
		/// Plain native registration for a double option with bounds but no mandatory flag or
		/// default.
		/// </summary>
		public void AddDoubleParameter(string group, string name, char shortName, string description, double minValue = 0, double maxValue = double.MaxValue) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_AddDoubleParameter(mNativeCmdLineOpt, group, name, (sbyte)shortName, description, minValue, maxValue);
		}

		public void AddDoubleParameter(string group, string name, string description, bool isMandatory, double defaultValue = 0, double minValue = 0, double maxValue = double.MaxValue) {
			AddDoubleParameter(group, name, '\0', description, isMandatory, defaultValue, minValue, maxValue);
		}
		/// <summary>
		/// Ex entry point for double options with mandatory flag, default and bounds.
		/// </summary>
		public void AddDoubleParameter(string group, string name, char shortName, string description, bool isMandatory, double defaultValue = 0, double minValue = 0, double maxValue = double.MaxValue) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_AddDoubleParameterEx(mNativeCmdLineOpt, group, name, (sbyte)shortName, description, isMandatory, defaultValue, minValue, maxValue);
		}

		/// <summary>
		/// A three-argument call with a setter binds here rather than to the overload with optional
		/// isMandatory, because C# prefers the candidate that needs no default arguments.
		/// </summary>
		public void AddBoolParameter(string group, string name, string description, BoolSettingMethod setter) {
			AddBoolParameter(group, name, '\0', description, setter);
		}

		public void AddBoolParameter(string group, string name, char shortName, string description, BoolSettingMethod setter) {
			AddBoolParameter(group, name, shortName, description);
			mSetterMethods[name] = setter;
		}

		public void AddBoolParameter(string group, string name, string description, BoolSettingMethod setter, bool isMandatory = false, bool defaultValue = false) {
			AddBoolParameter(group, name, '\0', description, setter, isMandatory, defaultValue);
		}

		/// <summary>
		/// Registers through the Ex path with the given flags, then stores the setter under name.
		/// </summary>
		public void AddBoolParameter(string group, string name, char shortName, string description, BoolSettingMethod setter, bool isMandatory = false, bool defaultValue = false) {
			AddBoolParameter(group, name, shortName, description, isMandatory, defaultValue);
			mSetterMethods[name] = setter;
		}

		/// <summary>
		/// Likewise, a plain three-argument call resolves to this overload and the non-Ex native
		/// function, not to the variant with optional flags.
		/// </summary>
		public void AddBoolParameter(string group, string name, string description) {
			AddBoolParameter(group, name, '\0', description);
		}
		public void AddBoolParameter(string group, string name, char shortName, string description) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_AddBoolParameter(mNativeCmdLineOpt, group, name, (sbyte) shortName, description);
		}
		public void AddBoolParameter(string group, string name, string description, bool isMandatory = false, bool defaultValue = false) {
			AddBoolParameter(group, name, '\0', description, isMandatory, defaultValue);
		}
		/// <summary>
		/// Ex entry point for boolean options carrying the mandatory flag and default.
		/// </summary>
		public void AddBoolParameter(string group, string name, char shortName, string description, bool isMandatory = false, bool defaultValue = false) {
			mCommandLineOptimizerMethods.CommandLineOptimizer_AddBoolParameterEx(mNativeCmdLineOpt, group, name, (sbyte) shortName, description, isMandatory, defaultValue);
		}
		#endregion

		/// <summary>
		/// Native code calls this for each integer option it sets. The stored delegate is cast to
		/// IntSettingMethod, so a name registered with a setter of another type throws
		/// InvalidCastException here. Names without a setter are only echoed to standard output.
		/// </summary>
		protected virtual void SetIntParameter(string name, int value) {
			if (mSetterMethods.ContainsKey(name))
				((IntSettingMethod)mSetterMethods[name])(value);
			else Console.WriteLine("unhandled parameter \"{0}\" - value : {1}", name, value);
		}
		/// <summary>
		/// Same dispatch as SetIntParameter for 64-bit values; the stored setter must be an
		/// Int64SettingMethod.
		/// </summary>
		protected virtual void SetInt64Parameter(string name, Int64 value) {
			if(mSetterMethods.ContainsKey(name))
				((Int64SettingMethod)mSetterMethods[name])(value);
			else Console.WriteLine("unhandled parameter \"{0}\" - value : {1}", name, value);
		}
		/// <summary>
		/// Same dispatch for string values; the stored setter must be a StringSettingMethod.
		/// </summary>
		protected virtual void SetStringParameter(string name, string value) {
			if (mSetterMethods.ContainsKey(name))
				((StringSettingMethod)mSetterMethods[name])(value);
			else Console.WriteLine("unhandled parameter \"{0}\" - value : {1}", name, value);
		}
		/// <summary>
		/// Same dispatch for double values; the stored setter must be a DoubleSettingMethod.
		/// </summary>
		protected virtual void SetDoubleParameter(string name, double value) {
			if (mSetterMethods.ContainsKey(name))
				((DoubleSettingMethod)mSetterMethods[name])(value);
			else Console.WriteLine("unhandled parameter \"{0}\" - value : {1}", name, value);
		}
		/// <summary>
		/// Same dispatch for boolean values; the stored setter must be a BoolSettingMethod.
		/// </summary>
		protected virtual void SetBoolParameter(string name, bool value) {
			if (mSetterMethods.ContainsKey(name))
				((BoolSettingMethod)mSetterMethods[name])(value);
			else Console.WriteLine("unhandled parameter \"{0}\" - value : {1}", name, value);
		}

		/// <summary>
		/// Native code passes GCHandle pointers rather than objects: s must be non-zero and resolve
		/// to a SolutionType, while a zero su means no solving unit and becomes null. The virtual
		/// PrintBestSolution then works only with managed objects.
		/// </summary>
		private void PrintBestSolutionInternal(double time, IntPtr s, IntPtr su) {
			GCHandle sH = GCHandle.FromIntPtr(s);
			SolutionType sObj = (SolutionType)sH.Target;
			SolvingUnit<SolutionType, InputDataType> suObj = null;
			if(su != IntPtr.Zero) {
				GCHandle suH = GCHandle.FromIntPtr(su);
				suObj = (SolvingUnit<SolutionType, InputDataType>)suH.Target;
			}
			PrintBestSolution(time, sObj, suObj);
		}

		/// <summary>
		/// Same unwrapping as PrintBestSolutionInternal, with the objective index passed through
		/// unchanged to the four-argument PrintBestSolution.
		/// </summary>
		private void PrintBestSolutionObjectiveInternal(double time, IntPtr s, int objectiveIdx, IntPtr su) {
			GCHandle sH = GCHandle.FromIntPtr(s);
			SolutionType sObj = (SolutionType)sH.Target;
			SolvingUnit<SolutionType, InputDataType> suObj = null;
			if(su != IntPtr.Zero) {
				GCHandle suH = GCHandle.FromIntPtr(su);
				suObj = (SolvingUnit<SolutionType, InputDataType>)suH.Target;
			}
			PrintBestSolution(time, sObj, objectiveIdx, suObj);
		}
		
		/// <summary>
		/// Native code calls this to validate parsed options; the default accepts everything, and
		/// an override returns false to reject the configuration.
		/// </summary>
		protected virtual bool CheckParameters() {
			return true;
		}
		/// <summary>
		/// Native error output is written line by line to standard error.
		/// </summary>
		private void PrintErrorLine(string line) {
			Console.Error.WriteLine(line);
		}

		/// <summary>
		/// Native normal output is written line by line to standard output; the unhandled-parameter
		/// messages in Set*Parameter use the same stream.
		/// </summary>
		private void PrintLine(string line) {
			Console.WriteLine(line);
		}
	}
}
