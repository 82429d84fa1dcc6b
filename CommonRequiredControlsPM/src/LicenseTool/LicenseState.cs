namespace Synoro.Products.Common.LicenseTool
{
    /// <summary>
    /// Which licence control the licence window shows; stored as a number in the registry value
    /// LicenseState. A first start reads 0 and so asks for a demo licence; a requested licence
    /// (stored as 1) is then to be imported.
    /// </summary>
    public enum LicenseState
    {
        Reacquire = 0,
        Import = 1,
        Validate = 2
    }
}
