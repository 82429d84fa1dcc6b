/*
 * Binds four exports of the native OptimizationCore.Interop library to managed delegates once, in
 * the constructor, and exposes each through a same-named IInputDataMethods method that forwards
 * its arguments unchanged. InputData_Create hands a GCHandle to native code and returns an opaque
 * IntPtr. The three setters attach managed callbacks to a native object identified by such an
 * IntPtr. No state is kept besides the bound delegate fields.
 */
using InteropDotNet;
using System;
using System.Runtime.InteropServices;

// tells the compiler to use Synoro for DGHandleChangeObject so we don't have to use the full path to the delegate
using DGHandleChangeObject = Synoro.Core.Internal.CallbackDelegates.DGHandleChangeObject;

namespace Synoro.Core.Internal
{
    internal class InputDataMethodsImplementation : IInputDataMethods
    {
        /// <summary>
        /// Every export is resolved eagerly here rather than on first use. If GetProcAddress yields
        /// IntPtr.Zero, Marshal.GetDelegateForFunctionPointer throws, so the object is never built.
        /// </summary>
        public InputDataMethodsImplementation(InteropDotNet.LibraryLoader loader)
        {
            IntPtr funcAddress = IntPtr.Zero;

            var hLibrary = loader.LoadLibrary("OptimizationCore.Interop", null);

            funcAddress = loader.GetProcAddress(hLibrary, "InputData_Create");

            InputData_CreateField = (InputData_CreateDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(InputData_CreateDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "InputData_SetDestroyCallback");

            InputData_SetDestroyCallbackField = (InputData_SetDestroyCallbackDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(InputData_SetDestroyCallbackDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "InputData_SetHandleChangeInternalCallback");

            InputData_SetHandleChangeInternalCallbackField = (InputData_SetHandleChangeInternalCallbackDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(InputData_SetHandleChangeInternalCallbackDelegate));

            funcAddress = loader.GetProcAddress(hLibrary, "InputData_SetGetSerializedBytesCallback");

            InputData_SetGetSerializedBytesCallbackField = (InputData_SetGetSerializedBytesCallbackDelegate)Marshal.GetDelegateForFunctionPointer(funcAddress, typeof(InputData_SetGetSerializedBytesCallbackDelegate));
        }

        /// <summary>
        /// Cdecl must match the native export's calling convention. The GCHandle crosses as its
        /// pointer-sized handle value, so it is only meaningful while the caller keeps that handle
        /// allocated.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate IntPtr InputData_CreateDelegate(GCHandle managedHandle);

        private InputData_CreateDelegate InputData_CreateField;

        public IntPtr InputData_Create(GCHandle managedHandle)
        {
            return InputData_CreateField(managedHandle);
        }

        /// <summary>
        /// The marshaler turns cb into a native function pointer. If the native side stores that
        /// pointer, the caller must keep cb referenced for as long as it can be invoked, otherwise
        /// the delegate may be collected.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void InputData_SetDestroyCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGVoid cb);

        private InputData_SetDestroyCallbackDelegate InputData_SetDestroyCallbackField;

        public void InputData_SetDestroyCallback(IntPtr nativeObj, CallbackDelegates.DGVoid cb)
        {
            InputData_SetDestroyCallbackField(nativeObj, cb);
        }

        /// <summary>
        /// The same delegate-lifetime rule as for the destroy callback applies to cb here.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void InputData_SetHandleChangeInternalCallbackDelegate(IntPtr nativeObj, DGHandleChangeObject cb);

        private InputData_SetHandleChangeInternalCallbackDelegate InputData_SetHandleChangeInternalCallbackField;

        public void InputData_SetHandleChangeInternalCallback(IntPtr nativeObj, DGHandleChangeObject cb)
        {
            InputData_SetHandleChangeInternalCallbackField(nativeObj, cb);
        }

        /// <summary>
        /// cb follows the same lifetime rule; it is handed over as a function pointer like the
        /// other callbacks.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void InputData_SetGetSerializedBytesCallbackDelegate(IntPtr nativeObj, CallbackDelegates.DGSerialize cb);

        private InputData_SetGetSerializedBytesCallbackDelegate InputData_SetGetSerializedBytesCallbackField;

        public void InputData_SetGetSerializedBytesCallback(IntPtr nativeObj, CallbackDelegates.DGSerialize cb)
        {
            InputData_SetGetSerializedBytesCallbackField(nativeObj, cb);
        }
    }
}
