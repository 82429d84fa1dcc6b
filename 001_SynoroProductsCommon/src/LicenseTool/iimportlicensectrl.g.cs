#pragma warning disable 1591

using System;
using System.Windows.Documents;
using Synoro.Products.Common.Util;

namespace Synoro.Products.Common.LicenseTool {
    
    
    /// <summary>
    /// IImportLicenseCtrl
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public abstract partial class IImportLicenseCtrl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #line 30 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
        protected IMainLicenseCtrl mParent;
        
        #line default
        #line hidden
        
        #line 45 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
        private System.Windows.Documents.Run mRnAppName1;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
        internal System.Windows.Controls.StackPanel StartPanel;
        
        #line default
        #line hidden
        
        
        #line 40 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
        internal System.Windows.Controls.TextBlock TBIntro;
        
        #line default
        #line hidden
        
        
        #line 47 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
        internal System.Windows.Controls.TextBox TBLicensePath;
        
        #line default
        #line hidden
        
        
        #line 49 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
        internal System.Windows.Controls.Button BtnSelectLicensePath;
        
        #line default
        #line hidden
        
        
        #line 53 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
        internal System.Windows.Controls.StackPanel ClosePanel;
        
        #line default
        #line hidden
        
        
        #line 57 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
        internal System.Windows.Controls.Button BtImportLicense;
        
        #line default
        #line hidden
        
        
        #line 58 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
        internal System.Windows.Controls.Button BtReacquireLicense;
        
        #line default
        #line hidden
        
        
        #line 59 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
        internal System.Windows.Controls.Button BtLicenseAlreadyImported;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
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
            Inline mFieldBlock = (new StringToInlineConverter() { Container = this }).Transform(Properties.CommonResources.IImportLicenseCtrl_TBIntro_Block);
            this.TBIntro.Inlines.Add(mFieldBlock);
            this.mRnAppName1 = XamlHelper.FindChild<Run>(mFieldBlock, "RnAppName1");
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
            if (isOkay.HasValue && isOkay.Value)
            {
                this.TBLicensePath.Text = dlg.FileName;
            }
        }
        
        protected void BtImportLicense_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            string licenseFullPath = this.TBLicensePath.Text;
            if (!System.IO.File.Exists(licenseFullPath))
            {
                System.Windows.MessageBox.Show(Properties.CommonResources.IImportLicenseCtrl_LicensePathError_Message, Common.Properties.CommonResources.LicenseWindow_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                this.TBLicensePath.Focus();
                return;
            }

            string executablePath = System.IO.Path.Combine(LicenseChecker.GetInstallationPath(this.GetApplicationName()), this.GetOptimizerExecutable());

            // copy license file to "common application data". Create the directories if necessary
            var licenseFileDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), this.GetLicensePathExtension());
            if (!System.IO.Directory.Exists(licenseFileDir))
            {
                System.IO.Directory.CreateDirectory(licenseFileDir);
            }

            var destFile = System.IO.Path.Combine(licenseFileDir, this.GetLicenseFileName());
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
                    System.IO.File.Copy(destFile + "_before_" + DateTime.Now.ToString("yyyy-MM-dd"), destFile, true);
                    System.IO.File.Delete(destFile + "_before_" + DateTime.Now.ToString("yyyy-MM-dd"));
                }
                else
                {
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
            this.mParent.StatusGrid.Children.Add(GetLicenseStatusCtrl());
        }
        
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
                
            LicenseChecker.SetRegistryLicenseState(this.GetApplicationName(), (int)LicenseState.Reacquire);
            this.mParent.StatusGrid.Children.Add(this.GetAcquireLicenseCtrl());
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
            System.Uri resourceLocater = new System.Uri("/CommonRequiredControlsPM;component/licensetool/import/iimportlic" +
                    "ensectrl.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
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
            this.StartPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 2:
            this.TBIntro = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            this.TBLicensePath = ((System.Windows.Controls.TextBox)(target));
            return;
            case 4:
            this.BtnSelectLicensePath = ((System.Windows.Controls.Button)(target));
            
            #line 50 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
            this.BtnSelectLicensePath.Click += new System.Windows.RoutedEventHandler(this.BtnSelectLicensePath_Click);
            
            #line default
            #line hidden
            return;
            case 5:
            this.ClosePanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 6:
            this.BtImportLicense = ((System.Windows.Controls.Button)(target));
            
            #line 57 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
            this.BtImportLicense.Click += new System.Windows.RoutedEventHandler(this.BtImportLicense_Click);
            
            #line default
            #line hidden
            return;
            case 7:
            this.BtReacquireLicense = ((System.Windows.Controls.Button)(target));
            
            #line 58 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
            this.BtReacquireLicense.Click += new System.Windows.RoutedEventHandler(this.BtReacquireLicense_Click);
            
            #line default
            #line hidden
            return;
            case 8:
            this.BtLicenseAlreadyImported = ((System.Windows.Controls.Button)(target));
            
            #line 59 "..\..\..\..\licensetool\import\iimportlicensectrl.xaml"
            this.BtLicenseAlreadyImported.Click += new System.Windows.RoutedEventHandler(this.BtLicenseAlreadyImported_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
