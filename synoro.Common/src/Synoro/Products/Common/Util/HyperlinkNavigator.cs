using System.Diagnostics;

namespace Synoro.Products.Common.Util
{
    /// <summary>
    /// Opens links from the products' texts.
    /// </summary>
    public static class HyperlinkNavigator
    {
        /// <summary>
        /// Opens a web address in the browser or a mailto: address in the mail program, whichever
        /// the system has for it.
        /// </summary>
        public static void Open(string uri)
        {
            Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
        }
    }
}
