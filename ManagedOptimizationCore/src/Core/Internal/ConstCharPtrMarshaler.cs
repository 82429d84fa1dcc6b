/*
 * Turns a native, zero-terminated UTF-8 string returned by a call into a managed string; the other
 * direction is not supported.
 */
using System;
using System.Runtime.InteropServices;

namespace Synoro.Core.Internal
{
    /// <summary>
    /// Marshals a native-owned UTF-8 <c>const char*</c> return value to a string. The native side
    /// keeps the buffer, so nothing is freed here.
    /// </summary>
    internal sealed class ConstCharPtrMarshaler : ICustomMarshaler
    {
        private static readonly ConstCharPtrMarshaler mInstance = new ConstCharPtrMarshaler();

        /// <summary>
        /// The marshaler holds no state, so one instance serves every cookie.
        /// </summary>
        public static ICustomMarshaler GetInstance(string cookie)
        {
            return mInstance;
        }

        public object MarshalNativeToManaged(IntPtr pNativeData)
        {
            if (pNativeData == IntPtr.Zero)
                return null;
            int length = 0;
            // Counts bytes up to the terminating zero; for the bytes 'h', 'i', 0 the length is 2.
            while (Marshal.ReadByte(pNativeData, length) != 0)
                length++;
            byte[] bytes = new byte[length];
            Marshal.Copy(pNativeData, bytes, 0, length);
            return System.Text.Encoding.UTF8.GetString(bytes);
        }

        public IntPtr MarshalManagedToNative(object managedObj)
        {
            // Only native-to-managed results are handled; passing a string in throws.
            throw new NotSupportedException();
        }

        public void CleanUpNativeData(IntPtr pNativeData)
        {
        }

        public void CleanUpManagedData(object managedObj)
        {
        }

        public int GetNativeDataSize()
        {
            return -1;
        }
    }
}
