using System;
using System.Runtime.InteropServices;
using InteropDotNet;

namespace Synoro.Core.Internal
{
    /// <summary>
    /// Provides all methods related to the interface of a <see cref="SolvingUnit"/>, including the Win32-Import-Declarations
    /// </summary>
    public interface ISolvingUnitMethods
    {
        #region Win32 Import Declarations

        /// <summary>
        /// [DllImport]: Creates a C# <see cref="SolvingUnit"/> object decorated by a C++ SolvingUnit object
        /// </summary>
        /// <param name="managedHandle">managedHandle of C# SolvingUnit object</param>
        /// <param name="name">The name of the C# SolvingUnit object</param>
        /// <param name="parType">The type of parallelization of the C# SolvingUnit object</param>
        /// <returns>Pointer to a C++ SolvingUnit object</returns>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        IntPtr SolvingUnit_Create(GCHandle managedHandle, string name, ParallelizationType parType);

        /// <summary>
        /// [DllImport]: Sets the callback "Destroy" which is called when a C++ SolvingUnit object is destroyed. The callback determines what is done during the destruction of the C# SolvingUnit object.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ SolvingUnit object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void SolvingUnit_SetDestroyCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);
       
        #endregion

        #region Compatibility to Cpp

        /// <summary>
        /// [DllImport] Sets the callback DGRetBool which is called by a C++ SolvingUnit object. The callback is used by the C# SolvingUnit object to
        /// report whether the algorithm is deterministic or not.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ SolvingUnit object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void SolvingUnit_SetIsDeterministicCallback(IntPtr nativeObj, CallbackDelegates.DGRetBool cb);

        /// <summary>
        /// [DllImport] Sets the callback DGRetBool which is called by a C++ SolvingUnit object. The callback is used by the C# SolvingUnit object to
        /// report whether the algorithm is deterministically rejecting or not. If it is deterministically rejecting, then each new solution is going to
        /// be rejected if it's not inside the Repository. A deterministically rejecting algorithm can get outperformed in terms of
        /// speed by checking beforehand if a new solution is going to be in the Repository. 
        ///  - A deterministically rejecting algorithm will always check whether a solution is actually in the Repository or not
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ SolvingUnit object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void SolvingUnit_SetIsDeterministicallyRejectingCallback(IntPtr nativeObj, CallbackDelegates.DGRetBool cb);
        
        /// <summary>
        /// [DllImport] Sets the callback DGVoid which is called by a C++ SolvingUnit object. The callback is used to finish all threads in C# SolvingUnit object.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ SolvingUnit object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void SolvingUnit_SetStopCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        /// <summary>
        /// [DllImport] Sets the callback DGCopySolvingUnit which is called by the C++ SolvingUnit object. The callback is used make a copy of
        /// a C# SolvingUnit object.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ SolvingUnit object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void SolvingUnit_SetCopyInternalCallback(IntPtr nativeObj, CallbackDelegates.DGCopySolvingUnit cb);

        /// <summary>
        /// [DllImport] Sets the callback SolvingUnitWork which is called by the C++ SolvingUnit object. The callback is used by the C# SolvingUnit object to work.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ SolvingUnit object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void SolvingUnit_SetWorkInternalCallback(IntPtr nativeObj, CallbackDelegates.DGSolvingUnitWork cb);

        /// <summary>
        /// [DllImport] Sets the callback HandleChangeInternal which is called by the C++ SolvingUnit object. The callback JUST NOTIFIES the C# SolvingUnit object of a change.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ SolvingUnit object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void SolvingUnit_SetHandleChangeInternalCallback(IntPtr nativeObj, CallbackDelegates.DGHandleChangeObject cb);

        /// <summary>
        /// [DllImport] Marks a C++ SolvingUnit object as inactive.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ SolvingUnit object</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void SolvingUnit_Inactivate(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads the average runtime recorded for the C++ SolvingUnit object. The value
        /// comes back as a plain double, so a caller cannot tell an unset statistic from a real
        /// zero through this call alone.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double SolvingUnit_GetAvgRuntime(IntPtr nativeObj);
        /// <summary>
        /// [DllImport] Reads the share of runtime attributed to the C++ SolvingUnit object,
        /// returned as a double across the Cdecl boundary.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double SolvingUnit_GetRuntimePercentage(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads the score held by the C++ SolvingUnit object. The pointer must still
        /// refer to a live native object, since nothing on the managed side checks it.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double SolvingUnit_GetScore(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads the total number of calls counted for the SolvingUnit. The counters
        /// that follow are returned as long, a 64-bit value on every platform, so they need no
        /// per-platform width handling on the managed side.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrCallsTotal(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads how many calls produced an improvement.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrImprovements(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads how many calls produced a result of equal value.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrEquality(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads how many calls produced a deterioration.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrDeteriorations(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads how many calls turned a valid solution into an invalid one.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrValidToInvalid(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads how many calls turned an invalid solution into a valid one.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrInvalidToValid(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads the accumulated amount of improvement as a double, as opposed to the
        /// improvement count above.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double SolvingUnit_GetSumImprovement(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads the accumulated amount of deterioration as a double, as opposed to the
        /// deterioration count above.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        double SolvingUnit_GetSumDeterioration(IntPtr nativeObj);
        
        /// <summary>
        /// [DllImport] Reads how often the SolvingUnit found a new best solution.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrBestFound(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads how often the SolvingUnit found a new worst solution.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrWorstFound(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads how many results were rejected.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrRejections(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads how many results were counted as already existing.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrExisting(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads how many results were counted as too bad.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrTooBad(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads how many results were counted as illegal.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrIllegal(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads the number of exceptions recorded for the SolvingUnit.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        long SolvingUnit_GetNrExceptions(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Increments the native exception counter. This is the only write among these
        /// statistics, so managed code can record its own failures in the same count the getter
        /// above returns.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void SolvingUnit_IncNrExceptions(IntPtr nativeObj);

        /// <summary>
        /// [DllImport] Reads back the parallelization type given at creation. The enum is
        /// marshalled by its underlying integer, so its values must match the native side.
        /// </summary>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        ParallelizationType SolvingUnit_GetParallelizationType(IntPtr nativeObj);

        #endregion
    }
}
