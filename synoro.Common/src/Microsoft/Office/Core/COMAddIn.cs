/*
 * COM interop view of a host add-in entry. It exposes the entry's description and connection state
 * as dispatch properties, which the runtime forwards to the COM object.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    [ComImport, DefaultMember("Description"), TypeIdentifier, Guid("000C033A-0000-0000-C000-000000000046")]
    public interface COMAddIn : _IMsoDispObj
    {
        /// <summary>
        /// Dispatch id 0 marks this as the default member, which matches the DefaultMember
        /// attribute on the interface.
        /// </summary>
        [DispId(0)]
        string Description { [DispId(0), MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)] get; [param: In, MarshalAs(UnmanagedType.BStr)] [DispId(0), MethodImpl(MethodImplOptions.InternalCall)] set; }

        [DispId(6)]
        bool Connect { [DispId(6), MethodImpl(MethodImplOptions.InternalCall)] get; [param: In] [DispId(6), MethodImpl(MethodImplOptions.InternalCall)] set; }
    }
}
