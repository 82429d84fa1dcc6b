/*
 * Binds the native solving-unit functions of the OptimizationCore.Interop library to managed
 * delegates and exposes them through ISolvingUnitMethods. The constructor loads the library once,
 * looks up each export by name and turns each address into a typed delegate kept in a private
 * field. Each public method then passes its arguments unchanged to the matching field and returns
 * the native result as is. SolvingUnit_Create returns the native object pointer, and every other
 * method takes that pointer as nativeObj. The setters hand managed callback delegates to native
 * code, and the getters read counts, sums, runtimes, the score and the parallelization type.
 */
using System;
using System.Runtime.InteropServices;
using InteropDotNet;

namespace Synoro.Core.Internal
{
    /// <summary>
    /// Its only state is one delegate field per native export. No member checks nativeObj, so
    /// callers must pass a pointer obtained from SolvingUnit_Create; a zero or unrelated value goes
    /// straight to native code.
    /// </summary>
    internal class SolvingUnitMethodsImplementation : ISolvingUnitMethods
    {
        #region SolvingUnit_Create

        /// <summary>
        /// Cdecl must match the calling convention of the native export; a mismatch corrupts the
        /// stack on 32-bit x86. CharSet.Unicode marshals name as a UTF-16 string, so BestFitMapping
        /// and ThrowOnUnmappableChar, which govern only ANSI conversion, have no effect here. This
        /// is the only delegate in the class with a string parameter. SetLastError false means
        /// Marshal.GetLastWin32Error reports nothing about this call. The GCHandle is passed by
        /// value, and this class neither allocates nor frees it, so its lifetime is up to the
        /// caller.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = CharSet.Unicode,
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate IntPtr SolvingUnit_CreateDelegate(GCHandle managedHandle, string name, ParallelizationType parType);

        /// <summary>
        /// Assigned once in the constructor and never reassigned in this class. The same holds for
        /// every delegate field below.
        /// </summary>
        private SolvingUnit_CreateDelegate SolvingUnit_CreateField;

        #endregion

        #region SolvingUnit_SetDestroyCallback

        /// <summary>
        /// CharSet is left at its default because the signature carries no string. The marshaler
        /// turns cb into a native function pointer. The wrapper does not store cb, so the caller
        /// must keep that delegate reachable for as long as native code may call it; otherwise the
        /// garbage collector can reclaim it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate void SolvingUnit_SetDestroyCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        /// <summary>
        /// Bound to the SolvingUnit_SetDestroyCallback export, and read only by the forwarding
        /// method of the same name.
        /// </summary>
        private SolvingUnit_SetDestroyCallbackDelegate SolvingUnit_SetDestroyCallbackField;

        #endregion

        #region SolvingUnit_SetIsDeterministicCallback

        /// <summary>
        /// The callback returns a value to native code, so how DGRetBool marshals its bool result
        /// must agree with what the native side expects. The same keep-alive rule for cb applies as
        /// for the destroy callback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate void SolvingUnit_SetIsDeterministicCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGRetBool cb);

        /// <summary>
        /// Bound to the SolvingUnit_SetIsDeterministicCallback export.
        /// </summary>
        private SolvingUnit_SetIsDeterministicCallbackDelegate SolvingUnit_SetIsDeterministicCallbackField;

        #endregion

        #region SolvingUnit_SetIsDeterministicallyRejectingCallback

        /// <summary>
        /// Uses the same DGRetBool callback type as SolvingUnit_SetIsDeterministicCallbackDelegate,
        /// so a delegate of that type fits either setter. Only the export name looked up in the
        /// constructor tells the two apart.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate void SolvingUnit_SetIsDeterministicallyRejectingCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGRetBool cb);

        /// <summary>
        /// Bound to the SolvingUnit_SetIsDeterministicallyRejectingCallback export.
        /// </summary>
        private SolvingUnit_SetIsDeterministicallyRejectingCallbackDelegate SolvingUnit_SetIsDeterministicallyRejectingCallbackField;

        #endregion

        #region SolvingUnit_SetStopCallback

        /// <summary>
        /// Has the same signature as the destroy-callback setter and also takes a DGVoid. Passing
        /// the wrong DGVoid to the wrong setter compiles without complaint, so the callback's
        /// purpose rests on the caller choosing the right method.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate void SolvingUnit_SetStopCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        /// <summary>
        /// Bound to the SolvingUnit_SetStopCallback export.
        /// </summary>
        private SolvingUnit_SetStopCallbackDelegate SolvingUnit_SetStopCallbackField;

        #endregion

        #region SolvingUnit_SetCopyInternalCallback

        /// <summary>
        /// Takes a DGCopySolvingUnit callback. The wrapper adds no marshaling beyond what that
        /// delegate type declares.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate void SolvingUnit_SetCopyInternalCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGCopySolvingUnit cb);

        /// <summary>
        /// Bound to the SolvingUnit_SetCopyInternalCallback export.
        /// </summary>
        private SolvingUnit_SetCopyInternalCallbackDelegate SolvingUnit_SetCopyInternalCallbackField;

        #endregion

        #region SolvingUnit_SetWorkInternalCallback

        /// <summary>
        /// Takes a DGSolvingUnitWork callback. Like the other setters, it passes cb through without
        /// holding a reference to it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate void SolvingUnit_SetWorkInternalCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGSolvingUnitWork cb);

        /// <summary>
        /// Bound to the SolvingUnit_SetWorkInternalCallback export.
        /// </summary>
        private SolvingUnit_SetWorkInternalCallbackDelegate SolvingUnit_SetWorkInternalCallbackField;

        #endregion

        #region SolvingUnit_SetHandleChangeInternalCallback

        /// <summary>
        /// Takes a DGHandleChangeObject callback. Its parameters are defined by that delegate type,
        /// not here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate void SolvingUnit_SetHandleChangeInternalCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGHandleChangeObject cb);

        /// <summary>
        /// Bound to the SolvingUnit_SetHandleChangeInternalCallback export.
        /// </summary>
        private SolvingUnit_SetHandleChangeInternalCallbackDelegate SolvingUnit_SetHandleChangeInternalCallbackField;

        #endregion

        #region SolvingUnit_Inactivate

        /// <summary>
        /// Takes only the native pointer and returns nothing, so no result or error comes back from
        /// this call to managed code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate void SolvingUnit_InactivateDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_Inactivate export.
        /// </summary>
        private SolvingUnit_InactivateDelegate SolvingUnit_InactivateField;

        #endregion

        #region SolvingUnit_GetAvgRuntime

        /// <summary>
        /// Returns the native double directly. The managed side does no conversion, rounding or
        /// unit change.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate double SolvingUnit_GetAvgRuntimeDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetAvgRuntime export.
        /// </summary>
        private SolvingUnit_GetAvgRuntimeDelegate SolvingUnit_GetAvgRuntimeField;

        #endregion

        #region SolvingUnit_GetRuntimePercentage

        /// <summary>
        /// The value arrives on whatever scale native code uses. A fraction such as 0.25 is not
        /// turned into 25 here, or the other way round.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate double SolvingUnit_GetRuntimePercentageDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetRuntimePercentage export.
        /// </summary>
        private SolvingUnit_GetRuntimePercentageDelegate SolvingUnit_GetRuntimePercentageField;

        #endregion

        #region SolvingUnit_GetScore

        /// <summary>
        /// Returns the score as a plain double; any NaN or infinity from native code passes through
        /// unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate double SolvingUnit_GetScoreDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetScore export.
        /// </summary>
        private SolvingUnit_GetScoreDelegate SolvingUnit_GetScoreField;

        #endregion

        #region SolvingUnit_GetNrCallsTotal

        /// <summary>
        /// Int64 is 64 bits in both 32-bit and 64-bit processes, unlike IntPtr. The native function
        /// must therefore return a 64-bit integer on every platform.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrCallsTotalDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrCallsTotal export.
        /// </summary>
        private SolvingUnit_GetNrCallsTotalDelegate SolvingUnit_GetNrCallsTotalField;

        #endregion

        #region SolvingUnit_GetNrImprovements

        /// <summary>
        /// Follows the same Int64 return rule as SolvingUnit_GetNrCallsTotalDelegate. The remaining
        /// counter getters in this class use the same signature.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrImprovementsDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrImprovements export.
        /// </summary>
        private SolvingUnit_GetNrImprovementsDelegate SolvingUnit_GetNrImprovementsField;

        #endregion

        #region SolvingUnit_GetNrEquality

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrEqualityDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrEquality export.
        /// </summary>
        private SolvingUnit_GetNrEqualityDelegate SolvingUnit_GetNrEqualityField;

        #endregion

        #region SolvingUnit_GetNrDeteriorations

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrDeteriorationsDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrDeteriorations export.
        /// </summary>
        private SolvingUnit_GetNrDeteriorationsDelegate SolvingUnit_GetNrDeteriorationsField;

        #endregion

        #region SolvingUnit_GetNrValidToInvalid

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrValidToInvalidDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrValidToInvalid export.
        /// </summary>
        private SolvingUnit_GetNrValidToInvalidDelegate SolvingUnit_GetNrValidToInvalidField;

        #endregion

        #region SolvingUnit_GetNrInvalidToValid

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrInvalidToValidDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrInvalidToValid export.
        /// </summary>
        private SolvingUnit_GetNrInvalidToValidDelegate SolvingUnit_GetNrInvalidToValidField;

        #endregion

        #region SolvingUnit_GetSumImprovement

        /// <summary>
        /// A sum returned as double, unlike the Int64 counts. A mean per improvement would be this
        /// value divided by the count from SolvingUnit_GetNrImprovements, a division this class
        /// never does.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate double SolvingUnit_GetSumImprovementDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetSumImprovement export.
        /// </summary>
        private SolvingUnit_GetSumImprovementDelegate SolvingUnit_GetSumImprovementField;

        #endregion

        #region SolvingUnit_GetSumDeterioration

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate double SolvingUnit_GetSumDeteriorationDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetSumDeterioration export.
        /// </summary>
        private SolvingUnit_GetSumDeteriorationDelegate SolvingUnit_GetSumDeteriorationField;

        #endregion

        #region SolvingUnit_GetNrBestFound

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrBestFoundDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrBestFound export.
        /// </summary>
        private SolvingUnit_GetNrBestFoundDelegate SolvingUnit_GetNrBestFoundField;

        #endregion

        #region SolvingUnit_GetNrWorstFound

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrWorstFoundDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrWorstFound export.
        /// </summary>
        private SolvingUnit_GetNrWorstFoundDelegate SolvingUnit_GetNrWorstFoundField;

        #endregion

        #region SolvingUnit_GetNrRejections

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrRejectionsDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrRejections export.
        /// </summary>
        private SolvingUnit_GetNrRejectionsDelegate SolvingUnit_GetNrRejectionsField;

        #endregion

        #region SolvingUnit_GetNrExisting

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrExistingDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrExisting export.
        /// </summary>
        private SolvingUnit_GetNrExistingDelegate SolvingUnit_GetNrExistingField;

        #endregion

        #region SolvingUnit_GetNrTooBad

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrTooBadDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrTooBad export.
        /// </summary>
        private SolvingUnit_GetNrTooBadDelegate SolvingUnit_GetNrTooBadField;

        #endregion

        #region SolvingUnit_GetNrIllegal

        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrIllegalDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrIllegal export.
        /// </summary>
        private SolvingUnit_GetNrIllegalDelegate SolvingUnit_GetNrIllegalField;

        #endregion

        #region SolvingUnit_GetNrExceptions

        /// <summary>
        /// This counter reads the value that SolvingUnit_IncNrExceptionsDelegate changes on the
        /// native side.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate Int64 SolvingUnit_GetNrExceptionsDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetNrExceptions export.
        /// </summary>
        private SolvingUnit_GetNrExceptionsDelegate SolvingUnit_GetNrExceptionsField;

        #endregion

        #region SolvingUnit_IncNrExceptions

        /// <summary>
        /// This is the only export among the Nr counters that returns void, and the only one that
        /// changes a count rather than reading it.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate void SolvingUnit_IncNrExceptionsDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_IncNrExceptions export.
        /// </summary>
        private SolvingUnit_IncNrExceptionsDelegate SolvingUnit_IncNrExceptionsField;

        #endregion

        #region SolvingUnit_GetParallelizationType

        /// <summary>
        /// The enum result is marshaled as its underlying integer type, so that type's width must
        /// match what the native function returns. The same enum type is passed into
        /// SolvingUnit_CreateDelegate, so values travel both ways unchanged.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl,
                                  CharSet = default(CharSet),
                                  BestFitMapping = false,
                                  ThrowOnUnmappableChar = false,
                                  SetLastError = false)]
        public delegate ParallelizationType SolvingUnit_GetParallelizationTypeDelegate(IntPtr nativeObj);

        /// <summary>
        /// Bound to the SolvingUnit_GetParallelizationType export.
        /// </summary>
        private SolvingUnit_GetParallelizationTypeDelegate SolvingUnit_GetParallelizationTypeField;

        #endregion

        /// <summary>
        /// Every field is bound here before any forwarding method can run. If one lookup or bind
        /// throws, construction stops and no partly bound instance is returned to the caller.
        /// </summary>
        public SolvingUnitMethodsImplementation(LibraryLoader loader)
        {
            // This variable is reused for every lookup. Its starting zero is always overwritten
            // before it is read.
            IntPtr funcPtr = IntPtr.Zero;
            // The library is loaded once, and the returned handle serves every lookup below. It is
            // not kept in a field, and this class never unloads the library.
            var lib = loader.LoadLibrary("OptimizationCore.Interop", null);
            // Export names are matched as literal strings, so renaming a native export or
            // mistyping a name here breaks the lookup. If GetProcAddress yields IntPtr.Zero,
            // GetDelegateForFunctionPointer throws ArgumentNullException, and the failure appears
            // while the object is being built rather than on first use.
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_Create");
            // GetDelegateForFunctionPointer returns a plain Delegate, hence the cast. The
            // attributes on the delegate type passed as the second argument decide the calling
            // convention and string marshaling for every later call through the field.
            SolvingUnit_CreateField = (SolvingUnit_CreateDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_CreateDelegate));
            // Each export is resolved as a lookup followed by a bind, and each pair is independent
            // of the others. Their order matters only in that the first failing pair prevents
            // those after it from running.
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_SetDestroyCallback");
            SolvingUnit_SetDestroyCallbackField = (SolvingUnit_SetDestroyCallbackDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_SetDestroyCallbackDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_SetIsDeterministicCallback");
            SolvingUnit_SetIsDeterministicCallbackField = (SolvingUnit_SetIsDeterministicCallbackDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_SetIsDeterministicCallbackDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_SetIsDeterministicallyRejectingCallback");
            SolvingUnit_SetIsDeterministicallyRejectingCallbackField = (SolvingUnit_SetIsDeterministicallyRejectingCallbackDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_SetIsDeterministicallyRejectingCallbackDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_SetStopCallback");
            SolvingUnit_SetStopCallbackField = (SolvingUnit_SetStopCallbackDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_SetStopCallbackDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_SetCopyInternalCallback");
            SolvingUnit_SetCopyInternalCallbackField = (SolvingUnit_SetCopyInternalCallbackDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_SetCopyInternalCallbackDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_SetWorkInternalCallback");
            SolvingUnit_SetWorkInternalCallbackField = (SolvingUnit_SetWorkInternalCallbackDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_SetWorkInternalCallbackDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_SetHandleChangeInternalCallback");
            SolvingUnit_SetHandleChangeInternalCallbackField = (SolvingUnit_SetHandleChangeInternalCallbackDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_SetHandleChangeInternalCallbackDelegate));
            // The pairs below all bind exports with nativeObj-only signatures that return a value
            // or void.
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_Inactivate");
            SolvingUnit_InactivateField = (SolvingUnit_InactivateDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_InactivateDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetAvgRuntime");
            SolvingUnit_GetAvgRuntimeField = (SolvingUnit_GetAvgRuntimeDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetAvgRuntimeDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetRuntimePercentage");
            SolvingUnit_GetRuntimePercentageField = (SolvingUnit_GetRuntimePercentageDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetRuntimePercentageDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetScore");
            SolvingUnit_GetScoreField = (SolvingUnit_GetScoreDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetScoreDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrCallsTotal");
            SolvingUnit_GetNrCallsTotalField = (SolvingUnit_GetNrCallsTotalDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrCallsTotalDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrImprovements");
            SolvingUnit_GetNrImprovementsField = (SolvingUnit_GetNrImprovementsDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrImprovementsDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrEquality");
            SolvingUnit_GetNrEqualityField = (SolvingUnit_GetNrEqualityDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrEqualityDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrDeteriorations");
            SolvingUnit_GetNrDeteriorationsField = (SolvingUnit_GetNrDeteriorationsDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrDeteriorationsDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrValidToInvalid");
            SolvingUnit_GetNrValidToInvalidField = (SolvingUnit_GetNrValidToInvalidDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrValidToInvalidDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrInvalidToValid");
            SolvingUnit_GetNrInvalidToValidField = (SolvingUnit_GetNrInvalidToValidDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrInvalidToValidDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetSumImprovement");
            SolvingUnit_GetSumImprovementField = (SolvingUnit_GetSumImprovementDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetSumImprovementDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetSumDeterioration");
            SolvingUnit_GetSumDeteriorationField = (SolvingUnit_GetSumDeteriorationDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetSumDeteriorationDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrBestFound");
            SolvingUnit_GetNrBestFoundField = (SolvingUnit_GetNrBestFoundDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrBestFoundDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrWorstFound");
            SolvingUnit_GetNrWorstFoundField = (SolvingUnit_GetNrWorstFoundDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrWorstFoundDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrRejections");
            SolvingUnit_GetNrRejectionsField = (SolvingUnit_GetNrRejectionsDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrRejectionsDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrExisting");
            SolvingUnit_GetNrExistingField = (SolvingUnit_GetNrExistingDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrExistingDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrTooBad");
            SolvingUnit_GetNrTooBadField = (SolvingUnit_GetNrTooBadDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrTooBadDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrIllegal");
            SolvingUnit_GetNrIllegalField = (SolvingUnit_GetNrIllegalDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrIllegalDelegate));
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetNrExceptions");
            SolvingUnit_GetNrExceptionsField = (SolvingUnit_GetNrExceptionsDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetNrExceptionsDelegate));
            // The result of this lookup goes into the only field whose delegate changes a native
            // counter.
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_IncNrExceptions");
            SolvingUnit_IncNrExceptionsField = (SolvingUnit_IncNrExceptionsDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_IncNrExceptionsDelegate));
            // This is the last pair. A new export needs a delegate type, a field, a pair here and
            // a forwarding method, or calls to it hit a null field and throw
            // NullReferenceException.
            funcPtr = loader.GetProcAddress(lib,"SolvingUnit_GetParallelizationType");
            SolvingUnit_GetParallelizationTypeField = (SolvingUnit_GetParallelizationTypeDelegate) Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(SolvingUnit_GetParallelizationTypeDelegate));
        }

        /// <summary>
        /// The returned pointer is the nativeObj for every other method. It is passed back without
        /// checking for IntPtr.Zero, so callers must test it before use.
        /// </summary>
        public IntPtr SolvingUnit_Create(GCHandle managedHandle, String name, ParallelizationType parType)
        {
            // name goes through as UTF-16, per the Unicode CharSet on the delegate type.
            return SolvingUnit_CreateField(managedHandle, name, parType);
        }

        /// <summary>
        /// The method forwards cb and keeps no reference to it, so keeping the delegate alive is up
        /// to the caller.
        /// </summary>
        public void SolvingUnit_SetDestroyCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb)
        {
            SolvingUnit_SetDestroyCallbackField(nativeObj, cb);
        }

        /// <summary>
        /// The bool this callback returns to native code is the only data flowing back through it;
        /// the wrapper itself returns nothing.
        /// </summary>
        public void SolvingUnit_SetIsDeterministicCallback(IntPtr nativeObj, CallbackDelegates.DGRetBool cb)
        {
            SolvingUnit_SetIsDeterministicCallbackField(nativeObj, cb);
        }

        /// <summary>
        /// Forwards to the separate rejecting-callback export even though cb has the same type as
        /// in SolvingUnit_SetIsDeterministicCallback.
        /// </summary>
        public void SolvingUnit_SetIsDeterministicallyRejectingCallback(IntPtr nativeObj, CallbackDelegates.DGRetBool cb)
        {
            SolvingUnit_SetIsDeterministicallyRejectingCallbackField(nativeObj, cb);
        }

        /// <summary>
        /// The call is not retried and no exception is caught, so anything thrown by the native
        /// call reaches the caller unchanged.
        /// </summary>
        public void SolvingUnit_SetStopCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb)
        {
            SolvingUnit_SetStopCallbackField(nativeObj, cb);
        }

        /// <summary>
        /// Forwards the copy callback; the same keep-alive rule applies to cb.
        /// </summary>
        public void SolvingUnit_SetCopyInternalCallback(IntPtr nativeObj, CallbackDelegates.DGCopySolvingUnit cb)
        {
            SolvingUnit_SetCopyInternalCallbackField(nativeObj, cb);
        }

        /// <summary>
        /// Forwards the work callback; the same keep-alive rule applies to cb.
        /// </summary>
        public void SolvingUnit_SetWorkInternalCallback(IntPtr nativeObj, CallbackDelegates.DGSolvingUnitWork cb)
        {
            SolvingUnit_SetWorkInternalCallbackField(nativeObj, cb);
        }

        /// <summary>
        /// Forwards the handle-change callback; the same keep-alive rule applies to cb.
        /// </summary>
        public void SolvingUnit_SetHandleChangeInternalCallback(IntPtr nativeObj, CallbackDelegates.DGHandleChangeObject cb)
        {
            SolvingUnit_SetHandleChangeInternalCallbackField(nativeObj, cb);
        }

        /// <summary>
        /// This method returns no status, so a caller cannot learn from it whether the native side
        /// acted.
        /// </summary>
        public void SolvingUnit_Inactivate(IntPtr nativeObj)
        {
            SolvingUnit_InactivateField(nativeObj);
        }

        /// <summary>
        /// The result is the native value with no caching, so two calls may return different
        /// numbers if the native object changes between them.
        /// </summary>
        public double SolvingUnit_GetAvgRuntime(IntPtr nativeObj)
        {
            return SolvingUnit_GetAvgRuntimeField(nativeObj);
        }

        /// <summary>
        /// The value is not clamped, so it may fall outside 0 to 100 if native code returns such a
        /// value.
        /// </summary>
        public double SolvingUnit_GetRuntimePercentage(IntPtr nativeObj)
        {
            return SolvingUnit_GetRuntimePercentageField(nativeObj);
        }

        /// <summary>
        /// The score is read fresh on each call and never stored on the managed side.
        /// </summary>
        public double SolvingUnit_GetScore(IntPtr nativeObj)
        {
            return SolvingUnit_GetScoreField(nativeObj);
        }

        /// <summary>
        /// Each counter getter reads the current native value at call time. Two reads taken back to
        /// back are not guaranteed to be a consistent snapshot across counters.
        /// </summary>
        public Int64 SolvingUnit_GetNrCallsTotal(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrCallsTotalField(nativeObj);
        }

        /// <summary>
        /// Returns the improvement count that pairs with SolvingUnit_GetSumImprovement for any
        /// per-improvement average a caller computes.
        /// </summary>
        public Int64 SolvingUnit_GetNrImprovements(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrImprovementsField(nativeObj);
        }

        public Int64 SolvingUnit_GetNrEquality(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrEqualityField(nativeObj);
        }

        /// <summary>
        /// Returns the deterioration count that pairs with SolvingUnit_GetSumDeterioration.
        /// </summary>
        public Int64 SolvingUnit_GetNrDeteriorations(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrDeteriorationsField(nativeObj);
        }

        /// <summary>
        /// Counts moves from valid to invalid, the reverse of SolvingUnit_GetNrInvalidToValid; the
        /// two are read independently.
        /// </summary>
        public Int64 SolvingUnit_GetNrValidToInvalid(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrValidToInvalidField(nativeObj);
        }

        public Int64 SolvingUnit_GetNrInvalidToValid(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrInvalidToValidField(nativeObj);
        }

        /// <summary>
        /// Returned as double, so large sums can lose integer precision beyond 2^53.
        /// </summary>
        public double SolvingUnit_GetSumImprovement(IntPtr nativeObj)
        {
            return SolvingUnit_GetSumImprovementField(nativeObj);
        }

        public double SolvingUnit_GetSumDeterioration(IntPtr nativeObj)
        {
            return SolvingUnit_GetSumDeteriorationField(nativeObj);
        }

        /// <summary>
        /// Counts best-found results, read in the same way as SolvingUnit_GetNrWorstFound.
        /// </summary>
        public Int64 SolvingUnit_GetNrBestFound(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrBestFoundField(nativeObj);
        }

        public Int64 SolvingUnit_GetNrWorstFound(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrWorstFoundField(nativeObj);
        }

        /// <summary>
        /// This is one of several Int64 rejection-related counts; the class neither adds them up
        /// nor relates them to each other.
        /// </summary>
        public Int64 SolvingUnit_GetNrRejections(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrRejectionsField(nativeObj);
        }

        public Int64 SolvingUnit_GetNrExisting(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrExistingField(nativeObj);
        }

        public Int64 SolvingUnit_GetNrTooBad(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrTooBadField(nativeObj);
        }

        public Int64 SolvingUnit_GetNrIllegal(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrIllegalField(nativeObj);
        }

        /// <summary>
        /// Reflects increments made through SolvingUnit_IncNrExceptions as well as any made on the
        /// native side.
        /// </summary>
        public Int64 SolvingUnit_GetNrExceptions(IntPtr nativeObj)
        {
            return SolvingUnit_GetNrExceptionsField(nativeObj);
        }

        /// <summary>
        /// Each call forwards exactly once, so a managed caller that counts an exception must call
        /// this once per exception to keep SolvingUnit_GetNrExceptions in step.
        /// </summary>
        public void SolvingUnit_IncNrExceptions(IntPtr nativeObj)
        {
            SolvingUnit_IncNrExceptionsField(nativeObj);
        }

        /// <summary>
        /// Returns the enum value as native code reports it. A value outside the declared members
        /// is not rejected and arrives as an unnamed enum value.
        /// </summary>
        public ParallelizationType SolvingUnit_GetParallelizationType(IntPtr nativeObj)
        {
            return SolvingUnit_GetParallelizationTypeField(nativeObj);
        }
    }
}
