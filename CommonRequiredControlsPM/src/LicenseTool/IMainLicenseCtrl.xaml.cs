/*
 * Picks the first licence view from the state stored in the registry for the application and
 * places it in StatusGrid, where views later replace one another; Close asks subscribers to shut
 * the application down.
 */
using System;

namespace Synoro.Products.Common.LicenseTool {
    
    
    /// <summary>
    /// IMainLicenseCtrl
    /// </summary>
    public abstract partial class IMainLicenseCtrl : System.Windows.Controls.UserControl {
        
        public event EventHandler CloseApplication;

        protected abstract IAcquireLicenseCtrl GetAcquireLicenseCtrl();

        protected abstract IImportLicenseCtrl GetImportLicenseCtrl();

        protected abstract ILicenseStatusCtrl GetLicenseStatusCtrl();

        protected abstract string GetApplicationName();

        /// <summary>
        /// The abstract getters are called here, before any derived constructor body has run.
        /// </summary>
        public IMainLicenseCtrl()
        {
            this.InitializeComponent();
            // Stored numbers other than 0, 1 and 2 reach the default case and leave the grid
            // empty.
            LicenseState licenseState = (LicenseState)LicenseChecker.GetRegistryLicenseState(GetApplicationName());
            switch (licenseState)
            {
                case LicenseState.Reacquire:
                    this.StatusGrid.Children.Add(GetAcquireLicenseCtrl());
                    break;
                case LicenseState.Import:
                    this.StatusGrid.Children.Add(GetImportLicenseCtrl());
                    break;
                case LicenseState.Validate:
                    this.StatusGrid.Children.Add(GetLicenseStatusCtrl());
                    break;
                default:
                    break;
            }
        }

        public void Close()
        {
            // With no subscribers Close does nothing.
            if(this.CloseApplication != null)
            {
                this.CloseApplication(this, EventArgs.Empty);
            }
        }
    }
}
