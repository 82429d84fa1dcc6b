#pragma warning disable 1591

using System;

namespace Synoro.Products.Common.LicenseTool {
    
    
    /// <summary>
    /// IMainLicenseCtrl
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public abstract partial class IMainLicenseCtrl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        internal System.Windows.Controls.Grid StatusGrid;
        
        private bool _contentLoaded;
        
        public event EventHandler CloseApplication;

        protected abstract IAcquireLicenseCtrl GetAcquireLicenseCtrl();

        protected abstract IImportLicenseCtrl GetImportLicenseCtrl();

        protected abstract ILicenseStatusCtrl GetLicenseStatusCtrl();

        protected abstract string GetApplicationName();

        public IMainLicenseCtrl()
        {
            this.InitializeComponent();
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
            if(this.CloseApplication != null)
            {
                this.CloseApplication(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/CommonRequiredControlsPM;component/licensetool/import/imainlicens" +
                    "ectrl.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\licensetool\import\imainlicensectrl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.StatusGrid = ((System.Windows.Controls.Grid)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
