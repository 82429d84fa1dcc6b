using System;
using System.Runtime.InteropServices;
using InteropDotNet;

namespace Synoro.Core.Internal
{
    /// <summary>
    /// Provides all methods related to the interface of a <see cref="Solution"/>, including the Win32-Import-Declarations
    /// </summary>
    public interface ISolutionMethods
    {
        #region Win32 Import Declarations

        /// <summary>
        /// [DllImport]: Creates a C# <see cref="Solution"/> object decorated by a C++ Solution object
        /// </summary>
        /// <param name="managedHandle">managedHandle of C# Solution object</param>
        /// <returns>Pointer to a C++ Solution object</returns>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        IntPtr Solution_Create(GCHandle managedHandle);

        /// <summary>
        /// [DllImport]: Tests whether the C++ Solution object decorating a C# Solution object is illegal
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <returns>Illegal = True, Not Illegal = False</returns>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.I1)]
        bool Solution_IsIllegal(IntPtr nativeObj);

        /// <summary>
        /// [DllImport]: Marks a C++ Solution object illegal
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_MarkIllegal(IntPtr nativeObj);

        /// <summary>
        /// [DllImport]: Sets the callback "Destroy", which is called by the C++ Solution object. The callback determines what is done when a C++ Solution object is destroyed.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <param name="cb">Callback-Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_SetDestroyCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb);        
        #endregion

        #region Compatibility to Cpp

        /// <summary>
        /// [DllImport] Sets the callback "GetValue" which is called by a C++ Solution object. The callback is used to compute the aggregated value of a C# Solution object.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_SetGetValueCallback(IntPtr nativeObj, CallbackDelegates.DGRetDouble cb);

        /// <summary>
        /// [DllImport] Sets the callback "GetValueObjective" which is called by a C++ Solution object. The callback is used to compute the aggregated value of the C# Solution object.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_SetGetValueObjectiveCallback(IntPtr nativeObj, CallbackDelegates.DGGetValueObjective cb);

        /// <summary>
        /// [DllImport] Sets the callback "GetInvalidity" which is called by a C++ Solution object. The callback is used to compute the invalidity of a C# Solution object.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_SetGetInvalidityCallback(IntPtr nativeObj, CallbackDelegates.DGRetDouble cb);

        /// <summary>
        /// [DllImport] Sets the callback "ComputeHashValue" which is called by a C++ Solution object. The callback is used to compute the hash value of the C# Solution object.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_SetComputeHashValueCallback(IntPtr nativeObj, CallbackDelegates.DGRetUInt cb);

        /// <summary>
        /// [DllImport] Sets the callback "CopyInternal" which is called by a C++ Solution object. The callback is used to copy a C# Solution object into another.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_SetCopyInternalCallback(IntPtr nativeObj, CallbackDelegates.DGCopySolution cb);

        /// <summary>
        /// [DllImport] Sets the callback "EqualsInternal" which is called by a C++ Solution object. The callback is used to check whether a C# Solution object is identical to another.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_SetEqualsInternalCallback(IntPtr nativeObj, CallbackDelegates.DGEqualsSolution cb);

        /// <summary>
        /// [DllImport] Sets the callback "HandleChangeInternal" which is called by a C++ Solution object. The callback JUST NOTIFIES the C# Solution object of a change. 
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_SetHandleChangeInternalCallback(IntPtr nativeObj, CallbackDelegates.DGHandleChangeObject cb);

        /// <summary>
        /// [DllImport] Sets the callback "ToString" which is called by a C++ Solution object. The callback is used to create a string representing the C# Solution object.
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        void Solution_SetToStringCallback(IntPtr nativeObj, CallbackDelegates.DGToString cb);

        /// <summary>
        /// [DllImport] Sets the callback "GetSerializedBytes" which is called by a C++ Solution object. The callback is used to serialize the C# Solution object
        /// </summary>
        /// <param name="nativeObj">Pointer to a C++ Solution object</param>
        /// <param name="cb">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_SetGetSerializedBytesCallback(IntPtr nativeObj, CallbackDelegates.DGSerialize cb);

        /// <summary>
        /// [DllImport] Sets the callback "FreeMemoryCallback" which is called by the C++ Solution object. The callback is used to frees memory in the C# Soltuion object
        /// </summary>
        /// <param name="mNativeSolution">Pointer to C++ Solution object</param>
        /// <param name="mFreeMemoryCallback">Callback Delegate</param>
        [RuntimeDllImport("OptimizationCore.Interop", CallingConvention = CallingConvention.Cdecl)]
        void Solution_SetFreeMemoryCallback(IntPtr mNativeSolution, CallbackDelegates.DGFreeMemory mFreeMemoryCallback);
        #endregion 
    }
}
