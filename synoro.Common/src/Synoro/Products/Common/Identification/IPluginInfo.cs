/*
 * Supplies a plug-in's registry path and executable name as strings.
 */
namespace Synoro.Products.Common.Identification
{
    public interface IPluginInfo
    {
        string GetRegistryPath();

        string GetExecutableName();
    }
}
