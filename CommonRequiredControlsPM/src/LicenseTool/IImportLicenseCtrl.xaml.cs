/*
 * Abstract WPF control that imports a license file: the user picks a .dat file, it is copied into
 * a product folder under common application data, and the product's executable is run through
 * LicenseChecker to confirm the license. A valid license sets the registry state to Validate and
 * replaces the parent's status area with the status control; an invalid one is rolled back and an
 * error is shown. Subclasses supply the product name, executable, file name, folder and the
 * follow-up controls.
 */
using System;
using System.Windows.Documents;
using Synoro.Products.Common.Util;

namespace Synoro.Products.Common.LicenseTool {
    
    
    /// <summary>
    /// IImportLicenseCtrl
    /// </summary>
    public abstract partial class IImportLicenseCtrl : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// Owner whose StatusGrid is cleared and refilled by each button handler.
        /// </summary>
        protected IMainLicenseCtrl mParent;
        
        /// <summary>
        /// The Run inside the intro text that shows the application name.
        /// </summary>
        private System.Windows.Documents.Run mRnAppName1;
        
        protected abstract string GetApplicationName();

        protected abstract string GetOptimizerExecutable();

        protected abstract string GetLicenseFileName();

        protected abstract string GetLicensePathExtension();

        protected abstract ILicenseStatusCtrl GetLicenseStatusCtrl();

        protected abstract IAcquireLicenseCtrl GetAcquireLicenseCtrl();

        public IImportLicenseCtrl(IMainLicenseCtrl wnd)
        {
            this.mParent = wnd;
            this.InitializeComponent();
            // The resource string is turned into an inline block, and the Run named RnAppName1
            // inside it receives the name; InitializeComponent must run first so TBIntro exists.
            Inline mFieldBlock = (new StringToInlineConverter() { Container = this }).Transform(Properties.CommonResources.IImportLicenseCtrl_TBIntro_Block);
            this.TBIntro.Inlines.Add(mFieldBlock);
            this.mRnAppName1 = XamlHelper.FindChild<Run>(mFieldBlock, "RnAppName1");
            // GetApplicationName is abstract and is called during base construction, before the
            // subclass constructor body has run.
            this.mRnAppName1.Text = this.GetApplicationName();
        }
        
        protected void BtnSelectLicensePath_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.DefaultExt = ".dat";
            dlg.Filter = string.Format("{0} (.dat) |*.dat", Properties.CommonResources.LicenseFile);
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.RestoreDirectory = true;
            dlg.Multiselect = false;
            dlg.Title = Properties.CommonResources.Dlg_SelectLicenseFile;

            bool? isOkay = dlg.ShowDialog();
            // ShowDialog returns a nullable bool; only true means a file was chosen, so a cancel
            // leaves the path box unchanged.
            if (isOkay.HasValue && isOkay.Value)
            {
                this.TBLicensePath.Text = dlg.FileName;
            }
        }
        
        protected void BtImportLicense_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string licenseFullPath = this.TBLicensePath.Text;
            // Checked before anything in the license folder is touched, so a bad path changes no
            // files.
            if (!System.IO.File.Exists(licenseFullPath))
            {
                System.Windows.MessageBox.Show(Properties.CommonResources.IImportLicenseCtrl_LicensePathError_Message, Common.Properties.CommonResources.LicenseWindow_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                this.TBLicensePath.Focus();
                return;
            }

            // If the installation path lookup returns "", Combine gives just the executable name.
            string executablePath = System.IO.Path.Combine(LicenseChecker.GetInstallationPath(this.GetApplicationName()), this.GetOptimizerExecutable());

            // copy license file to "common application data". Create the directories if necessary
            var licenseFileDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), this.GetLicensePathExtension());
            if (!System.IO.Directory.Exists(licenseFileDir))
            {
                System.IO.Directory.CreateDirectory(licenseFileDir);
            }

            var destFile = System.IO.Path.Combine(licenseFileDir, this.GetLicenseFileName());
            // The current license is kept as destFile + "_before_" + today's date in yyyy-MM-dd
            // format; overwrite is true, so a second import on the same day replaces that day's
            // backup.
            if (System.IO.File.Exists(destFile))
            {
                System.IO.File.Copy(destFile, destFile + "_before_" + DateTime.Now.ToString("yyyy-MM-dd"), true);
            }
            System.IO.File.Copy(licenseFullPath, destFile, true);

            string message;
            // re-check the license!
            if (!LicenseChecker.CheckLicense(executablePath, out message))
            {
                // restore the previous license file or delete the invalid one
                if (System.IO.File.Exists(destFile + "_before_" + DateTime.Now.ToString("yyyy-MM-dd")))
                {
                    // Restores the backup over the rejected file and then removes the backup,
                    // leaving the license folder as it was before the import.
                    System.IO.File.Copy(destFile + "_before_" + DateTime.Now.ToString("yyyy-MM-dd"), destFile, true);
                    System.IO.File.Delete(destFile + "_before_" + DateTime.Now.ToString("yyyy-MM-dd"));
                }
                else
                {
                    // With no same-day backup there was no earlier license to restore, so the
                    // rejected copy is removed.
                    System.IO.File.Delete(destFile);
                }

                System.Windows.MessageBox.Show(Properties.CommonResources.IImportLicenseCtrl_InvalidLicense_Message, Common.Properties.CommonResources.LicenseWindow_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return;
            }

            // valid license

            // remove all controls
            this.mParent.StatusGrid.Children.Clear();

            // open status control again
            LicenseChecker.SetRegistryLicenseState(this.GetApplicationName(), (int)LicenseState.Validate);
            // Runs after Clear so the grid holds only the new status control.
            this.mParent.StatusGrid.Children.Add(GetLicenseStatusCtrl());
        }
        
        /// <summary>
        /// Skips copying and goes straight to validation, for a license file that is already in
        /// place.
        /// </summary>
        protected void BtLicenseAlreadyImported_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // remove all controls
            this.mParent.StatusGrid.Children.Clear();
                
            // open status control again
            LicenseChecker.SetRegistryLicenseState(this.GetApplicationName(), (int)LicenseState.Validate);
            this.mParent.StatusGrid.Children.Add(GetLicenseStatusCtrl());
        }
        
        protected void BtReacquireLicense_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // remove all controls
            this.mParent.StatusGrid.Children.Clear();
                
            // The Reacquire state is written before the acquire control is shown.
            LicenseChecker.SetRegistryLicenseState(this.GetApplicationName(), (int)LicenseState.Reacquire);
            this.mParent.StatusGrid.Children.Add(this.GetAcquireLicenseCtrl());
        }
    }
}
