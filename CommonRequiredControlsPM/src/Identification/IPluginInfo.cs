namespace Synoro.Products.Common.Identification
{
    /// <summary>
    /// Information about a plugin.
    /// </summary>
    public interface IPluginInfo
    {
        /// <summary>
        /// Returns registry path used by the plugin.
        /// </summary>
        /// <returns></returns>
        string GetRegistryPath();

        /// <summary>
        /// Returns name of executable
        /// </summary>
        /// <returns></returns>
        string GetExecutableName();
    }
}
