/*
 * COM interop view of the host's add-in collection. Entries are fetched through the default Item
 * member, and foreach enumeration is bridged from the COM enumerator.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    [ComImport, DefaultMember("Item"), TypeIdentifier, Guid("000C0339-0000-0000-C000-000000000046")]
    public interface COMAddIns : _IMsoDispObj, IEnumerable
    {
        /// <summary>
        /// Index is passed as a VARIANT by reference, so callers box the key into an object
        /// variable before the call.
        /// </summary>
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        COMAddIn Item([In, MarshalAs(UnmanagedType.Struct)] ref object Index);

        /// <summary>
        /// Dispatch id -4 is the standard COM enumeration member. The custom marshaler wraps the
        /// returned enumerator so that C# foreach can walk it.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new IEnumerator GetEnumerator();
    }
}
