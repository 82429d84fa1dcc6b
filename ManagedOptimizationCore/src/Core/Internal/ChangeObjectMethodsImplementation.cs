/*
 * Binds three native exports of the interop library to managed delegates once, in the constructor,
 * and afterwards forwards each interface call straight to its delegate. The constructor loads the
 * library through the given loader, looks up each export by its exact symbol name and wraps the
 * returned address with Marshal.GetDelegateForFunctionPointer. The interface methods add no checks
 * or conversions of their own, so argument rules are whatever the native functions require.
 */
using System;
using System.Runtime.InteropServices;
using InteropDotNet;
using Synoro.Core.Internal;

// ReSharper disable once CheckNamespace
namespace Synoro.Core.Internal
{
    internal class ChangeObjectMethodsImplementation : IChangeObjectMethods
    {
        #region Delegates for the native methods

        /// <summary>
        /// The Cdecl attribute must match the calling convention of the native exports. On x86 a
        /// mismatch leaves the stack unbalanced after each call.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr ChangeObject_CreateDelegate(GCHandle managedHandle);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ChangeObject_SetDestroyCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ChangeObject_SetMergeInternalCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGMergeChangeObject cb);
        #endregion    
 
        #region Fields for the native methods
        private ChangeObject_CreateDelegate ChangeObject_CreateField;

        private ChangeObject_SetDestroyCallbackDelegate ChangeObject_SetDestroyCallbackField;

        private ChangeObject_SetMergeInternalCallbackDelegate ChangeObject_SetMergeInternalCallbackField;

        #endregion

        #region Constructor
        public ChangeObjectMethodsImplementation(LibraryLoader loader)
        {
            IntPtr library = IntPtr.Zero;
            IntPtr proc = IntPtr.Zero;

            // All three exports are looked up in this one library handle, so they must come from
            // the same native module.
            library = loader.LoadLibrary("OptimizationCore.Interop");
                
            // The strings passed to GetProcAddress must equal the exported symbol names exactly,
            // because the lookup is by name.
            proc = loader.GetProcAddress(library, "ChangeObject_Create");
            ChangeObject_CreateField = (ChangeObject_CreateDelegate) Marshal.GetDelegateForFunctionPointer(proc, typeof (ChangeObject_CreateDelegate));

            proc = loader.GetProcAddress(library, "ChangeObject_SetDestroyCallback");
            ChangeObject_SetDestroyCallbackField = (ChangeObject_SetDestroyCallbackDelegate) Marshal.GetDelegateForFunctionPointer(proc, typeof (ChangeObject_SetDestroyCallbackDelegate));

            proc = loader.GetProcAddress(library, "ChangeObject_SetMergeInternalCallback");
            ChangeObject_SetMergeInternalCallbackField = (ChangeObject_SetMergeInternalCallbackDelegate) Marshal.GetDelegateForFunctionPointer(proc, typeof (ChangeObject_SetMergeInternalCallbackDelegate));
        }
        #endregion

        #region Implementation of the interface
        public IntPtr ChangeObject_Create(GCHandle managedHandle)
        {
            return ChangeObject_CreateField(managedHandle);
        }

        /// <summary>
        /// Only a function pointer for cb reaches native code. The caller must keep the delegate
        /// referenced for as long as native code may call it, or the garbage collector can reclaim
        /// it.
        /// </summary>
        public void ChangeObject_SetDestroyCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb)
        {
            ChangeObject_SetDestroyCallbackField(nativeObj, cb);
        }

        public void ChangeObject_SetMergeInternalCallback(IntPtr nativeObj, CallbackDelegates.DGMergeChangeObject cb)
        {
            ChangeObject_SetMergeInternalCallbackField(nativeObj, cb);
        }
        #endregion
   
    }
}
