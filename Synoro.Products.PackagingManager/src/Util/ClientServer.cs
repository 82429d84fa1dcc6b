namespace Synoro.Products.PackagingManager.Util
{
    /// <summary>
    /// The client-server settings, kept in the add-in's user settings.
    /// </summary>
    public static class ClientServer
    {
        public static string GetServerUrl()
        {
            return Properties.Settings.Default.ServerUrl;
        }

        public static void SetServerUrl(string url)
        {
            Properties.Settings.Default.ServerUrl = url;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// 1 means encrypted transfer is used, 0 that it is not.
        /// </summary>
        public static int GetUseEncryptedClientServerTransfer()
        {
            return Properties.Settings.Default.UseEncryptedClientServerTransfer;
        }

        public static void SetUseEncryptedClientServerTransfer(bool use)
        {
            Properties.Settings.Default.UseEncryptedClientServerTransfer = use ? 1 : 0;
            Properties.Settings.Default.Save();
        }
    }
}
