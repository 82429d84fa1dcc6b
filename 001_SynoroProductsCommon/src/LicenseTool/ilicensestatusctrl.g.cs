#pragma warning disable 1591

using System.Collections.Generic;
using System.Windows.Documents;
using Synoro.Products.Common.Util;

namespace Synoro.Products.Common.LicenseTool {
    
    
    /// <summary>
    /// ILicenseStatusCtrl
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
    public abstract partial class ILicenseStatusCtrl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #line 25 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        protected IMainLicenseCtrl mParent;
        
        #line default
        #line hidden
        
        #line 36 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        private System.Windows.Documents.Hyperlink mHLMailTo;
        
        #line default
        #line hidden
        
        
        #line 30 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        internal System.Windows.Controls.TextBlock TBAppName;
        
        #line default
        #line hidden
        
        
        #line 34 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        internal System.Windows.Controls.StackPanel ValidPanel;
        
        #line default
        #line hidden
        
        
        #line 38 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        internal System.Windows.Controls.TextBlock TBValidMessage;
        
        #line default
        #line hidden
        
        
        #line 39 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        internal System.Windows.Controls.TextBlock TBValidTime;
        
        #line default
        #line hidden
        
        
        #line 40 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        internal System.Windows.Controls.TextBlock TBFeatures;
        
        #line default
        #line hidden
        
        
        #line 48 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        internal System.Windows.Controls.StackPanel InvalidPanel;
        
        #line default
        #line hidden
        
        
        #line 52 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        internal System.Windows.Controls.TextBlock TBInvalidLicense;
        
        #line default
        #line hidden
        
        
        #line 57 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        internal System.Windows.Controls.StackPanel ClosePanel;
        
        #line default
        #line hidden
        
        
        #line 61 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
        internal System.Windows.Controls.Button BtImportLicense;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        protected abstract string GetApplicationName();

        protected abstract string GetOptimizerExecutable();

        protected abstract IImportLicenseCtrl GetImportLicenseCtrl();

        public ILicenseStatusCtrl(IMainLicenseCtrl wnd)
        {
            this.mParent = wnd;
            this.InitializeComponent();
            Inline mFieldBlock = (new StringToInlineConverter() { Container = this }).Transform(Properties.CommonResources.ILicenseStatusCtrl_InvalidLicense_Block);
            this.TBInvalidLicense.Inlines.Add(mFieldBlock);
            this.mHLMailTo = XamlHelper.FindChild<Hyperlink>(mFieldBlock, "HLMailTo");
            this.TBAppName.Text = GetApplicationName();
            this.mHLMailTo.NavigateUri = new System.Uri(string.Format("mailto:sales@licensing.example?subject=synoro {0} - {1}", GetApplicationName(), Properties.CommonResources.ProductiveLicense));

            string executablePath = System.IO.Path.Combine(LicenseChecker.GetInstallationPath(this.GetApplicationName()),this.GetOptimizerExecutable());
            string message;
            if (LicenseChecker.CheckLicense(executablePath, out message))
            {
                // visible valid panel
                this.ValidPanel.Visibility = System.Windows.Visibility.Visible;

                // split returned message
                message = message.Replace("\r", "");
                string[] split = message.Split('\n');

                // set values
                this.TBValidMessage.Text = split[0];
                this.TBValidTime.Text = split[1];

                // query the executable for registered features
                List<int> features = LicenseChecker.GetRegisteredFeatures(executablePath);
                if (features.Count > 0)
                {
                    var featureMessage = "Included additional features: ";
                    bool first = true;
                    foreach (var feature in features)
                    {
                        if(!first)
                        {
                            featureMessage += ", ";
                        }
                        featureMessage += this.GetFeatureDescription(feature).ToString();
                        first = false;
                    }
                    this.TBFeatures.Text = featureMessage;
                }
                else
                {
                    this.TBFeatures.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                // visible invalid panel
                this.InvalidPanel.Visibility = System.Windows.Visibility.Visible;
                
                // visible import button
                this.BtImportLicense.Visibility = System.Windows.Visibility.Visible;
            }
        }

        protected virtual string GetFeatureDescription(int flag)
        {
            return flag.ToString();
        }

        protected void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Common.Util.HyperlinkNavigator.Open(e.Uri.AbsoluteUri);
            e.Handled = true;
        }


        protected void BtImportLicense_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // remove all controls
            this.mParent.StatusGrid.Children.Clear();
                
            // open import control
            LicenseChecker.SetRegistryLicenseState(this.GetApplicationName(), (int)LicenseState.Import);
            this.mParent.StatusGrid.Children.Add(this.GetImportLicenseCtrl());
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
            System.Uri resourceLocater = new System.Uri("/CommonRequiredControlsPM;component/licensetool/import/ilicenses" +
                    "tatusctrl.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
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
            this.TBAppName = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 2:
            this.ValidPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 3:
            this.TBValidMessage = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 4:
            this.TBValidTime = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 5:
            this.TBFeatures = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 6:
            this.InvalidPanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 7:
            this.TBInvalidLicense = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 8:
            this.ClosePanel = ((System.Windows.Controls.StackPanel)(target));
            return;
            case 9:
            this.BtImportLicense = ((System.Windows.Controls.Button)(target));
            
            #line 62 "..\..\..\..\licensetool\import\ilicensestatusctrl.xaml"
            this.BtImportLicense.Click += new System.Windows.RoutedEventHandler(this.BtImportLicense_Click);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
