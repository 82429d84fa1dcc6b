/*
 * COM interop view of the host's language settings. The enum selects which language slot to query,
 * and the indexer returns its numeric language id.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoAppLanguageID")]
    public enum MsoAppLanguageID
    {
        /// <summary>
        /// Numbering starts at 1, so the following members take the values 2 through 5.
        /// </summary>
        msoLanguageIDInstall = 1,
        msoLanguageIDUI,
        msoLanguageIDHelp,
        msoLanguageIDExeMode,
        msoLanguageIDUIPrevious
    }

    [ComImport, TypeIdentifier, Guid("000C0353-0000-0000-C000-000000000046")]
    public interface LanguageSettings : _IMsoDispObj
    {
        /// <summary>
        /// IndexerName sets the property name under which the indexer is emitted, here LanguageID.
        /// </summary>
        [IndexerName("LanguageID"), DispId(1)]
        int this[[In] MsoAppLanguageID Id] { [DispId(1), MethodImpl(MethodImplOptions.InternalCall)] get; }
    }
}
