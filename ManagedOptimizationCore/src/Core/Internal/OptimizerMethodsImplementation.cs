/*
 * Binds a managed optimizer interface to exported C functions of a native library. Each nested
 * delegate type describes one export's signature and how its arguments and results are marshaled.
 * The constructor loads the library once through the supplied LibraryLoader, looks up every export
 * by name and turns each address into a delegate stored in a private field. Each public method
 * then forwards its arguments unchanged to the matching field and returns whatever the native side
 * returns. The only state is that set of delegate fields, written only in the constructor, so an
 * instance is fully bound once construction returns. Instance exports take an nint nativeObj
 * first, and the callback setters hand managed delegates to native code as function pointers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Synoro.Core.Internal;
using InteropDotNet;
using CallingConvention = System.Runtime.InteropServices.CallingConvention;
using CharSet = System.Runtime.InteropServices.CharSet;

namespace Synoro.Core.Internal
{
	/// <summary>
	/// Implements IOptimizerMethods by holding one delegate per native export, so callers work
	/// through the interface and never touch raw function pointers. Binding happens only in the
	/// constructor, and every public member is a thin forward to one of those delegates.
	/// </summary>
	internal class OptimizerMethodsImplementation : IOptimizerMethods
	{
		/// <summary>
		/// Cdecl means the caller cleans up the arguments, as a plain C export expects; on 32-bit
		/// x86 a mismatch would unbalance the stack instead of failing cleanly. CharSet.Unicode
		/// sends host as a UTF-16 string. The I1 return reads a single byte, matching a C++ bool,
		/// instead of the four-byte Win32 BOOL that bool marshals as by default.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		public delegate bool Optimizer_ConnectToOptimizerDelegate(nint nativeObj, string host, int port, bool secure);

		/// <summary>
		/// GCHandle is a struct wrapping one pointer-sized value, so native code receives the
		/// handle value itself, which managed code can turn back into the object with
		/// GCHandle.FromIntPtr. The handle has to stay allocated for as long as native code may use
		/// it. The nint returned is an opaque native pointer, the form the instance delegates below
		/// take as nativeObj.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate nint Optimizer_CreateDelegate(GCHandle managedHandle);

		/// <summary>
		/// The wrappers forward nativeObj unchecked, so nothing on the managed side stops a later
		/// call that passes a pointer already handed to this export.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_DestroyDelegate(nint nativeObj);

		/// <summary>
		/// Takes no flag parameter; the matching read-back is the IsInitialSolutionFetchingEnabled
		/// export declared further down.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_EnableInitialSolutionFetchingDelegate(nint nativeObj);

		/// <summary>
		/// Also takes no flag parameter; its read-back is the IsInputDataFetchingEnabled export.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_EnableInputDataFetchingDelegate(nint nativeObj);

		/// <summary>
		/// Results come back through two out parameters: the marshaler passes the addresses of a
		/// pointer-sized slot and an int slot, and native code writes the array address into
		/// ptrSols and the element count into sizeArr. Nothing is copied into managed memory here,
		/// so reading the elements is left to the caller.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_GetAllFinalSolutionsDelegate(nint nativeObj, out nint ptrSols, out int sizeArr);

		/// <summary>
		/// Same out-parameter shape as the unfiltered variant. A caller walking ptrSols must stop
		/// after sizeArr elements; with a count of zero there is nothing to read at that address.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_GetAllValidFinalSolutionsDelegate(nint nativeObj, out nint ptrSols, out int sizeArr);

		/// <summary>
		/// A double return must match a 64-bit native floating type exactly, because blittable
		/// primitives cross the boundary without any conversion.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetAverageChainLengthDelegate(nint nativeObj);

		/// <summary>
		/// Returns a raw native pointer. No managed solution object is built here, and a zero
		/// result reaches the caller unchanged.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate nint Optimizer_GetBestSolutionDelegate(nint nativeObj);
		/// <summary>
		/// Same pointer result as GetBestSolution, chosen by objectiveIdx. The index crosses as a
		/// 32-bit int and is not range-checked on the managed side.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate nint Optimizer_GetBestSolutionObjectiveDelegate(nint nativeObj, int objectiveIdx);

		/// <summary>
		/// Like GetBestSolution, this hands back a native pointer with no managed wrapping or null
		/// check.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate nint Optimizer_GetBestValidOrInvalidSolutionDelegate(nint nativeObj);

		/// <summary>
		/// Time values arrive as plain doubles; their unit is whatever native code uses, and no
		/// scaling happens on this side.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetCPUTimeDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetCleaningTimeDelegate(nint nativeObj);

		/// <summary>
		/// int maps to a 32-bit native integer on every platform, unlike nint, whose width follows
		/// the process bitness.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetDataCompressionThresholdDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetDurationDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetFirstSolutionDistributionIntervalDelegate(nint nativeObj);

		/// <summary>
		/// The I1 return matters because native code sets only the low byte of the return register.
		/// For example, if a false result leaves 0x00 in the low byte but 0x12 in the byte above
		/// it, a four-byte BOOL read sees 0x1200 and reports true; reading one byte gives false.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_GetIgnoreSolvingUnitExceptionsDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetIntermediateSolutionIntervalDelegate(nint nativeObj);

		/// <summary>
		/// The returned pointer is converted by the custom marshaler whose type is named in
		/// MarshalType. That name is resolved at run time, not compile time, so renaming or moving
		/// the class still compiles but fails on the first call.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate string Optimizer_GetLogfileCleaningInfoDelegate(nint nativeObj);

		/// <summary>
		/// Shares the custom string marshaler with the other log-file getters, so any change to
		/// that class affects all of them at once.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate string Optimizer_GetLogfileScoreEvolutionDelegate(nint nativeObj);

		/// <summary>
		/// Same return marshaling as the other log-file getters; the text conversion is done
		/// entirely by the named marshaler class.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate string Optimizer_GetLogfileSolutionAgesDelegate(nint nativeObj);

		/// <summary>
		/// Same custom string marshaling as the score-evolution getter.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate string Optimizer_GetLogfileSolutionEvolutionDelegate(nint nativeObj);

		/// <summary>
		/// Same custom string marshaling as the other log-file getters.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate string Optimizer_GetLogfileSolvingUnitStatisticsDelegate(nint nativeObj);

		/// <summary>
		/// The logging interval comes back as a 32-bit int, the same width that the
		/// SetLoggingInterval export sends.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetLoggingIntervalDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetMaxPoolSizeDelegate(nint nativeObj);

		/// <summary>
		/// Read and write of the maximum score both use double, so no precision is lost on a round
		/// trip across the boundary.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetMaxScoreDelegate(nint nativeObj);

		/// <summary>
		/// Another raw native pointer result, left unwrapped and unchecked.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate nint Optimizer_GetMinInvalidSolutionDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetMinNrIterationsDelegate(nint nativeObj);

		/// <summary>
		/// long maps to a 64-bit integer, so the native return must be a 64-bit type too. For
		/// example, 3,000,000,000 fits here but exceeds the 2,147,483,647 ceiling of an int.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate long Optimizer_GetMinNrSolvingUnitCallsDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetMinRuntimeDelegate(nint nativeObj);

		/// <summary>
		/// The iteration count is 64-bit, while the maximum-iterations limit below is a 32-bit int,
		/// so a count can grow past any value that limit can hold.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate long Optimizer_GetNrIterationsDelegate(nint nativeObj);

		/// <summary>
		/// A 32-bit result, narrower than the 64-bit iteration count above.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetNrMaxIterationsDelegate(nint nativeObj);

		/// <summary>
		/// The maximum solving-unit call count is 64-bit in both its getter and its setter.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate long Optimizer_GetNrMaxSolvingUnitCallsDelegate(nint nativeObj);

		/// <summary>
		/// Reads the number of objectives as a 32-bit int; the objectiveIdx passed to
		/// GetBestSolutionObjective has the same width.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetNrObjectivesDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetNrParallelOptimizersDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetNrParallelSolvingUnitsDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate long Optimizer_GetNrSolvingUnitCallsDelegate(nint nativeObj);

		/// <summary>
		/// The connection id string comes back through the same custom marshaler as the log-file
		/// getters.
		/// </summary>
		[return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "Synoro.Core.Internal.ConstCharPtrMarshaler")]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate string Optimizer_GetOptimizerConnectionIdDelegate(nint nativeObj);

		/// <summary>
		/// The plain and secure connection ports have separate getters and setters, each a 32-bit
		/// int.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetOptimizerConnectionPortDelegate(nint nativeObj);

		/// <summary>
		/// The growing factor is a double, while the growing rate below is a 32-bit int; the two
		/// need different types on the native side.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetPoolGrowingFactorDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetPoolGrowingRateDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetPoolSizeDelegate(nint nativeObj);

		/// <summary>
		/// One-byte bool result, read the same way as the other I1-marked getters.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_GetRelativeTimeTerminationDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetRelativeTimeTerminationFactorDelegate(nint nativeObj);

		/// <summary>
		/// The relative-time-to-last setting has a bool flag plus a double factor and a double
		/// interval, each with its own export.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_GetRelativeTimeToLastTerminationDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetRelativeTimeToLastTerminationFactorDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetRelativeTimeToLastTerminationIntervalDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetRuntimeDelegate(nint nativeObj);

		/// <summary>
		/// The secure port getter is distinct from the plain port getter; each reads its own
		/// setting.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetSecureOptimizerConnectionPortDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetSolutionCollisionFactorDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetSolutionDistributionIntervalDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetSolutionExchangeIntervalDelegate(nint nativeObj);

		/// <summary>
		/// Enums cross the boundary as their underlying integer type, so member values must match
		/// the native enumeration number for number. Adding or reordering members on one side only
		/// silently changes what a value means.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate SolutionExchangeMode Optimizer_GetSolutionExchangeModeDelegate(nint nativeObj);

		/// <summary>
		/// Same out-parameter shape as the final-solution lists: native code writes an array
		/// address into ptrUnits and its length into sizeArr.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_GetSolvingUnitsDelegate(nint nativeObj, out nint ptrUnits, out int sizeArr);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetTerminationMinNrBestSolutionsDelegate(nint nativeObj);

		/// <summary>
		/// Returned as the enum's underlying integer type, so a native value with no matching
		/// member still arrives as that number cast to TerminationReason.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate TerminationReason Optimizer_GetTerminationReasonDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetTerminationValueDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetTimeDelegate(nint nativeObj);

		/// <summary>
		/// The single-threaded-determinism, user-locale and tailing-off flags are all read as
		/// one-byte bools.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_GetUseSingleThreadedDeterminismDelegate(nint nativeObj);

		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_GetUseUserLocaleDelegate(nint nativeObj);

		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_GetValueTailingOffTerminationDelegate(nint nativeObj);

		/// <summary>
		/// Enum result passed back as its underlying integer, with the same value-matching rule as
		/// the other enum exports.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate TailingDivisionType Optimizer_GetValueTailingOffTerminationDivisionTypeDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetValueTailingOffTerminationFactorDelegate(nint nativeObj);

		/// <summary>
		/// Another enum result; its numbering has to agree with the native definition for each
		/// member.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate TailingOffTerminationReference Optimizer_GetValueTailingOffTerminationReferenceDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetValueTailingOffTerminationStepsDelegate(nint nativeObj);

		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_GetValueTrendTailingOffTerminationDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate double Optimizer_GetValueTrendTailingOffTerminationFactorDelegate(nint nativeObj);

		/// <summary>
		/// The number of derivations is a 32-bit int in both directions.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate int Optimizer_GetValueTrendTailingOffTerminationNrDerivationsDelegate(nint nativeObj);

		/// <summary>
		/// Both arguments are native pointers forwarded untouched, so nativeCOObj must already be a
		/// native object pointer and not a managed handle.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_HandleChangeDelegate(nint nativeObj, nint nativeCOObj);
		
		/// <summary>
		/// CharSet.Unicode sends source as UTF-16. nativeSolObj is another raw native pointer and
		/// crosses unchanged.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		public delegate void Optimizer_InjectDelegate(nint nativeObj, nint nativeSolObj, string source);

		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_IsDeterministicModeDelegate(nint nativeObj);

		/// <summary>
		/// Status query with a one-byte bool result.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_IsFinishedDelegate(nint nativeObj);

		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_IsInitialSolutionFetchingEnabledDelegate(nint nativeObj);

		/// <summary>
		/// Initialization status, read as a one-byte bool.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_IsInitializedDelegate(nint nativeObj);

		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_IsInputDataFetchingEnabledDelegate(nint nativeObj);

		/// <summary>
		/// Running status, read as a one-byte bool.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_IsRunningDelegate(nint nativeObj);

		/// <summary>
		/// releaseLicensedThreads is a plain bool argument, and the result is handed back
		/// unchanged.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_PauseDelegate(nint nativeObj, bool releaseLicensedThreads);

		/// <summary>
		/// The counterpart to Pause; its bool result is handed back unchanged.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_ResumeDelegate(nint nativeObj);

		/// <summary>
		/// The only export here with an error out parameter: native code writes a pointer-sized
		/// value into exception next to the one-byte bool result. Turning that value into a managed
		/// exception, and checking it against zero first, is up to the caller.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_RunDelegate(nint nativeObj, out nint exception);

		/// <summary>
		/// Passing a managed delegate makes the marshaler give native code a function pointer to a
		/// thunk that calls cb. That thunk lives only as long as the delegate object, so the caller
		/// must keep cb referenced while native code may call it; otherwise the garbage collector
		/// can reclaim it and a later native call jumps into freed memory.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetCanTerminateCallbackDelegate(nint nativeObj, CallbackDelegates.DGRetBool cb);

		/// <summary>
		/// Same lifetime rule for cb as every callback setter. A DGRetPointer callback returns a
		/// pointer value to native code.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetCreateInitialSolutionInternalCallbackDelegate(nint nativeObj, CallbackDelegates.DGRetPointer cb);

		/// <summary>
		/// Uses the same DGRetPointer callback type as the initial-solution setter, with the same
		/// rule that cb must outlive every native call into it.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetCreateInputDataInternalCallbackDelegate(nint nativeObj, CallbackDelegates.DGRetPointer cb);

		/// <summary>
		/// The callback type is DGCreateSolvingUnits; the delegate passed must stay reachable for
		/// as long as native code may use it.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetCreateSolvingUnitsCallbackDelegate(nint nativeObj, CallbackDelegates.DGCreateSolvingUnits cb);

		/// <summary>
		/// The native bool result is passed through unchanged; what false means is decided by
		/// native code.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetDataCompressionThresholdDelegate(nint nativeObj, int value);

		/// <summary>
		/// Both deserialize setters take the same DGDeserializeData delegate type, so one managed
		/// method shape can serve either.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetDeserializeInputDataCallbackDelegate(nint nativeObj, CallbackDelegates.DGDeserializeData cb);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetDeserializeSolutionCallbackDelegate(nint nativeObj, CallbackDelegates.DGDeserializeData cb);

		/// <summary>
		/// Registers a parameterless DGVoid callback; it follows the same keep-alive rule as the
		/// other callbacks.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetDestroyCallbackDelegate(nint nativeObj, CallbackDelegates.DGVoid cb);

		/// <summary>
		/// Takes no argument; the IsDeterministicMode export reads the resulting state back.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetDeterministicModeDelegate(nint nativeObj);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetFirstSolutionDistributionIntervalDelegate(nint nativeObj, int value);

		/// <summary>
		/// Uses DGRetBool, the same callback type as the can-terminate setter.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetHasInvalidSolutionsCallbackDelegate(nint nativeObj, CallbackDelegates.DGRetBool cb);

		/// <summary>
		/// flag is a plain bool parameter and the call has no result.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetIgnoreSolvingUnitExceptionsDelegate(nint nativeObj, bool flag);

		/// <summary>
		/// Seeds one optimizer object; the static seed export below has no nativeObj and is not
		/// tied to a single object.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetInitialSeedDelegate(nint nativeObj, int v);

		/// <summary>
		/// No CharSet is given, so the string is marshaled with the delegate default, ANSI, and
		/// native code receives narrow null-terminated characters in the system code page.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetInputSourceDelegate(nint nativeObj, string mInputSource);

		/// <summary>
		/// Returns nothing, so no status about the value comes back through this call.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetIntermediateSolutionIntervalDelegate(nint nativeObj, int value);

		/// <summary>
		/// CharSet.Unicode sends value as a UTF-16 string; a null string reaches native code as a
		/// null pointer.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		public delegate bool Optimizer_SetLogfileCleaningInfoDelegate(nint nativeObj, string value);

		/// <summary>
		/// Same UTF-16 string marshaling and bool result as the cleaning-info setter.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		public delegate bool Optimizer_SetLogfileScoreEvolutionDelegate(nint nativeObj, string value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		public delegate bool Optimizer_SetLogfileSolutionAgesDelegate(nint nativeObj, string value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		public delegate bool Optimizer_SetLogfileSolutionEvolutionDelegate(nint nativeObj, string value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		public delegate bool Optimizer_SetLogfileSolvingUnitStatisticsDelegate(nint nativeObj, string value);

		/// <summary>
		/// Sends a 32-bit interval and returns the native bool unchanged.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetLoggingIntervalDelegate(nint nativeObj, int interval);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetMaxPoolSizeDelegate(nint nativeObj, int value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetMaxScoreDelegate(nint nativeObj, double value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetMinNrIterationsDelegate(nint nativeObj, int value);

		/// <summary>
		/// The value is 64-bit, matching the getter's long result.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetMinNrSolvingUnitCallsDelegate(nint nativeObj, long value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetMinRuntimeDelegate(nint nativeObj, int value);

		/// <summary>
		/// No result, so this setter reports nothing back even if native code declines the value.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetNrMaxIterationsDelegate(nint nativeObj, int value);

		/// <summary>
		/// 64-bit value and no result.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetNrMaxSolvingUnitCallsDelegate(nint nativeObj, long value);

		/// <summary>
		/// The I1 return reads the one-byte native bool for the objective count setter.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetNrObjectivesDelegate(nint nativeObj, int val);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetNrParallelOptimizersDelegate(nint nativeObj, int value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetNrParallelSolvingUnitsDelegate(nint nativeObj, int value);

		/// <summary>
		/// Registers the single-objective best-solution callback; cb must stay referenced while
		/// native code can invoke it.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetOnBestSolutionFoundCallbackDelegate(nint nativeObj, CallbackDelegates.DGOnBestSolutionFound cb);
		/// <summary>
		/// Multi-objective counterpart with its own callback type; the same keep-alive rule
		/// applies.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetOnMultiObjectiveBestSolutionFoundCallbackDelegate(nint nativeObj, CallbackDelegates.DGOnMultiObjectiveBestSolutionFound cb);

		/// <summary>
		/// The DGOnSecondPassed callback is called from native code, so the managed target must
		/// remain reachable for as long as native code may call it.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetOnSecondPassedCallbackDelegate(nint nativeObj, CallbackDelegates.DGOnSecondPassed cb);

		/// <summary>
		/// Registers the solution-write callback under the same lifetime rule.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetOnSolutionWriteCallbackDelegate(nint nativeObj, CallbackDelegates.DGOnSolutionWrite cb);

		/// <summary>
		/// CharSet.Unicode sends the connection id as UTF-16.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
		public delegate bool Optimizer_SetOptimizerConnectionIdDelegate(nint nativeObj, string value);

		/// <summary>
		/// One-byte bool result for the plain connection port setter.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetOptimizerConnectionPortDelegate(nint nativeObj, int port);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetPoolGrowingFactorDelegate(nint nativeObj, double value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetPoolGrowingRateDelegate(nint nativeObj, int value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetPoolSizeDelegate(nint nativeObj, int value);

		/// <summary>
		/// value is a plain bool argument; the result comes back unchanged.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetRelativeTimeTerminationDelegate(nint nativeObj, bool value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetRelativeTimeTerminationFactorDelegate(nint nativeObj, double value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetRelativeTimeToLastTerminationDelegate(nint nativeObj, bool value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetRelativeTimeToLastTerminationFactorDelegate(nint nativeObj, double value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetRelativeTimeToLastTerminationIntervalDelegate(nint nativeObj, double value);

		/// <summary>
		/// No result; the runtime is sent as a 32-bit int.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetRuntimeDelegate(nint nativeObj, int value);

		/// <summary>
		/// One-byte bool result for the secure port setter, read the same way as the plain port
		/// setter's.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetSecureOptimizerConnectionPortDelegate(nint nativeObj, int port);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetSolutionDistributionIntervalDelegate(nint nativeObj, int value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetSolutionExchangeIntervalDelegate(nint nativeObj, int value);

		/// <summary>
		/// The enum argument crosses as its underlying integer, so the managed member values must
		/// equal the native ones.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetSolutionExchangeModeDelegate(nint nativeObj, SolutionExchangeMode value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetTerminationMinNrBestSolutionsDelegate(nint nativeObj, int value);

		/// <summary>
		/// A double value with no result.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetTerminationValueDelegate(nint nativeObj, double value);

		/// <summary>
		/// Has no result; the matching read-back is UsesRuntimeForScores.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetUseRuntimeForScoresDelegate(nint nativeObj, bool value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_SetUseSingleThreadedDeterminismDelegate(nint nativeObj, bool value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetUseUserLocaleDelegate(nint nativeObj, bool value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetValueTailingOffTerminationDelegate(nint nativeObj, bool value);

		/// <summary>
		/// Sends the enum as its underlying integer.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetValueTailingOffTerminationDivisionTypeDelegate(nint nativeObj, TailingDivisionType value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetValueTailingOffTerminationFactorDelegate(nint nativeObj, double value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetValueTailingOffTerminationReferenceDelegate(nint nativeObj, TailingOffTerminationReference value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetValueTailingOffTerminationStepsDelegate(nint nativeObj, int value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetValueTrendTailingOffTerminationDelegate(nint nativeObj, bool value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetValueTrendTailingOffTerminationFactorDelegate(nint nativeObj, double value);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_SetValueTrendTailingOffTerminationNrDerivationsDelegate(nint nativeObj, int value);
		/// <summary>
		/// Has no nativeObj argument, so it acts on native library state rather than on one
		/// optimizer object.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_StaticSetInitialSeedDelegate(int seed);

		/// <summary>
		/// Has no result, so a caller that needs the outcome has to query the status exports
		/// afterwards.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void Optimizer_StopDelegate(nint nativeObj);

		/// <summary>
		/// One-byte bool read-back of the setting that SetUseRuntimeForScores writes.
		/// </summary>
		[return: MarshalAs(UnmanagedType.I1)]
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate bool Optimizer_UsesRuntimeForScoresDelegate(nint nativeObj);

		/// <summary>
		/// Each private field holds the delegate bound to one export. It is assigned once in the
		/// constructor and afterwards only read by the wrapper method with the same stem.
		/// </summary>
		private Optimizer_GetValueTailingOffTerminationStepsDelegate Optimizer_GetValueTailingOffTerminationStepsField;

		private Optimizer_SetValueTailingOffTerminationStepsDelegate Optimizer_SetValueTailingOffTerminationStepsField;

		private Optimizer_GetValueTrendTailingOffTerminationFactorDelegate Optimizer_GetValueTrendTailingOffTerminationFactorField;

		private Optimizer_SetValueTrendTailingOffTerminationFactorDelegate Optimizer_SetValueTrendTailingOffTerminationFactorField;

		private Optimizer_GetValueTrendTailingOffTerminationNrDerivationsDelegate Optimizer_GetValueTrendTailingOffTerminationNrDerivationsField;

		private Optimizer_SetValueTrendTailingOffTerminationNrDerivationsDelegate Optimizer_SetValueTrendTailingOffTerminationNrDerivationsField;

		private Optimizer_GetValueTailingOffTerminationDivisionTypeDelegate Optimizer_GetValueTailingOffTerminationDivisionTypeField;

		private Optimizer_SetValueTailingOffTerminationDivisionTypeDelegate Optimizer_SetValueTailingOffTerminationDivisionTypeField;

		private Optimizer_GetValueTailingOffTerminationReferenceDelegate Optimizer_GetValueTailingOffTerminationReferenceField;

		private Optimizer_SetValueTailingOffTerminationReferenceDelegate Optimizer_SetValueTailingOffTerminationReferenceField;

		/// <summary>
		/// Bound to the termination-reason export; read only by its wrapper.
		/// </summary>
		private Optimizer_GetTerminationReasonDelegate Optimizer_GetTerminationReasonField;

		private Optimizer_GetSolutionExchangeModeDelegate Optimizer_GetSolutionExchangeModeField;

		private Optimizer_SetSolutionExchangeModeDelegate Optimizer_SetSolutionExchangeModeField;

		private Optimizer_GetSolutionExchangeIntervalDelegate Optimizer_GetSolutionExchangeIntervalField;

		private Optimizer_SetSolutionExchangeIntervalDelegate Optimizer_SetSolutionExchangeIntervalField;

		private Optimizer_UsesRuntimeForScoresDelegate Optimizer_UsesRuntimeForScoresField;

		private Optimizer_SetUseRuntimeForScoresDelegate Optimizer_SetUseRuntimeForScoresField;

		/// <summary>
		/// Deterministic mode has a setter without a value and a separate bool query field further
		/// down.
		/// </summary>
		private Optimizer_SetDeterministicModeDelegate Optimizer_SetDeterministicModeField;

		private Optimizer_SetInitialSeedDelegate Optimizer_SetInitialSeedField;

		private Optimizer_IsDeterministicModeDelegate Optimizer_IsDeterministicModeField;

		private Optimizer_GetOptimizerConnectionPortDelegate Optimizer_GetOptimizerConnectionPortField;

		private Optimizer_SetSecureOptimizerConnectionPortDelegate Optimizer_SetSecureOptimizerConnectionPortField;

		private Optimizer_SetOptimizerConnectionPortDelegate Optimizer_SetOptimizerConnectionPortField;

		private Optimizer_GetSecureOptimizerConnectionPortDelegate Optimizer_GetSecureOptimizerConnectionPortField;

		/// <summary>
		/// Holds the connect export whose delegate marshals host as UTF-16.
		/// </summary>
		private Optimizer_ConnectToOptimizerDelegate Optimizer_ConnectToOptimizerField;

		private Optimizer_GetOptimizerConnectionIdDelegate Optimizer_GetOptimizerConnectionIdField;

		private Optimizer_SetOptimizerConnectionIdDelegate Optimizer_SetOptimizerConnectionIdField;

		private Optimizer_EnableInputDataFetchingDelegate Optimizer_EnableInputDataFetchingField;

		private Optimizer_IsInputDataFetchingEnabledDelegate Optimizer_IsInputDataFetchingEnabledField;

		private Optimizer_EnableInitialSolutionFetchingDelegate Optimizer_EnableInitialSolutionFetchingField;

		private Optimizer_IsInitialSolutionFetchingEnabledDelegate Optimizer_IsInitialSolutionFetchingEnabledField;

		private Optimizer_GetSolutionDistributionIntervalDelegate Optimizer_GetSolutionDistributionIntervalField;

		private Optimizer_SetSolutionDistributionIntervalDelegate Optimizer_SetSolutionDistributionIntervalField;

		private Optimizer_GetFirstSolutionDistributionIntervalDelegate Optimizer_GetFirstSolutionDistributionIntervalField;

		private Optimizer_SetFirstSolutionDistributionIntervalDelegate Optimizer_SetFirstSolutionDistributionIntervalField;

		private Optimizer_GetDataCompressionThresholdDelegate Optimizer_GetDataCompressionThresholdField;

		private Optimizer_SetDataCompressionThresholdDelegate Optimizer_SetDataCompressionThresholdField;

		private Optimizer_IsRunningDelegate Optimizer_IsRunningField;

		/// <summary>
		/// The static seed delegate is stored per instance like the others, even though its export
		/// takes no nativeObj.
		/// </summary>
		private Optimizer_StaticSetInitialSeedDelegate Optimizer_StaticSetInitialSeedField;

		private Optimizer_IsFinishedDelegate Optimizer_IsFinishedField;

		private Optimizer_StopDelegate Optimizer_StopField;

		private Optimizer_PauseDelegate Optimizer_PauseField;

		private Optimizer_ResumeDelegate Optimizer_ResumeField;

		/// <summary>
		/// Holds the inject export, which takes two native pointers and a UTF-16 string.
		/// </summary>
		private Optimizer_InjectDelegate Optimizer_InjectField;

		private Optimizer_HandleChangeDelegate Optimizer_HandleChangeField;

		private Optimizer_GetDurationDelegate Optimizer_GetDurationField;

		private Optimizer_GetNrIterationsDelegate Optimizer_GetNrIterationsField;

		private Optimizer_GetNrSolvingUnitCallsDelegate Optimizer_GetNrSolvingUnitCallsField;

		private Optimizer_GetCPUTimeDelegate Optimizer_GetCPUTimeField;

		private Optimizer_GetAverageChainLengthDelegate Optimizer_GetAverageChainLengthField;

		private Optimizer_GetSolutionCollisionFactorDelegate Optimizer_GetSolutionCollisionFactorField;

		private Optimizer_GetCleaningTimeDelegate Optimizer_GetCleaningTimeField;

		/// <summary>
		/// Holds the solving-units export with its two out parameters.
		/// </summary>
		private Optimizer_GetSolvingUnitsDelegate Optimizer_GetSolvingUnitsField;

		private Optimizer_GetTimeDelegate Optimizer_GetTimeField;

		private Optimizer_GetNrMaxSolvingUnitCallsDelegate Optimizer_GetNrMaxSolvingUnitCallsField;

		private Optimizer_SetNrMaxSolvingUnitCallsDelegate Optimizer_SetNrMaxSolvingUnitCallsField;

		private Optimizer_GetMinNrSolvingUnitCallsDelegate Optimizer_GetMinNrSolvingUnitCallsField;

		private Optimizer_SetMinNrSolvingUnitCallsDelegate Optimizer_SetMinNrSolvingUnitCallsField;

		private Optimizer_GetIntermediateSolutionIntervalDelegate Optimizer_GetIntermediateSolutionIntervalField;

		private Optimizer_SetIntermediateSolutionIntervalDelegate Optimizer_SetIntermediateSolutionIntervalField;

		/// <summary>
		/// Holds the create export, the only one that takes a GCHandle.
		/// </summary>
		private Optimizer_CreateDelegate Optimizer_CreateField;

		private Optimizer_DestroyDelegate Optimizer_DestroyField;

		private Optimizer_SetDestroyCallbackDelegate Optimizer_SetDestroyCallbackField;

		/// <summary>
		/// The callback-setter fields store only the setter exports; the callbacks passed through
		/// them are not stored anywhere in this class.
		/// </summary>
		private Optimizer_SetCreateSolvingUnitsCallbackDelegate Optimizer_SetCreateSolvingUnitsCallbackField;

		private Optimizer_SetCreateInputDataInternalCallbackDelegate Optimizer_SetCreateInputDataInternalCallbackField;

		private Optimizer_SetCreateInitialSolutionInternalCallbackDelegate Optimizer_SetCreateInitialSolutionInternalCallbackField;

		private Optimizer_SetHasInvalidSolutionsCallbackDelegate Optimizer_SetHasInvalidSolutionsCallbackField;

		private Optimizer_SetOnBestSolutionFoundCallbackDelegate Optimizer_SetOnBestSolutionFoundCallbackField;

		private Optimizer_SetOnMultiObjectiveBestSolutionFoundCallbackDelegate Optimizer_SetOnMultiObjectiveBestSolutionFoundCallbackField;

		private Optimizer_SetOnSecondPassedCallbackDelegate Optimizer_SetOnSecondPassedCallbackField;

		private Optimizer_SetOnSolutionWriteCallbackDelegate Optimizer_SetOnSolutionWriteCallbackField;

		private Optimizer_SetDeserializeInputDataCallbackDelegate Optimizer_SetDeserializeInputDataCallbackField;

		private Optimizer_SetDeserializeSolutionCallbackDelegate Optimizer_SetDeserializeSolutionCallbackField;

		private Optimizer_SetCanTerminateCallbackDelegate Optimizer_SetCanTerminateCallbackField;

		private Optimizer_GetIgnoreSolvingUnitExceptionsDelegate Optimizer_GetIgnoreSolvingUnitExceptionsField;

		private Optimizer_SetIgnoreSolvingUnitExceptionsDelegate Optimizer_SetIgnoreSolvingUnitExceptionsField;

		private Optimizer_GetNrObjectivesDelegate Optimizer_GetNrObjectivesField;

		private Optimizer_SetNrObjectivesDelegate Optimizer_SetNrObjectivesField;

		/// <summary>
		/// Holds the run export with its bool result and exception out parameter.
		/// </summary>
		private Optimizer_RunDelegate Optimizer_RunField;

		private Optimizer_IsInitializedDelegate Optimizer_IsInitializedField;

		private Optimizer_SetInputSourceDelegate Optimizer_SetInputSourceField;

		/// <summary>
		/// The best-solution getters share the nint result shape and differ only in which solution
		/// they select.
		/// </summary>
		private Optimizer_GetBestSolutionDelegate Optimizer_GetBestSolutionField;
		/// <summary>
		/// Adds an int objective index to the same pointer-returning shape.
		/// </summary>
		private Optimizer_GetBestSolutionObjectiveDelegate Optimizer_GetBestSolutionObjectiveField;

		private Optimizer_GetMinInvalidSolutionDelegate Optimizer_GetMinInvalidSolutionField;

		private Optimizer_GetBestValidOrInvalidSolutionDelegate Optimizer_GetBestValidOrInvalidSolutionField;

		/// <summary>
		/// Holds the final-solutions export that returns its results through out parameters.
		/// </summary>
		private Optimizer_GetAllFinalSolutionsDelegate Optimizer_GetAllFinalSolutionsField;

		private Optimizer_GetAllValidFinalSolutionsDelegate Optimizer_GetAllValidFinalSolutionsField;

		private Optimizer_GetRuntimeDelegate Optimizer_GetRuntimeField;

		private Optimizer_SetRuntimeDelegate Optimizer_SetRuntimeField;

		private Optimizer_GetPoolSizeDelegate Optimizer_GetPoolSizeField;

		private Optimizer_SetPoolSizeDelegate Optimizer_SetPoolSizeField;

		private Optimizer_GetMaxPoolSizeDelegate Optimizer_GetMaxPoolSizeField;

		private Optimizer_SetMaxPoolSizeDelegate Optimizer_SetMaxPoolSizeField;

		private Optimizer_GetNrParallelOptimizersDelegate Optimizer_GetNrParallelOptimizersField;

		private Optimizer_SetNrParallelOptimizersDelegate Optimizer_SetNrParallelOptimizersField;

		private Optimizer_GetNrParallelSolvingUnitsDelegate Optimizer_GetNrParallelSolvingUnitsField;

		private Optimizer_SetNrParallelSolvingUnitsDelegate Optimizer_SetNrParallelSolvingUnitsField;

		/// <summary>
		/// Log-file getters and setters are bound in pairs: the getter uses the custom string
		/// marshaler and the setter sends UTF-16.
		/// </summary>
		private Optimizer_GetLogfileScoreEvolutionDelegate Optimizer_GetLogfileScoreEvolutionField;

		private Optimizer_SetLogfileScoreEvolutionDelegate Optimizer_SetLogfileScoreEvolutionField;

		private Optimizer_GetLogfileSolutionEvolutionDelegate Optimizer_GetLogfileSolutionEvolutionField;

		private Optimizer_SetLogfileSolutionEvolutionDelegate Optimizer_SetLogfileSolutionEvolutionField;

		private Optimizer_GetLogfileSolutionAgesDelegate Optimizer_GetLogfileSolutionAgesField;

		private Optimizer_SetLogfileSolutionAgesDelegate Optimizer_SetLogfileSolutionAgesField;

		private Optimizer_GetLogfileSolvingUnitStatisticsDelegate Optimizer_GetLogfileSolvingUnitStatisticsField;

		private Optimizer_SetLogfileSolvingUnitStatisticsDelegate Optimizer_SetLogfileSolvingUnitStatisticsField;

		private Optimizer_GetLogfileCleaningInfoDelegate Optimizer_GetLogfileCleaningInfoField;

		private Optimizer_SetLogfileCleaningInfoDelegate Optimizer_SetLogfileCleaningInfoField;

		/// <summary>
		/// User-locale pair: a one-byte bool getter and a bool-returning setter.
		/// </summary>
		private Optimizer_GetUseUserLocaleDelegate Optimizer_GetUseUserLocaleField;

		private Optimizer_SetUseUserLocaleDelegate Optimizer_SetUseUserLocaleField;

		private Optimizer_GetLoggingIntervalDelegate Optimizer_GetLoggingIntervalField;

		private Optimizer_SetLoggingIntervalDelegate Optimizer_SetLoggingIntervalField;

		private Optimizer_GetNrMaxIterationsDelegate Optimizer_GetNrMaxIterationsField;

		private Optimizer_SetNrMaxIterationsDelegate Optimizer_SetNrMaxIterationsField;

		private Optimizer_GetTerminationValueDelegate Optimizer_GetTerminationValueField;

		private Optimizer_SetTerminationValueDelegate Optimizer_SetTerminationValueField;

		private Optimizer_GetPoolGrowingFactorDelegate Optimizer_GetPoolGrowingFactorField;

		private Optimizer_SetPoolGrowingFactorDelegate Optimizer_SetPoolGrowingFactorField;

		private Optimizer_GetPoolGrowingRateDelegate Optimizer_GetPoolGrowingRateField;

		private Optimizer_SetPoolGrowingRateDelegate Optimizer_SetPoolGrowingRateField;

		private Optimizer_GetMaxScoreDelegate Optimizer_GetMaxScoreField;

		private Optimizer_SetMaxScoreDelegate Optimizer_SetMaxScoreField;

		/// <summary>
		/// Single-threaded determinism pair: a one-byte bool getter and a setter without a result.
		/// </summary>
		private Optimizer_GetUseSingleThreadedDeterminismDelegate Optimizer_GetUseSingleThreadedDeterminismField;

		private Optimizer_SetUseSingleThreadedDeterminismDelegate Optimizer_SetUseSingleThreadedDeterminismField;

		private Optimizer_GetMinRuntimeDelegate Optimizer_GetMinRuntimeField;

		private Optimizer_SetMinRuntimeDelegate Optimizer_SetMinRuntimeField;

		private Optimizer_GetMinNrIterationsDelegate Optimizer_GetMinNrIterationsField;

		private Optimizer_SetMinNrIterationsDelegate Optimizer_SetMinNrIterationsField;

		private Optimizer_GetRelativeTimeTerminationDelegate Optimizer_GetRelativeTimeTerminationField;

		private Optimizer_SetRelativeTimeTerminationDelegate Optimizer_SetRelativeTimeTerminationField;

		private Optimizer_GetRelativeTimeToLastTerminationDelegate Optimizer_GetRelativeTimeToLastTerminationField;

		private Optimizer_SetRelativeTimeToLastTerminationDelegate Optimizer_SetRelativeTimeToLastTerminationField;

		private Optimizer_GetValueTailingOffTerminationDelegate Optimizer_GetValueTailingOffTerminationField;

		private Optimizer_SetValueTailingOffTerminationDelegate Optimizer_SetValueTailingOffTerminationField;

		private Optimizer_GetValueTrendTailingOffTerminationDelegate Optimizer_GetValueTrendTailingOffTerminationField;

		private Optimizer_SetValueTrendTailingOffTerminationDelegate Optimizer_SetValueTrendTailingOffTerminationField;

		private Optimizer_GetRelativeTimeTerminationFactorDelegate Optimizer_GetRelativeTimeTerminationFactorField;

		private Optimizer_SetRelativeTimeTerminationFactorDelegate Optimizer_SetRelativeTimeTerminationFactorField;

		private Optimizer_GetTerminationMinNrBestSolutionsDelegate Optimizer_GetTerminationMinNrBestSolutionsField;

		private Optimizer_SetTerminationMinNrBestSolutionsDelegate Optimizer_SetTerminationMinNrBestSolutionsField;

		private Optimizer_GetRelativeTimeToLastTerminationFactorDelegate Optimizer_GetRelativeTimeToLastTerminationFactorField;

		private Optimizer_SetRelativeTimeToLastTerminationFactorDelegate Optimizer_SetRelativeTimeToLastTerminationFactorField;

		private Optimizer_GetRelativeTimeToLastTerminationIntervalDelegate Optimizer_GetRelativeTimeToLastTerminationIntervalField;

		private Optimizer_SetRelativeTimeToLastTerminationIntervalDelegate Optimizer_SetRelativeTimeToLastTerminationIntervalField;

		private Optimizer_GetValueTailingOffTerminationFactorDelegate Optimizer_GetValueTailingOffTerminationFactorField;

		/// <summary>
		/// Last field bound by the constructor.
		/// </summary>
		private Optimizer_SetValueTailingOffTerminationFactorDelegate Optimizer_SetValueTailingOffTerminationFactorField;

		/// <summary>
		/// Binds every field before returning, so no wrapper can run against an unbound delegate.
		/// The order of the lookups is irrelevant because each one is independent of the others.
		/// </summary>
		public OptimizerMethodsImplementation(LibraryLoader loader)
		{
			// val is reused as scratch for every looked-up address; the zero it starts with is
			// overwritten by the first lookup.
			nint val = IntPtr.Zero;
			// The library is loaded once by name, and the handle is shared by every lookup below.
			// It lives only in this local, so this class does not keep it after the constructor
			// returns.
			nint libraryHandle = loader.LoadLibrary("OptimizationCore.Interop", null);
			// Each export is looked up by its exact C name. A typo in the string still compiles
			// and only fails when the constructor runs.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetValueTailingOffTerminationSteps");
			// When a lookup yields a zero address, Marshal.GetDelegateForFunctionPointer throws
			// ArgumentNullException, so construction fails instead of leaving a null field behind.
			// The typeof argument must name the same delegate type as the cast, or the cast throws
			// InvalidCastException.
			Optimizer_GetValueTailingOffTerminationStepsField = (Optimizer_GetValueTailingOffTerminationStepsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetValueTailingOffTerminationStepsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetValueTailingOffTerminationSteps");
			Optimizer_SetValueTailingOffTerminationStepsField = (Optimizer_SetValueTailingOffTerminationStepsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetValueTailingOffTerminationStepsDelegate));
			// Tailing-off and trend settings are bound as getter and setter pairs, each pair using
			// matching value types.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetValueTrendTailingOffTerminationFactor");
			Optimizer_GetValueTrendTailingOffTerminationFactorField = (Optimizer_GetValueTrendTailingOffTerminationFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetValueTrendTailingOffTerminationFactorDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetValueTrendTailingOffTerminationFactor");
			Optimizer_SetValueTrendTailingOffTerminationFactorField = (Optimizer_SetValueTrendTailingOffTerminationFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetValueTrendTailingOffTerminationFactorDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetValueTrendTailingOffTerminationNrDerivations");
			Optimizer_GetValueTrendTailingOffTerminationNrDerivationsField = (Optimizer_GetValueTrendTailingOffTerminationNrDerivationsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetValueTrendTailingOffTerminationNrDerivationsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetValueTrendTailingOffTerminationNrDerivations");
			Optimizer_SetValueTrendTailingOffTerminationNrDerivationsField = (Optimizer_SetValueTrendTailingOffTerminationNrDerivationsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetValueTrendTailingOffTerminationNrDerivationsDelegate));
			// Enum-typed exports are bound the same way as the numeric ones; the enum only affects
			// how values are marshaled.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetValueTailingOffTerminationDivisionType");
			Optimizer_GetValueTailingOffTerminationDivisionTypeField = (Optimizer_GetValueTailingOffTerminationDivisionTypeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetValueTailingOffTerminationDivisionTypeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetValueTailingOffTerminationDivisionType");
			Optimizer_SetValueTailingOffTerminationDivisionTypeField = (Optimizer_SetValueTailingOffTerminationDivisionTypeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetValueTailingOffTerminationDivisionTypeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetValueTailingOffTerminationReference");
			Optimizer_GetValueTailingOffTerminationReferenceField = (Optimizer_GetValueTailingOffTerminationReferenceDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetValueTailingOffTerminationReferenceDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetValueTailingOffTerminationReference");
			Optimizer_SetValueTailingOffTerminationReferenceField = (Optimizer_SetValueTailingOffTerminationReferenceDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetValueTailingOffTerminationReferenceDelegate));
			// Read-only export: there is no setter for the termination reason.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetTerminationReason");
			Optimizer_GetTerminationReasonField = (Optimizer_GetTerminationReasonDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetTerminationReasonDelegate));
			// Solution-exchange mode and interval are bound next as two getter and setter pairs.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetSolutionExchangeMode");
			Optimizer_GetSolutionExchangeModeField = (Optimizer_GetSolutionExchangeModeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetSolutionExchangeModeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetSolutionExchangeMode");
			Optimizer_SetSolutionExchangeModeField = (Optimizer_SetSolutionExchangeModeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetSolutionExchangeModeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetSolutionExchangeInterval");
			Optimizer_GetSolutionExchangeIntervalField = (Optimizer_GetSolutionExchangeIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetSolutionExchangeIntervalDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetSolutionExchangeInterval");
			Optimizer_SetSolutionExchangeIntervalField = (Optimizer_SetSolutionExchangeIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetSolutionExchangeIntervalDelegate));
			// The runtime-for-scores read-back and setter are bound together here.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_UsesRuntimeForScores");
			Optimizer_UsesRuntimeForScoresField = (Optimizer_UsesRuntimeForScoresDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_UsesRuntimeForScoresDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetUseRuntimeForScores");
			Optimizer_SetUseRuntimeForScoresField = (Optimizer_SetUseRuntimeForScoresDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetUseRuntimeForScoresDelegate));
			// Deterministic mode, the instance seed and the deterministic-mode query come next.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetDeterministicMode");
			Optimizer_SetDeterministicModeField = (Optimizer_SetDeterministicModeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetDeterministicModeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetInitialSeed");
			Optimizer_SetInitialSeedField = (Optimizer_SetInitialSeedDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetInitialSeedDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_IsDeterministicMode");
			Optimizer_IsDeterministicModeField = (Optimizer_IsDeterministicModeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_IsDeterministicModeDelegate));
			// Port lookups are interleaved: plain getter, secure setter, plain setter, secure
			// getter. Each string still names exactly one export.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetOptimizerConnectionPort");
			Optimizer_GetOptimizerConnectionPortField = (Optimizer_GetOptimizerConnectionPortDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetOptimizerConnectionPortDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetSecureOptimizerConnectionPort");
			Optimizer_SetSecureOptimizerConnectionPortField = (Optimizer_SetSecureOptimizerConnectionPortDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetSecureOptimizerConnectionPortDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetOptimizerConnectionPort");
			Optimizer_SetOptimizerConnectionPortField = (Optimizer_SetOptimizerConnectionPortDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetOptimizerConnectionPortDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetSecureOptimizerConnectionPort");
			Optimizer_GetSecureOptimizerConnectionPortField = (Optimizer_GetSecureOptimizerConnectionPortDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetSecureOptimizerConnectionPortDelegate));
			// The connect export's delegate carries the Unicode string and one-byte bool settings
			// declared above.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_ConnectToOptimizer");
			Optimizer_ConnectToOptimizerField = (Optimizer_ConnectToOptimizerDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_ConnectToOptimizerDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetOptimizerConnectionId");
			Optimizer_GetOptimizerConnectionIdField = (Optimizer_GetOptimizerConnectionIdDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetOptimizerConnectionIdDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetOptimizerConnectionId");
			Optimizer_SetOptimizerConnectionIdField = (Optimizer_SetOptimizerConnectionIdDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetOptimizerConnectionIdDelegate));
			// Fetching exports are bound as an enable and query pair for input data and then for
			// initial solutions.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_EnableInputDataFetching");
			Optimizer_EnableInputDataFetchingField = (Optimizer_EnableInputDataFetchingDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_EnableInputDataFetchingDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_IsInputDataFetchingEnabled");
			Optimizer_IsInputDataFetchingEnabledField = (Optimizer_IsInputDataFetchingEnabledDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_IsInputDataFetchingEnabledDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_EnableInitialSolutionFetching");
			Optimizer_EnableInitialSolutionFetchingField = (Optimizer_EnableInitialSolutionFetchingDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_EnableInitialSolutionFetchingDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_IsInitialSolutionFetchingEnabled");
			Optimizer_IsInitialSolutionFetchingEnabledField = (Optimizer_IsInitialSolutionFetchingEnabledDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_IsInitialSolutionFetchingEnabledDelegate));
			// The regular and first distribution intervals are separate exports, each with its own
			// getter and setter.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetSolutionDistributionInterval");
			Optimizer_GetSolutionDistributionIntervalField = (Optimizer_GetSolutionDistributionIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetSolutionDistributionIntervalDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetSolutionDistributionInterval");
			Optimizer_SetSolutionDistributionIntervalField = (Optimizer_SetSolutionDistributionIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetSolutionDistributionIntervalDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetFirstSolutionDistributionInterval");
			Optimizer_GetFirstSolutionDistributionIntervalField = (Optimizer_GetFirstSolutionDistributionIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetFirstSolutionDistributionIntervalDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetFirstSolutionDistributionInterval");
			Optimizer_SetFirstSolutionDistributionIntervalField = (Optimizer_SetFirstSolutionDistributionIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetFirstSolutionDistributionIntervalDelegate));
			// Data compression threshold pair.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetDataCompressionThreshold");
			Optimizer_GetDataCompressionThresholdField = (Optimizer_GetDataCompressionThresholdDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetDataCompressionThresholdDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetDataCompressionThreshold");
			Optimizer_SetDataCompressionThresholdField = (Optimizer_SetDataCompressionThresholdDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetDataCompressionThresholdDelegate));
			// Status and control exports start here: running, static seed, finished, stop, pause,
			// resume.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_IsRunning");
			Optimizer_IsRunningField = (Optimizer_IsRunningDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_IsRunningDelegate));
			// The static seed export is looked up from the same library handle as the instance
			// exports.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_StaticSetInitialSeed");
			Optimizer_StaticSetInitialSeedField = (Optimizer_StaticSetInitialSeedDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_StaticSetInitialSeedDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_IsFinished");
			Optimizer_IsFinishedField = (Optimizer_IsFinishedDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_IsFinishedDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_Stop");
			Optimizer_StopField = (Optimizer_StopDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_StopDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_Pause");
			Optimizer_PauseField = (Optimizer_PauseDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_PauseDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_Resume");
			Optimizer_ResumeField = (Optimizer_ResumeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_ResumeDelegate));
			// Inject and HandleChange take native pointers in addition to nativeObj.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_Inject");
			Optimizer_InjectField = (Optimizer_InjectDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_InjectDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_HandleChange");
			Optimizer_HandleChangeField = (Optimizer_HandleChangeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_HandleChangeDelegate));
			// Statistics getters follow: duration, iterations, solving-unit calls, CPU time, chain
			// length, collision factor and cleaning time.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetDuration");
			Optimizer_GetDurationField = (Optimizer_GetDurationDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetDurationDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetNrIterations");
			Optimizer_GetNrIterationsField = (Optimizer_GetNrIterationsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetNrIterationsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetNrSolvingUnitCalls");
			Optimizer_GetNrSolvingUnitCallsField = (Optimizer_GetNrSolvingUnitCallsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetNrSolvingUnitCallsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetCPUTime");
			Optimizer_GetCPUTimeField = (Optimizer_GetCPUTimeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetCPUTimeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetAverageChainLength");
			Optimizer_GetAverageChainLengthField = (Optimizer_GetAverageChainLengthDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetAverageChainLengthDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetSolutionCollisionFactor");
			Optimizer_GetSolutionCollisionFactorField = (Optimizer_GetSolutionCollisionFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetSolutionCollisionFactorDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetCleaningTime");
			Optimizer_GetCleaningTimeField = (Optimizer_GetCleaningTimeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetCleaningTimeDelegate));
			// The solving-units export uses out parameters, so its delegate type carries the out
			// markers that the marshaler needs.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetSolvingUnits");
			Optimizer_GetSolvingUnitsField = (Optimizer_GetSolvingUnitsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetSolvingUnitsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetTime");
			Optimizer_GetTimeField = (Optimizer_GetTimeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetTimeDelegate));
			// Maximum and minimum solving-unit call limits are 64-bit pairs.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetNrMaxSolvingUnitCalls");
			Optimizer_GetNrMaxSolvingUnitCallsField = (Optimizer_GetNrMaxSolvingUnitCallsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetNrMaxSolvingUnitCallsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetNrMaxSolvingUnitCalls");
			Optimizer_SetNrMaxSolvingUnitCallsField = (Optimizer_SetNrMaxSolvingUnitCallsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetNrMaxSolvingUnitCallsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetMinNrSolvingUnitCalls");
			Optimizer_GetMinNrSolvingUnitCallsField = (Optimizer_GetMinNrSolvingUnitCallsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetMinNrSolvingUnitCallsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetMinNrSolvingUnitCalls");
			Optimizer_SetMinNrSolvingUnitCallsField = (Optimizer_SetMinNrSolvingUnitCallsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetMinNrSolvingUnitCallsDelegate));
			// Intermediate solution interval pair, whose setter has no result.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetIntermediateSolutionInterval");
			Optimizer_GetIntermediateSolutionIntervalField = (Optimizer_GetIntermediateSolutionIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetIntermediateSolutionIntervalDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetIntermediateSolutionInterval");
			Optimizer_SetIntermediateSolutionIntervalField = (Optimizer_SetIntermediateSolutionIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetIntermediateSolutionIntervalDelegate));
			// Create and Destroy are bound next to each other; neither is called here.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_Create");
			Optimizer_CreateField = (Optimizer_CreateDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_CreateDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_Destroy");
			Optimizer_DestroyField = (Optimizer_DestroyDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_DestroyDelegate));
			// Every callback setter is bound below; the callbacks themselves are supplied later,
			// when a caller invokes the wrappers.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetDestroyCallback");
			Optimizer_SetDestroyCallbackField = (Optimizer_SetDestroyCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetDestroyCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetCreateSolvingUnitsCallback");
			Optimizer_SetCreateSolvingUnitsCallbackField = (Optimizer_SetCreateSolvingUnitsCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetCreateSolvingUnitsCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetCreateInputDataInternalCallback");
			Optimizer_SetCreateInputDataInternalCallbackField = (Optimizer_SetCreateInputDataInternalCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetCreateInputDataInternalCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetCreateInitialSolutionInternalCallback");
			Optimizer_SetCreateInitialSolutionInternalCallbackField = (Optimizer_SetCreateInitialSolutionInternalCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetCreateInitialSolutionInternalCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetHasInvalidSolutionsCallback");
			Optimizer_SetHasInvalidSolutionsCallbackField = (Optimizer_SetHasInvalidSolutionsCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetHasInvalidSolutionsCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetOnBestSolutionFoundCallback");
			Optimizer_SetOnBestSolutionFoundCallbackField = (Optimizer_SetOnBestSolutionFoundCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetOnBestSolutionFoundCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetOnMultiObjectiveBestSolutionFoundCallback");
			Optimizer_SetOnMultiObjectiveBestSolutionFoundCallbackField = (Optimizer_SetOnMultiObjectiveBestSolutionFoundCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetOnMultiObjectiveBestSolutionFoundCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetOnSecondPassedCallback");
			Optimizer_SetOnSecondPassedCallbackField = (Optimizer_SetOnSecondPassedCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetOnSecondPassedCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetOnSolutionWriteCallback");
			Optimizer_SetOnSolutionWriteCallbackField = (Optimizer_SetOnSolutionWriteCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetOnSolutionWriteCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetDeserializeInputDataCallback");
			Optimizer_SetDeserializeInputDataCallbackField = (Optimizer_SetDeserializeInputDataCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetDeserializeInputDataCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetDeserializeSolutionCallback");
			Optimizer_SetDeserializeSolutionCallbackField = (Optimizer_SetDeserializeSolutionCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetDeserializeSolutionCallbackDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetCanTerminateCallback");
			Optimizer_SetCanTerminateCallbackField = (Optimizer_SetCanTerminateCallbackDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetCanTerminateCallbackDelegate));
			// Ignore-solving-unit-exceptions pair: a one-byte bool getter and a setter without a
			// result.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetIgnoreSolvingUnitExceptions");
			Optimizer_GetIgnoreSolvingUnitExceptionsField = (Optimizer_GetIgnoreSolvingUnitExceptionsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetIgnoreSolvingUnitExceptionsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetIgnoreSolvingUnitExceptions");
			Optimizer_SetIgnoreSolvingUnitExceptionsField = (Optimizer_SetIgnoreSolvingUnitExceptionsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetIgnoreSolvingUnitExceptionsDelegate));
			// The objective count pair; the setter's delegate reads a one-byte bool result.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetNrObjectives");
			Optimizer_GetNrObjectivesField = (Optimizer_GetNrObjectivesDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetNrObjectivesDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetNrObjectives");
			Optimizer_SetNrObjectivesField = (Optimizer_SetNrObjectivesDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetNrObjectivesDelegate));
			// The run export's delegate declares the exception out parameter.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_Run");
			Optimizer_RunField = (Optimizer_RunDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_RunDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_IsInitialized");
			Optimizer_IsInitializedField = (Optimizer_IsInitializedDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_IsInitializedDelegate));
			// The input-source export's delegate marshals its string as ANSI.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetInputSource");
			Optimizer_SetInputSourceField = (Optimizer_SetInputSourceDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetInputSourceDelegate));
			// The four single-solution getters are bound in a row, each returning a native
			// pointer.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetBestSolution");
			Optimizer_GetBestSolutionField = (Optimizer_GetBestSolutionDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetBestSolutionDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetBestSolutionObjective");
			Optimizer_GetBestSolutionObjectiveField = (Optimizer_GetBestSolutionObjectiveDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetBestSolutionObjectiveDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetMinInvalidSolution");
			Optimizer_GetMinInvalidSolutionField = (Optimizer_GetMinInvalidSolutionDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetMinInvalidSolutionDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetBestValidOrInvalidSolution");
			Optimizer_GetBestValidOrInvalidSolutionField = (Optimizer_GetBestValidOrInvalidSolutionDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetBestValidOrInvalidSolutionDelegate));
			// Both final-solution list exports share the out-parameter shape.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetAllFinalSolutions");
			Optimizer_GetAllFinalSolutionsField = (Optimizer_GetAllFinalSolutionsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetAllFinalSolutionsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetAllValidFinalSolutions");
			Optimizer_GetAllValidFinalSolutionsField = (Optimizer_GetAllValidFinalSolutionsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetAllValidFinalSolutionsDelegate));
			// Runtime pair; the setter returns nothing.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetRuntime");
			Optimizer_GetRuntimeField = (Optimizer_GetRuntimeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetRuntimeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetRuntime");
			Optimizer_SetRuntimeField = (Optimizer_SetRuntimeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetRuntimeDelegate));
			// Pool size, maximum pool size, parallel optimizers and parallel solving units follow
			// as int pairs whose setters return bool.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetPoolSize");
			Optimizer_GetPoolSizeField = (Optimizer_GetPoolSizeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetPoolSizeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetPoolSize");
			Optimizer_SetPoolSizeField = (Optimizer_SetPoolSizeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetPoolSizeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetMaxPoolSize");
			Optimizer_GetMaxPoolSizeField = (Optimizer_GetMaxPoolSizeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetMaxPoolSizeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetMaxPoolSize");
			Optimizer_SetMaxPoolSizeField = (Optimizer_SetMaxPoolSizeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetMaxPoolSizeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetNrParallelOptimizers");
			Optimizer_GetNrParallelOptimizersField = (Optimizer_GetNrParallelOptimizersDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetNrParallelOptimizersDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetNrParallelOptimizers");
			Optimizer_SetNrParallelOptimizersField = (Optimizer_SetNrParallelOptimizersDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetNrParallelOptimizersDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetNrParallelSolvingUnits");
			Optimizer_GetNrParallelSolvingUnitsField = (Optimizer_GetNrParallelSolvingUnitsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetNrParallelSolvingUnitsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetNrParallelSolvingUnits");
			Optimizer_SetNrParallelSolvingUnitsField = (Optimizer_SetNrParallelSolvingUnitsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetNrParallelSolvingUnitsDelegate));
			// Log-file exports: each getter uses the custom string marshaler and each setter sends
			// UTF-16.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetLogfileScoreEvolution");
			Optimizer_GetLogfileScoreEvolutionField = (Optimizer_GetLogfileScoreEvolutionDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetLogfileScoreEvolutionDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetLogfileScoreEvolution");
			Optimizer_SetLogfileScoreEvolutionField = (Optimizer_SetLogfileScoreEvolutionDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetLogfileScoreEvolutionDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetLogfileSolutionEvolution");
			Optimizer_GetLogfileSolutionEvolutionField = (Optimizer_GetLogfileSolutionEvolutionDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetLogfileSolutionEvolutionDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetLogfileSolutionEvolution");
			Optimizer_SetLogfileSolutionEvolutionField = (Optimizer_SetLogfileSolutionEvolutionDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetLogfileSolutionEvolutionDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetLogfileSolutionAges");
			Optimizer_GetLogfileSolutionAgesField = (Optimizer_GetLogfileSolutionAgesDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetLogfileSolutionAgesDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetLogfileSolutionAges");
			Optimizer_SetLogfileSolutionAgesField = (Optimizer_SetLogfileSolutionAgesDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetLogfileSolutionAgesDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetLogfileSolvingUnitStatistics");
			Optimizer_GetLogfileSolvingUnitStatisticsField = (Optimizer_GetLogfileSolvingUnitStatisticsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetLogfileSolvingUnitStatisticsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetLogfileSolvingUnitStatistics");
			Optimizer_SetLogfileSolvingUnitStatisticsField = (Optimizer_SetLogfileSolvingUnitStatisticsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetLogfileSolvingUnitStatisticsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetLogfileCleaningInfo");
			Optimizer_GetLogfileCleaningInfoField = (Optimizer_GetLogfileCleaningInfoDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetLogfileCleaningInfoDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetLogfileCleaningInfo");
			Optimizer_SetLogfileCleaningInfoField = (Optimizer_SetLogfileCleaningInfoDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetLogfileCleaningInfoDelegate));
			// User-locale pair.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetUseUserLocale");
			Optimizer_GetUseUserLocaleField = (Optimizer_GetUseUserLocaleDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetUseUserLocaleDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetUseUserLocale");
			Optimizer_SetUseUserLocaleField = (Optimizer_SetUseUserLocaleDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetUseUserLocaleDelegate));
			// Logging interval pair.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetLoggingInterval");
			Optimizer_GetLoggingIntervalField = (Optimizer_GetLoggingIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetLoggingIntervalDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetLoggingInterval");
			Optimizer_SetLoggingIntervalField = (Optimizer_SetLoggingIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetLoggingIntervalDelegate));
			// Maximum iterations pair, a 32-bit limit whose setter has no result.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetNrMaxIterations");
			Optimizer_GetNrMaxIterationsField = (Optimizer_GetNrMaxIterationsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetNrMaxIterationsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetNrMaxIterations");
			Optimizer_SetNrMaxIterationsField = (Optimizer_SetNrMaxIterationsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetNrMaxIterationsDelegate));
			// Termination value pair: a double getter and a setter without a result.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetTerminationValue");
			Optimizer_GetTerminationValueField = (Optimizer_GetTerminationValueDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetTerminationValueDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetTerminationValue");
			Optimizer_SetTerminationValueField = (Optimizer_SetTerminationValueDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetTerminationValueDelegate));
			// Pool growing factor is a double pair and pool growing rate an int pair.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetPoolGrowingFactor");
			Optimizer_GetPoolGrowingFactorField = (Optimizer_GetPoolGrowingFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetPoolGrowingFactorDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetPoolGrowingFactor");
			Optimizer_SetPoolGrowingFactorField = (Optimizer_SetPoolGrowingFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetPoolGrowingFactorDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetPoolGrowingRate");
			Optimizer_GetPoolGrowingRateField = (Optimizer_GetPoolGrowingRateDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetPoolGrowingRateDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetPoolGrowingRate");
			Optimizer_SetPoolGrowingRateField = (Optimizer_SetPoolGrowingRateDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetPoolGrowingRateDelegate));
			// Maximum score pair, a double in both directions.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetMaxScore");
			Optimizer_GetMaxScoreField = (Optimizer_GetMaxScoreDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetMaxScoreDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetMaxScore");
			Optimizer_SetMaxScoreField = (Optimizer_SetMaxScoreDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetMaxScoreDelegate));
			// Single-threaded determinism pair.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetUseSingleThreadedDeterminism");
			Optimizer_GetUseSingleThreadedDeterminismField = (Optimizer_GetUseSingleThreadedDeterminismDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetUseSingleThreadedDeterminismDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetUseSingleThreadedDeterminism");
			Optimizer_SetUseSingleThreadedDeterminismField = (Optimizer_SetUseSingleThreadedDeterminismDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetUseSingleThreadedDeterminismDelegate));
			// Minimum runtime and minimum iterations pairs, both 32-bit.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetMinRuntime");
			Optimizer_GetMinRuntimeField = (Optimizer_GetMinRuntimeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetMinRuntimeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetMinRuntime");
			Optimizer_SetMinRuntimeField = (Optimizer_SetMinRuntimeDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetMinRuntimeDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetMinNrIterations");
			Optimizer_GetMinNrIterationsField = (Optimizer_GetMinNrIterationsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetMinNrIterationsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetMinNrIterations");
			Optimizer_SetMinNrIterationsField = (Optimizer_SetMinNrIterationsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetMinNrIterationsDelegate));
			// Termination switches follow: relative time, relative time to last, value tailing-off
			// and value trend tailing-off, each a bool pair.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetRelativeTimeTermination");
			Optimizer_GetRelativeTimeTerminationField = (Optimizer_GetRelativeTimeTerminationDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetRelativeTimeTerminationDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetRelativeTimeTermination");
			Optimizer_SetRelativeTimeTerminationField = (Optimizer_SetRelativeTimeTerminationDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetRelativeTimeTerminationDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetRelativeTimeToLastTermination");
			Optimizer_GetRelativeTimeToLastTerminationField = (Optimizer_GetRelativeTimeToLastTerminationDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetRelativeTimeToLastTerminationDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetRelativeTimeToLastTermination");
			Optimizer_SetRelativeTimeToLastTerminationField = (Optimizer_SetRelativeTimeToLastTerminationDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetRelativeTimeToLastTerminationDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetValueTailingOffTermination");
			Optimizer_GetValueTailingOffTerminationField = (Optimizer_GetValueTailingOffTerminationDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetValueTailingOffTerminationDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetValueTailingOffTermination");
			Optimizer_SetValueTailingOffTerminationField = (Optimizer_SetValueTailingOffTerminationDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetValueTailingOffTerminationDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetValueTrendTailingOffTermination");
			Optimizer_GetValueTrendTailingOffTerminationField = (Optimizer_GetValueTrendTailingOffTerminationDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetValueTrendTailingOffTerminationDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetValueTrendTailingOffTermination");
			Optimizer_SetValueTrendTailingOffTerminationField = (Optimizer_SetValueTrendTailingOffTerminationDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetValueTrendTailingOffTerminationDelegate));
			// Factor and threshold pairs for those termination switches close out the bindings.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetRelativeTimeTerminationFactor");
			Optimizer_GetRelativeTimeTerminationFactorField = (Optimizer_GetRelativeTimeTerminationFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetRelativeTimeTerminationFactorDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetRelativeTimeTerminationFactor");
			Optimizer_SetRelativeTimeTerminationFactorField = (Optimizer_SetRelativeTimeTerminationFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetRelativeTimeTerminationFactorDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetTerminationMinNrBestSolutions");
			Optimizer_GetTerminationMinNrBestSolutionsField = (Optimizer_GetTerminationMinNrBestSolutionsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetTerminationMinNrBestSolutionsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetTerminationMinNrBestSolutions");
			Optimizer_SetTerminationMinNrBestSolutionsField = (Optimizer_SetTerminationMinNrBestSolutionsDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetTerminationMinNrBestSolutionsDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetRelativeTimeToLastTerminationFactor");
			Optimizer_GetRelativeTimeToLastTerminationFactorField = (Optimizer_GetRelativeTimeToLastTerminationFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetRelativeTimeToLastTerminationFactorDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetRelativeTimeToLastTerminationFactor");
			Optimizer_SetRelativeTimeToLastTerminationFactorField = (Optimizer_SetRelativeTimeToLastTerminationFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetRelativeTimeToLastTerminationFactorDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetRelativeTimeToLastTerminationInterval");
			Optimizer_GetRelativeTimeToLastTerminationIntervalField = (Optimizer_GetRelativeTimeToLastTerminationIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetRelativeTimeToLastTerminationIntervalDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetRelativeTimeToLastTerminationInterval");
			Optimizer_SetRelativeTimeToLastTerminationIntervalField = (Optimizer_SetRelativeTimeToLastTerminationIntervalDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetRelativeTimeToLastTerminationIntervalDelegate));
			// Last pair bound; once this line runs, every field declared above holds a delegate.
			val = loader.GetProcAddress(libraryHandle, "Optimizer_GetValueTailingOffTerminationFactor");
			Optimizer_GetValueTailingOffTerminationFactorField = (Optimizer_GetValueTailingOffTerminationFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_GetValueTailingOffTerminationFactorDelegate));
			val = loader.GetProcAddress(libraryHandle, "Optimizer_SetValueTailingOffTerminationFactor");
			Optimizer_SetValueTailingOffTerminationFactorField = (Optimizer_SetValueTailingOffTerminationFactorDelegate)Marshal.GetDelegateForFunctionPointer(val, typeof(Optimizer_SetValueTailingOffTerminationFactorDelegate));
		}

		/// <summary>
		/// Like every wrapper below, a one-line forward to the bound delegate: no argument checks,
		/// no caching, and no conversion beyond what the delegate's marshaling attributes declare.
		/// Any exception from the marshaling layer reaches the caller unchanged.
		/// </summary>
		public int Optimizer_GetValueTailingOffTerminationSteps(nint nativeObj)
		{
			return Optimizer_GetValueTailingOffTerminationStepsField(nativeObj);
		}

		/// <summary>
		/// Returns the native bool unchanged; what a false result means is decided by native code.
		/// </summary>
		public bool Optimizer_SetValueTailingOffTerminationSteps(nint nativeObj, int value)
		{
			return Optimizer_SetValueTailingOffTerminationStepsField(nativeObj, value);
		}

		/// <summary>
		/// Double in, double out, with no rounding on this side.
		/// </summary>
		public double Optimizer_GetValueTrendTailingOffTerminationFactor(nint nativeObj)
		{
			return Optimizer_GetValueTrendTailingOffTerminationFactorField(nativeObj);
		}

		public bool Optimizer_SetValueTrendTailingOffTerminationFactor(nint nativeObj, double value)
		{
			return Optimizer_SetValueTrendTailingOffTerminationFactorField(nativeObj, value);
		}

		/// <summary>
		/// The derivation count is a 32-bit int in both directions.
		/// </summary>
		public int Optimizer_GetValueTrendTailingOffTerminationNrDerivations(nint nativeObj)
		{
			return Optimizer_GetValueTrendTailingOffTerminationNrDerivationsField(nativeObj);
		}

		public bool Optimizer_SetValueTrendTailingOffTerminationNrDerivations(nint nativeObj, int value)
		{
			return Optimizer_SetValueTrendTailingOffTerminationNrDerivationsField(nativeObj, value);
		}

		/// <summary>
		/// The enum value is whatever integer native code returns, cast to TailingDivisionType.
		/// </summary>
		public TailingDivisionType Optimizer_GetValueTailingOffTerminationDivisionType(nint nativeObj)
		{
			return Optimizer_GetValueTailingOffTerminationDivisionTypeField(nativeObj);
		}

		/// <summary>
		/// The enum is sent as its underlying integer.
		/// </summary>
		public bool Optimizer_SetValueTailingOffTerminationDivisionType(nint nativeObj, TailingDivisionType value)
		{
			return Optimizer_SetValueTailingOffTerminationDivisionTypeField(nativeObj, value);
		}

		/// <summary>
		/// Enum result handed back as is; values outside the declared members are not filtered out.
		/// </summary>
		public TailingOffTerminationReference Optimizer_GetValueTailingOffTerminationReference(nint nativeObj)
		{
			return Optimizer_GetValueTailingOffTerminationReferenceField(nativeObj);
		}

		/// <summary>
		/// Enum argument forwarded as its underlying integer.
		/// </summary>
		public bool Optimizer_SetValueTailingOffTerminationReference(nint nativeObj, TailingOffTerminationReference value)
		{
			return Optimizer_SetValueTailingOffTerminationReferenceField(nativeObj, value);
		}

		/// <summary>
		/// No mapping or validation of the reason value happens here.
		/// </summary>
		public TerminationReason Optimizer_GetTerminationReason(nint nativeObj)
		{
			return Optimizer_GetTerminationReasonField(nativeObj);
		}

		/// <summary>
		/// Exchange mode read as an enum; the numbering must match the native side.
		/// </summary>
		public SolutionExchangeMode Optimizer_GetSolutionExchangeMode(nint nativeObj)
		{
			return Optimizer_GetSolutionExchangeModeField(nativeObj);
		}

		/// <summary>
		/// The enum is sent as its underlying integer, and the bool result is returned unchanged.
		/// </summary>
		public bool Optimizer_SetSolutionExchangeMode(nint nativeObj, SolutionExchangeMode value)
		{
			return Optimizer_SetSolutionExchangeModeField(nativeObj, value);
		}

		public int Optimizer_GetSolutionExchangeInterval(nint nativeObj)
		{
			return Optimizer_GetSolutionExchangeIntervalField(nativeObj);
		}

		/// <summary>
		/// Interval setter with a bool result.
		/// </summary>
		public bool Optimizer_SetSolutionExchangeInterval(nint nativeObj, int value)
		{
			return Optimizer_SetSolutionExchangeIntervalField(nativeObj, value);
		}

		/// <summary>
		/// One-byte bool read of the runtime-for-scores setting.
		/// </summary>
		public bool Optimizer_UsesRuntimeForScores(nint nativeObj)
		{
			return Optimizer_UsesRuntimeForScoresField(nativeObj);
		}

		/// <summary>
		/// No result comes back from this setter.
		/// </summary>
		public void Optimizer_SetUseRuntimeForScores(nint nativeObj, bool value)
		{
			Optimizer_SetUseRuntimeForScoresField(nativeObj, value);
		}

		/// <summary>
		/// Has no value argument; query the state afterwards with Optimizer_IsDeterministicMode.
		/// </summary>
		public void Optimizer_SetDeterministicMode(nint nativeObj)
		{
			Optimizer_SetDeterministicModeField(nativeObj);
		}

		/// <summary>
		/// Per-object seed; Optimizer_StaticSetInitialSeed is the variant without nativeObj.
		/// </summary>
		public void Optimizer_SetInitialSeed(nint nativeObj, int v)
		{
			Optimizer_SetInitialSeedField(nativeObj, v);
		}

		/// <summary>
		/// One-byte bool read of deterministic mode.
		/// </summary>
		public bool Optimizer_IsDeterministicMode(nint nativeObj)
		{
			return Optimizer_IsDeterministicModeField(nativeObj);
		}

		/// <summary>
		/// Reads the plain port; the secure port has its own getter further down.
		/// </summary>
		public int Optimizer_GetOptimizerConnectionPort(nint nativeObj)
		{
			return Optimizer_GetOptimizerConnectionPortField(nativeObj);
		}

		/// <summary>
		/// Sets the secure port; the plain port has a separate setter.
		/// </summary>
		public bool Optimizer_SetSecureOptimizerConnectionPort(nint nativeObj, int port)
		{
			return Optimizer_SetSecureOptimizerConnectionPortField(nativeObj, port);
		}

		public bool Optimizer_SetOptimizerConnectionPort(nint nativeObj, int port)
		{
			return Optimizer_SetOptimizerConnectionPortField(nativeObj, port);
		}

		/// <summary>
		/// Reads the secure port as a 32-bit int.
		/// </summary>
		public int Optimizer_GetSecureOptimizerConnectionPort(nint nativeObj)
		{
			return Optimizer_GetSecureOptimizerConnectionPortField(nativeObj);
		}

		/// <summary>
		/// host goes out as UTF-16 and secure as a plain bool argument; only the one-byte bool
		/// result comes back, with no detail on failure.
		/// </summary>
		public bool Optimizer_ConnectToOptimizer(nint nativeObj, string host, int port, bool secure)
		{
			return Optimizer_ConnectToOptimizerField(nativeObj, host, port, secure);
		}

		/// <summary>
		/// The string is produced by the custom marshaler named on the delegate, so its null and
		/// empty handling follows that class.
		/// </summary>
		public string Optimizer_GetOptimizerConnectionId(nint nativeObj)
		{
			return Optimizer_GetOptimizerConnectionIdField(nativeObj);
		}

		/// <summary>
		/// Sends the id as UTF-16 and returns the native bool.
		/// </summary>
		public bool Optimizer_SetOptimizerConnectionId(nint nativeObj, string value)
		{
			return Optimizer_SetOptimizerConnectionIdField(nativeObj, value);
		}

		/// <summary>
		/// Enables input-data fetching; Optimizer_IsInputDataFetchingEnabled reports the state.
		/// </summary>
		public void Optimizer_EnableInputDataFetching(nint nativeObj)
		{
			Optimizer_EnableInputDataFetchingField(nativeObj);
		}

		public bool Optimizer_IsInputDataFetchingEnabled(nint nativeObj)
		{
			return Optimizer_IsInputDataFetchingEnabledField(nativeObj);
		}

		/// <summary>
		/// Enables initial-solution fetching; Optimizer_IsInitialSolutionFetchingEnabled reports
		/// the state.
		/// </summary>
		public void Optimizer_EnableInitialSolutionFetching(nint nativeObj)
		{
			Optimizer_EnableInitialSolutionFetchingField(nativeObj);
		}

		public bool Optimizer_IsInitialSolutionFetchingEnabled(nint nativeObj)
		{
			return Optimizer_IsInitialSolutionFetchingEnabledField(nativeObj);
		}

		public int Optimizer_GetSolutionDistributionInterval(nint nativeObj)
		{
			return Optimizer_GetSolutionDistributionIntervalField(nativeObj);
		}

		/// <summary>
		/// Distribution interval setter with a bool result.
		/// </summary>
		public bool Optimizer_SetSolutionDistributionInterval(nint nativeObj, int value)
		{
			return Optimizer_SetSolutionDistributionIntervalField(nativeObj, value);
		}

		public int Optimizer_GetFirstSolutionDistributionInterval(nint nativeObj)
		{
			return Optimizer_GetFirstSolutionDistributionIntervalField(nativeObj);
		}

		/// <summary>
		/// First-distribution interval setter, separate from the regular interval setter.
		/// </summary>
		public bool Optimizer_SetFirstSolutionDistributionInterval(nint nativeObj, int value)
		{
			return Optimizer_SetFirstSolutionDistributionIntervalField(nativeObj, value);
		}

		public int Optimizer_GetDataCompressionThreshold(nint nativeObj)
		{
			return Optimizer_GetDataCompressionThresholdField(nativeObj);
		}

		/// <summary>
		/// Compression threshold setter with a bool result.
		/// </summary>
		public bool Optimizer_SetDataCompressionThreshold(nint nativeObj, int value)
		{
			return Optimizer_SetDataCompressionThresholdField(nativeObj, value);
		}

		/// <summary>
		/// Each status query is its own native call, and the wrapper adds no locking around it.
		/// </summary>
		public bool Optimizer_IsRunning(nint nativeObj)
		{
			return Optimizer_IsRunningField(nativeObj);
		}

		/// <summary>
		/// Acts without a nativeObj, so it needs no object created through Optimizer_Create.
		/// </summary>
		public void Optimizer_StaticSetInitialSeed(int seed)
		{
			Optimizer_StaticSetInitialSeedField(seed);
		}

		/// <summary>
		/// One-byte bool finished status.
		/// </summary>
		public bool Optimizer_IsFinished(nint nativeObj)
		{
			return Optimizer_IsFinishedField(nativeObj);
		}

		/// <summary>
		/// Has no result to check; status has to be read through the query exports.
		/// </summary>
		public void Optimizer_Stop(nint nativeObj)
		{
			Optimizer_StopField(nativeObj);
		}

		/// <summary>
		/// releaseLicensedThreads is forwarded as given, and the bool result comes back unchanged.
		/// </summary>
		public bool Optimizer_Pause(nint nativeObj, bool releaseLicensedThreads)
		{
			return Optimizer_PauseField(nativeObj, releaseLicensedThreads);
		}

		/// <summary>
		/// Counterpart to Optimizer_Pause, with a bool result.
		/// </summary>
		public bool Optimizer_Resume(nint nativeObj)
		{
			return Optimizer_ResumeField(nativeObj);
		}

		/// <summary>
		/// nativeSolObj must already be a native pointer; source is sent as UTF-16.
		/// </summary>
		public void Optimizer_Inject(nint nativeObj, nint nativeSolObj, string source)
		{
			Optimizer_InjectField(nativeObj, nativeSolObj, source);
		}

		/// <summary>
		/// Both pointers pass straight through; neither is checked for zero.
		/// </summary>
		public void Optimizer_HandleChange(nint nativeObj, nint nativeCOObj)
		{
			Optimizer_HandleChangeField(nativeObj, nativeCOObj);
		}

		public double Optimizer_GetDuration(nint nativeObj)
		{
			return Optimizer_GetDurationField(nativeObj);
		}

		/// <summary>
		/// 64-bit iteration count, so values above the int range are preserved.
		/// </summary>
		public long Optimizer_GetNrIterations(nint nativeObj)
		{
			return Optimizer_GetNrIterationsField(nativeObj);
		}

		/// <summary>
		/// 64-bit count of solving-unit calls.
		/// </summary>
		public long Optimizer_GetNrSolvingUnitCalls(nint nativeObj)
		{
			return Optimizer_GetNrSolvingUnitCallsField(nativeObj);
		}

		public double Optimizer_GetCPUTime(nint nativeObj)
		{
			return Optimizer_GetCPUTimeField(nativeObj);
		}

		public double Optimizer_GetAverageChainLength(nint nativeObj)
		{
			return Optimizer_GetAverageChainLengthField(nativeObj);
		}

		public double Optimizer_GetSolutionCollisionFactor(nint nativeObj)
		{
			return Optimizer_GetSolutionCollisionFactorField(nativeObj);
		}

		public double Optimizer_GetCleaningTime(nint nativeObj)
		{
			return Optimizer_GetCleaningTimeField(nativeObj);
		}

		/// <summary>
		/// The out values come straight from native code, so ptrUnits and sizeArr have to be read
		/// as a pair.
		/// </summary>
		public void Optimizer_GetSolvingUnits(nint nativeObj, out nint ptrUnits, out int sizeArr)
		{
			Optimizer_GetSolvingUnitsField(nativeObj, out ptrUnits, out sizeArr);
		}

		public double Optimizer_GetTime(nint nativeObj)
		{
			return Optimizer_GetTimeField(nativeObj);
		}

		/// <summary>
		/// 64-bit read of the maximum solving-unit call limit.
		/// </summary>
		public long Optimizer_GetNrMaxSolvingUnitCalls(nint nativeObj)
		{
			return Optimizer_GetNrMaxSolvingUnitCallsField(nativeObj);
		}

		/// <summary>
		/// 64-bit setter with no result.
		/// </summary>
		public void Optimizer_SetNrMaxSolvingUnitCalls(nint nativeObj, long value)
		{
			Optimizer_SetNrMaxSolvingUnitCallsField(nativeObj, value);
		}

		public long Optimizer_GetMinNrSolvingUnitCalls(nint nativeObj)
		{
			return Optimizer_GetMinNrSolvingUnitCallsField(nativeObj);
		}

		/// <summary>
		/// 64-bit setter whose bool result is returned unchanged.
		/// </summary>
		public bool Optimizer_SetMinNrSolvingUnitCalls(nint nativeObj, long value)
		{
			return Optimizer_SetMinNrSolvingUnitCallsField(nativeObj, value);
		}

		public int Optimizer_GetIntermediateSolutionInterval(nint nativeObj)
		{
			return Optimizer_GetIntermediateSolutionIntervalField(nativeObj);
		}

		/// <summary>
		/// Interval setter without a result.
		/// </summary>
		public void Optimizer_SetIntermediateSolutionInterval(nint nativeObj, int value)
		{
			Optimizer_SetIntermediateSolutionIntervalField(nativeObj, value);
		}

		/// <summary>
		/// Hands the GCHandle value to native code; the caller keeps ownership of the handle and
		/// must not free it while native code may use it.
		/// </summary>
		public nint Optimizer_Create(GCHandle managedHandle)
		{
			return Optimizer_CreateField(managedHandle);
		}

		/// <summary>
		/// No managed state is cleared here, because this class keeps no per-object state.
		/// </summary>
		public void Optimizer_Destroy(nint nativeObj)
		{
			Optimizer_DestroyField(nativeObj);
		}

		/// <summary>
		/// cb must stay referenced by the caller; this class stores only the setter delegate, not
		/// the callback passed in.
		/// </summary>
		public void Optimizer_SetDestroyCallback(nint nativeObj, CallbackDelegates.DGVoid cb)
		{
			Optimizer_SetDestroyCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// Same keep-alive rule for the solving-units callback.
		/// </summary>
		public void Optimizer_SetCreateSolvingUnitsCallback(nint nativeObj, CallbackDelegates.DGCreateSolvingUnits cb)
		{
			Optimizer_SetCreateSolvingUnitsCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// Registers the input-data callback; the caller keeps it alive.
		/// </summary>
		public void Optimizer_SetCreateInputDataInternalCallback(nint nativeObj, CallbackDelegates.DGRetPointer cb)
		{
			Optimizer_SetCreateInputDataInternalCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// Registers the initial-solution callback; the caller keeps it alive.
		/// </summary>
		public void Optimizer_SetCreateInitialSolutionInternalCallback(nint nativeObj, CallbackDelegates.DGRetPointer cb)
		{
			Optimizer_SetCreateInitialSolutionInternalCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// DGRetBool callback registration under the same lifetime rule.
		/// </summary>
		public void Optimizer_SetHasInvalidSolutionsCallback(nint nativeObj, CallbackDelegates.DGRetBool cb)
		{
			Optimizer_SetHasInvalidSolutionsCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// Best-solution callback registration; the delegate passed has to outlive every native
		/// call into it.
		/// </summary>
		public void Optimizer_SetOnBestSolutionFoundCallback(nint nativeObj, CallbackDelegates.DGOnBestSolutionFound cb)
		{
			Optimizer_SetOnBestSolutionFoundCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// Multi-objective callback registration under the same rule.
		/// </summary>
		public void Optimizer_SetOnMultiObjectiveBestSolutionFoundCallback(nint nativeObj, CallbackDelegates.DGOnMultiObjectiveBestSolutionFound cb)
		{
			Optimizer_SetOnMultiObjectiveBestSolutionFoundCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// Per-second callback registration; the managed target stays in use while native code can
		/// call it.
		/// </summary>
		public void Optimizer_SetOnSecondPassedCallback(nint nativeObj, CallbackDelegates.DGOnSecondPassed cb)
		{
			Optimizer_SetOnSecondPassedCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// Solution-write callback registration.
		/// </summary>
		public void Optimizer_SetOnSolutionWriteCallback(nint nativeObj, CallbackDelegates.DGOnSolutionWrite cb)
		{
			Optimizer_SetOnSolutionWriteCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// Input-data deserialize callback registration.
		/// </summary>
		public void Optimizer_SetDeserializeInputDataCallback(nint nativeObj, CallbackDelegates.DGDeserializeData cb)
		{
			Optimizer_SetDeserializeInputDataCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// Solution deserialize callback registration, using the same delegate type as the
		/// input-data one.
		/// </summary>
		public void Optimizer_SetDeserializeSolutionCallback(nint nativeObj, CallbackDelegates.DGDeserializeData cb)
		{
			Optimizer_SetDeserializeSolutionCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// Can-terminate callback registration, using the same delegate type as the
		/// invalid-solutions one.
		/// </summary>
		public void Optimizer_SetCanTerminateCallback(nint nativeObj, CallbackDelegates.DGRetBool cb)
		{
			Optimizer_SetCanTerminateCallbackField(nativeObj, cb);
		}

		/// <summary>
		/// One-byte bool read of the ignore flag.
		/// </summary>
		public bool Optimizer_GetIgnoreSolvingUnitExceptions(nint nativeObj)
		{
			return Optimizer_GetIgnoreSolvingUnitExceptionsField(nativeObj);
		}

		/// <summary>
		/// flag is forwarded as a plain bool and nothing comes back.
		/// </summary>
		public void Optimizer_SetIgnoreSolvingUnitExceptions(nint nativeObj, bool flag)
		{
			Optimizer_SetIgnoreSolvingUnitExceptionsField(nativeObj, flag);
		}

		/// <summary>
		/// Objective count as a 32-bit int.
		/// </summary>
		public int Optimizer_GetNrObjectives(nint nativeObj)
		{
			return Optimizer_GetNrObjectivesField(nativeObj);
		}

		/// <summary>
		/// The native one-byte bool result is returned unchanged.
		/// </summary>
		public bool Optimizer_SetNrObjectives(nint nativeObj, int val)
		{
			return Optimizer_SetNrObjectivesField(nativeObj, val);
		}

		/// <summary>
		/// Forwards both results: the bool and the pointer-sized exception value written by native
		/// code. Neither is inspected here, so checking exception for zero and acting on it is the
		/// caller's job.
		/// </summary>
		public bool Optimizer_Run(nint nativeObj, out nint exception)
		{
			return Optimizer_RunField(nativeObj, out exception);
		}

		/// <summary>
		/// One-byte bool read of initialization status.
		/// </summary>
		public bool Optimizer_IsInitialized(nint nativeObj)
		{
			return Optimizer_IsInitializedField(nativeObj);
		}

		/// <summary>
		/// The string is marshaled as ANSI per its delegate declaration.
		/// </summary>
		public void Optimizer_SetInputSource(nint nativeObj, string mInputSource)
		{
			Optimizer_SetInputSourceField(nativeObj, mInputSource);
		}

		/// <summary>
		/// Returns the raw pointer; a zero value is not turned into null or an exception.
		/// </summary>
		public nint Optimizer_GetBestSolution(nint nativeObj)
		{
			return Optimizer_GetBestSolutionField(nativeObj);
		}

		/// <summary>
		/// objectiveIdx is forwarded without a range check against Optimizer_GetNrObjectives.
		/// </summary>
		public nint Optimizer_GetBestSolutionObjective(nint nativeObj, int objectiveIdx)
		{
			return Optimizer_GetBestSolutionObjectiveField(nativeObj, objectiveIdx);
		}

		/// <summary>
		/// Raw pointer result, unwrapped.
		/// </summary>
		public nint Optimizer_GetMinInvalidSolution(nint nativeObj)
		{
			return Optimizer_GetMinInvalidSolutionField(nativeObj);
		}

		/// <summary>
		/// Raw pointer result, unwrapped.
		/// </summary>
		public nint Optimizer_GetBestValidOrInvalidSolution(nint nativeObj)
		{
			return Optimizer_GetBestValidOrInvalidSolutionField(nativeObj);
		}

		/// <summary>
		/// ptrSols and sizeArr come back exactly as native code wrote them; nothing here copies or
		/// frees the array.
		/// </summary>
		public void Optimizer_GetAllFinalSolutions(nint nativeObj, out nint ptrSols, out int sizeArr)
		{
			Optimizer_GetAllFinalSolutionsField(nativeObj, out ptrSols, out sizeArr);
		}

		/// <summary>
		/// Same pass-through of array address and count as Optimizer_GetAllFinalSolutions.
		/// </summary>
		public void Optimizer_GetAllValidFinalSolutions(nint nativeObj, out nint ptrSols, out int sizeArr)
		{
			Optimizer_GetAllValidFinalSolutionsField(nativeObj, out ptrSols, out sizeArr);
		}

		/// <summary>
		/// Runtime read as a 32-bit int.
		/// </summary>
		public int Optimizer_GetRuntime(nint nativeObj)
		{
			return Optimizer_GetRuntimeField(nativeObj);
		}

		/// <summary>
		/// Runtime setter without a result.
		/// </summary>
		public void Optimizer_SetRuntime(nint nativeObj, int value)
		{
			Optimizer_SetRuntimeField(nativeObj, value);
		}

		public int Optimizer_GetPoolSize(nint nativeObj)
		{
			return Optimizer_GetPoolSizeField(nativeObj);
		}

		/// <summary>
		/// Pool size setter with a bool result.
		/// </summary>
		public bool Optimizer_SetPoolSize(nint nativeObj, int value)
		{
			return Optimizer_SetPoolSizeField(nativeObj, value);
		}

		public int Optimizer_GetMaxPoolSize(nint nativeObj)
		{
			return Optimizer_GetMaxPoolSizeField(nativeObj);
		}

		/// <summary>
		/// Maximum pool size setter with a bool result.
		/// </summary>
		public bool Optimizer_SetMaxPoolSize(nint nativeObj, int value)
		{
			return Optimizer_SetMaxPoolSizeField(nativeObj, value);
		}

		public int Optimizer_GetNrParallelOptimizers(nint nativeObj)
		{
			return Optimizer_GetNrParallelOptimizersField(nativeObj);
		}

		/// <summary>
		/// Parallel optimizer count setter with a bool result.
		/// </summary>
		public bool Optimizer_SetNrParallelOptimizers(nint nativeObj, int value)
		{
			return Optimizer_SetNrParallelOptimizersField(nativeObj, value);
		}

		public int Optimizer_GetNrParallelSolvingUnits(nint nativeObj)
		{
			return Optimizer_GetNrParallelSolvingUnitsField(nativeObj);
		}

		/// <summary>
		/// Parallel solving-unit count setter with a bool result.
		/// </summary>
		public bool Optimizer_SetNrParallelSolvingUnits(nint nativeObj, int value)
		{
			return Optimizer_SetNrParallelSolvingUnitsField(nativeObj, value);
		}

		/// <summary>
		/// The result is converted by the custom marshaler named on the delegate, so its null and
		/// empty handling comes from that class.
		/// </summary>
		public string Optimizer_GetLogfileScoreEvolution(nint nativeObj)
		{
			return Optimizer_GetLogfileScoreEvolutionField(nativeObj);
		}

		/// <summary>
		/// value goes out as UTF-16, and a null value goes out as a null pointer.
		/// </summary>
		public bool Optimizer_SetLogfileScoreEvolution(nint nativeObj, string value)
		{
			return Optimizer_SetLogfileScoreEvolutionField(nativeObj, value);
		}

		/// <summary>
		/// Log-file getter using the same custom string marshaling.
		/// </summary>
		public string Optimizer_GetLogfileSolutionEvolution(nint nativeObj)
		{
			return Optimizer_GetLogfileSolutionEvolutionField(nativeObj);
		}

		/// <summary>
		/// UTF-16 log-file setter with a bool result.
		/// </summary>
		public bool Optimizer_SetLogfileSolutionEvolution(nint nativeObj, string value)
		{
			return Optimizer_SetLogfileSolutionEvolutionField(nativeObj, value);
		}

		/// <summary>
		/// Log-file getter using the same custom string marshaling.
		/// </summary>
		public string Optimizer_GetLogfileSolutionAges(nint nativeObj)
		{
			return Optimizer_GetLogfileSolutionAgesField(nativeObj);
		}

		/// <summary>
		/// UTF-16 log-file setter with a bool result.
		/// </summary>
		public bool Optimizer_SetLogfileSolutionAges(nint nativeObj, string value)
		{
			return Optimizer_SetLogfileSolutionAgesField(nativeObj, value);
		}

		/// <summary>
		/// Log-file getter using the same custom string marshaling.
		/// </summary>
		public string Optimizer_GetLogfileSolvingUnitStatistics(nint nativeObj)
		{
			return Optimizer_GetLogfileSolvingUnitStatisticsField(nativeObj);
		}

		/// <summary>
		/// UTF-16 log-file setter with a bool result.
		/// </summary>
		public bool Optimizer_SetLogfileSolvingUnitStatistics(nint nativeObj, string value)
		{
			return Optimizer_SetLogfileSolvingUnitStatisticsField(nativeObj, value);
		}

		/// <summary>
		/// Log-file getter using the same custom string marshaling.
		/// </summary>
		public string Optimizer_GetLogfileCleaningInfo(nint nativeObj)
		{
			return Optimizer_GetLogfileCleaningInfoField(nativeObj);
		}

		/// <summary>
		/// UTF-16 log-file setter with a bool result.
		/// </summary>
		public bool Optimizer_SetLogfileCleaningInfo(nint nativeObj, string value)
		{
			return Optimizer_SetLogfileCleaningInfoField(nativeObj, value);
		}

		/// <summary>
		/// One-byte bool read of the user-locale setting.
		/// </summary>
		public bool Optimizer_GetUseUserLocale(nint nativeObj)
		{
			return Optimizer_GetUseUserLocaleField(nativeObj);
		}

		/// <summary>
		/// Setter with a bool result.
		/// </summary>
		public bool Optimizer_SetUseUserLocale(nint nativeObj, bool value)
		{
			return Optimizer_SetUseUserLocaleField(nativeObj, value);
		}

		public int Optimizer_GetLoggingInterval(nint nativeObj)
		{
			return Optimizer_GetLoggingIntervalField(nativeObj);
		}

		/// <summary>
		/// The interval crosses as a 32-bit int.
		/// </summary>
		public bool Optimizer_SetLoggingInterval(nint nativeObj, int interval)
		{
			return Optimizer_SetLoggingIntervalField(nativeObj, interval);
		}

		public int Optimizer_GetNrMaxIterations(nint nativeObj)
		{
			return Optimizer_GetNrMaxIterationsField(nativeObj);
		}

		/// <summary>
		/// No result, and the limit is 32-bit, narrower than the 64-bit iteration count.
		/// </summary>
		public void Optimizer_SetNrMaxIterations(nint nativeObj, int value)
		{
			Optimizer_SetNrMaxIterationsField(nativeObj, value);
		}

		public double Optimizer_GetTerminationValue(nint nativeObj)
		{
			return Optimizer_GetTerminationValueField(nativeObj);
		}

		/// <summary>
		/// Double setter without a result.
		/// </summary>
		public void Optimizer_SetTerminationValue(nint nativeObj, double value)
		{
			Optimizer_SetTerminationValueField(nativeObj, value);
		}

		public double Optimizer_GetPoolGrowingFactor(nint nativeObj)
		{
			return Optimizer_GetPoolGrowingFactorField(nativeObj);
		}

		/// <summary>
		/// Double factor setter with a bool result.
		/// </summary>
		public bool Optimizer_SetPoolGrowingFactor(nint nativeObj, double value)
		{
			return Optimizer_SetPoolGrowingFactorField(nativeObj, value);
		}

		public int Optimizer_GetPoolGrowingRate(nint nativeObj)
		{
			return Optimizer_GetPoolGrowingRateField(nativeObj);
		}

		/// <summary>
		/// Int rate setter with a bool result.
		/// </summary>
		public bool Optimizer_SetPoolGrowingRate(nint nativeObj, int value)
		{
			return Optimizer_SetPoolGrowingRateField(nativeObj, value);
		}

		public double Optimizer_GetMaxScore(nint nativeObj)
		{
			return Optimizer_GetMaxScoreField(nativeObj);
		}

		/// <summary>
		/// Double setter with a bool result.
		/// </summary>
		public bool Optimizer_SetMaxScore(nint nativeObj, double value)
		{
			return Optimizer_SetMaxScoreField(nativeObj, value);
		}

		/// <summary>
		/// One-byte bool read.
		/// </summary>
		public bool Optimizer_GetUseSingleThreadedDeterminism(nint nativeObj)
		{
			return Optimizer_GetUseSingleThreadedDeterminismField(nativeObj);
		}

		/// <summary>
		/// Bool setter without a result.
		/// </summary>
		public void Optimizer_SetUseSingleThreadedDeterminism(nint nativeObj, bool value)
		{
			Optimizer_SetUseSingleThreadedDeterminismField(nativeObj, value);
		}

		public int Optimizer_GetMinRuntime(nint nativeObj)
		{
			return Optimizer_GetMinRuntimeField(nativeObj);
		}

		/// <summary>
		/// Minimum runtime setter with a bool result.
		/// </summary>
		public bool Optimizer_SetMinRuntime(nint nativeObj, int value)
		{
			return Optimizer_SetMinRuntimeField(nativeObj, value);
		}

		public int Optimizer_GetMinNrIterations(nint nativeObj)
		{
			return Optimizer_GetMinNrIterationsField(nativeObj);
		}

		/// <summary>
		/// Minimum iterations setter with a bool result.
		/// </summary>
		public bool Optimizer_SetMinNrIterations(nint nativeObj, int value)
		{
			return Optimizer_SetMinNrIterationsField(nativeObj, value);
		}

		/// <summary>
		/// Each termination switch below is a separate bool getter and setter pair.
		/// </summary>
		public bool Optimizer_GetRelativeTimeTermination(nint nativeObj)
		{
			return Optimizer_GetRelativeTimeTerminationField(nativeObj);
		}

		/// <summary>
		/// Bool switch setter; the result is returned unchanged.
		/// </summary>
		public bool Optimizer_SetRelativeTimeTermination(nint nativeObj, bool value)
		{
			return Optimizer_SetRelativeTimeTerminationField(nativeObj, value);
		}

		public bool Optimizer_GetRelativeTimeToLastTermination(nint nativeObj)
		{
			return Optimizer_GetRelativeTimeToLastTerminationField(nativeObj);
		}

		/// <summary>
		/// Bool switch setter for relative time to last.
		/// </summary>
		public bool Optimizer_SetRelativeTimeToLastTermination(nint nativeObj, bool value)
		{
			return Optimizer_SetRelativeTimeToLastTerminationField(nativeObj, value);
		}

		public bool Optimizer_GetValueTailingOffTermination(nint nativeObj)
		{
			return Optimizer_GetValueTailingOffTerminationField(nativeObj);
		}

		/// <summary>
		/// Bool switch setter for value tailing-off.
		/// </summary>
		public bool Optimizer_SetValueTailingOffTermination(nint nativeObj, bool value)
		{
			return Optimizer_SetValueTailingOffTerminationField(nativeObj, value);
		}

		public bool Optimizer_GetValueTrendTailingOffTermination(nint nativeObj)
		{
			return Optimizer_GetValueTrendTailingOffTerminationField(nativeObj);
		}

		/// <summary>
		/// Bool switch setter for value trend tailing-off.
		/// </summary>
		public bool Optimizer_SetValueTrendTailingOffTermination(nint nativeObj, bool value)
		{
			return Optimizer_SetValueTrendTailingOffTerminationField(nativeObj, value);
		}

		/// <summary>
		/// Double factor read.
		/// </summary>
		public double Optimizer_GetRelativeTimeTerminationFactor(nint nativeObj)
		{
			return Optimizer_GetRelativeTimeTerminationFactorField(nativeObj);
		}

		/// <summary>
		/// Double factor setter with a bool result.
		/// </summary>
		public bool Optimizer_SetRelativeTimeTerminationFactor(nint nativeObj, double value)
		{
			return Optimizer_SetRelativeTimeTerminationFactorField(nativeObj, value);
		}

		public int Optimizer_GetTerminationMinNrBestSolutions(nint nativeObj)
		{
			return Optimizer_GetTerminationMinNrBestSolutionsField(nativeObj);
		}

		/// <summary>
		/// 32-bit setter with a bool result.
		/// </summary>
		public bool Optimizer_SetTerminationMinNrBestSolutions(nint nativeObj, int value)
		{
			return Optimizer_SetTerminationMinNrBestSolutionsField(nativeObj, value);
		}

		public double Optimizer_GetRelativeTimeToLastTerminationFactor(nint nativeObj)
		{
			return Optimizer_GetRelativeTimeToLastTerminationFactorField(nativeObj);
		}

		/// <summary>
		/// Double factor setter with a bool result.
		/// </summary>
		public bool Optimizer_SetRelativeTimeToLastTerminationFactor(nint nativeObj, double value)
		{
			return Optimizer_SetRelativeTimeToLastTerminationFactorField(nativeObj, value);
		}

		public double Optimizer_GetRelativeTimeToLastTerminationInterval(nint nativeObj)
		{
			return Optimizer_GetRelativeTimeToLastTerminationIntervalField(nativeObj);
		}

		/// <summary>
		/// Double interval setter with a bool result.
		/// </summary>
		public bool Optimizer_SetRelativeTimeToLastTerminationInterval(nint nativeObj, double value)
		{
			return Optimizer_SetRelativeTimeToLastTerminationIntervalField(nativeObj, value);
		}

		public double Optimizer_GetValueTailingOffTerminationFactor(nint nativeObj)
		{
			return Optimizer_GetValueTailingOffTerminationFactorField(nativeObj);
		}

		/// <summary>
		/// Last wrapper; like the others, it forwards a double and returns the native bool
		/// unchanged.
		/// </summary>
		public bool Optimizer_SetValueTailingOffTerminationFactor(nint nativeObj, double value)
		{
			return Optimizer_SetValueTailingOffTerminationFactorField(nativeObj, value);
		}
	}

}
