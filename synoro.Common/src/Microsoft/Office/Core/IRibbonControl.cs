/*
 * COM interop view of a ribbon control handed to callbacks, exposing only its read-only identifier
 * string.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    [ComImport, TypeIdentifier, Guid("000C0395-0000-0000-C000-000000000046")]
    public interface IRibbonControl
    {
        [DispId(1)]
        string Id { [return: MarshalAs(UnmanagedType.BStr)] [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        get; }
    }
}
