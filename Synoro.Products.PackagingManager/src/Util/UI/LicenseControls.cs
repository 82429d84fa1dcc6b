/*
 * Supplies this product's names, files and keys to the shared licence controls. PMLicense holds
 * the constants; each control subclass overrides the base's getters with them and builds the
 * sibling controls it can switch to. The main control passes itself as parent, and every
 * sub-control passes on mParent, so all controls built from one another share that one main
 * control. LicenseWindow creates the main control and closes when the control raises
 * CloseApplication.
 */
using System.IO;
using System.Windows;
using Synoro.Products.Common.LicenseTool;
using Synoro.Products.Common.Properties;
using Synoro.Products.Common.UI;

namespace Synoro.Products.PackagingManager.Util.UI
{
    /// <summary>
    /// What the licence controls need to know of this product; the names are those the optimizer
    /// program checks its licence with.
    /// </summary>
    internal static class PMLicense
    {
        /// <summary>
        /// Every control below returns this from GetApplicationName, so changing it changes all
        /// four together.
        /// </summary>
        internal const string ApplicationName = "PackagingManager";
        internal const string ProductLicenseId = "PM1";
        /// <summary>
        /// A verbatim string, so the backslash separates two folder names rather than starting an
        /// escape.
        /// </summary>
        internal const string LicensePathExtension = @"synoro\PackagingManager";
        internal const string LicenseFileName = "PMLicense.dat";

        /// <summary>
        /// The optimizer program, relative to the installation path.
        /// </summary>
        internal static readonly string OptimizerExecutable = Path.Combine("Optimizer", "PackagingManagerOptimizer.exe");
    }

    public class PMMainLicenseCtrl : IMainLicenseCtrl
    {
        /// <summary>
        /// These pass this, the main control, as the parent of each sub-control.
        /// </summary>
        protected override IAcquireLicenseCtrl GetAcquireLicenseCtrl() => new PMAcquireLicenseCtrl(this);
        protected override IImportLicenseCtrl GetImportLicenseCtrl() => new PMImportLicenseCtrl(this);
        protected override ILicenseStatusCtrl GetLicenseStatusCtrl() => new PMLicenseStatusCtrl(this);
        protected override string GetApplicationName() => PMLicense.ApplicationName;
    }

    public class PMAcquireLicenseCtrl : IAcquireLicenseCtrl
    {
        public PMAcquireLicenseCtrl(IMainLicenseCtrl parent) : base(parent)
        {
        }

        protected override string GetApplicationName() => PMLicense.ApplicationName;
        protected override string GetOptimizerExecutable() => PMLicense.OptimizerExecutable;
        /// <summary>
        /// Unlike the other values, the key comes from the add-in's user settings, so it can differ
        /// between installations.
        /// </summary>
        protected override string GetEncryptionKey() => Properties.Settings.Default.LicenseRequestKey;
        protected override string GetProductLicenseId() => PMLicense.ProductLicenseId;
        /// <summary>
        /// mParent, not this, is passed on, so the new control keeps the main control as its
        /// parent.
        /// </summary>
        protected override IImportLicenseCtrl GetImportLicenseCtrl() => new PMImportLicenseCtrl(mParent);
    }

    public class PMImportLicenseCtrl : IImportLicenseCtrl
    {
        public PMImportLicenseCtrl(IMainLicenseCtrl parent) : base(parent)
        {
        }

        protected override string GetApplicationName() => PMLicense.ApplicationName;
        protected override string GetOptimizerExecutable() => PMLicense.OptimizerExecutable;
        protected override string GetLicenseFileName() => PMLicense.LicenseFileName;
        protected override string GetLicensePathExtension() => PMLicense.LicensePathExtension;
        /// <summary>
        /// An import control can switch to the status or the acquire control.
        /// </summary>
        protected override ILicenseStatusCtrl GetLicenseStatusCtrl() => new PMLicenseStatusCtrl(mParent);
        protected override IAcquireLicenseCtrl GetAcquireLicenseCtrl() => new PMAcquireLicenseCtrl(mParent);
    }

    public class PMLicenseStatusCtrl : ILicenseStatusCtrl
    {
        public PMLicenseStatusCtrl(IMainLicenseCtrl parent) : base(parent)
        {
        }

        protected override string GetApplicationName() => PMLicense.ApplicationName;
        protected override string GetOptimizerExecutable() => PMLicense.OptimizerExecutable;
        /// <summary>
        /// The status control can only switch to the import control.
        /// </summary>
        protected override IImportLicenseCtrl GetImportLicenseCtrl() => new PMImportLicenseCtrl(mParent);
    }

    /// <summary>
    /// Hosts the licence control; the control's close request closes it.
    /// </summary>
    public class LicenseWindow : synoroWindow
    {
        public LicenseWindow()
        {
            Title = CommonResources.LicenseWindow_Title;
            // The window takes the size the licence control asks for.
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            var control = new PMMainLicenseCtrl();
            // Despite the event's name, this handler only closes the window.
            control.CloseApplication += (sender, e) => Close();
            Content = control;
        }
    }
}
