/*
 * Shows whether the licence of an application's optimizer program is valid, as a view placed in a
 * main licence control's StatusGrid. The constructor builds the invalid-licence text, then checks
 * the executable under the application's installation path and shows either the valid panel with
 * message, time and features or the invalid panel with the import button. That button swaps this
 * view for the import control and stores the Import state.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using Synoro.Products.Common.Util;

namespace Synoro.Products.Common.LicenseTool {
    
    
    /// <summary>
    /// ILicenseStatusCtrl
    /// </summary>
    public abstract partial class ILicenseStatusCtrl : System.Windows.Controls.UserControl {
        
        /// <summary>
        /// The main licence control whose StatusGrid holds this view; the import button replaces
        /// the grid's children through it.
        /// </summary>
        protected IMainLicenseCtrl mParent;
        
        private System.Windows.Documents.Hyperlink mHLMailTo;
        
        protected abstract string GetApplicationName();

        protected abstract string GetOptimizerExecutable();

        protected abstract IImportLicenseCtrl GetImportLicenseCtrl();

        public ILicenseStatusCtrl(IMainLicenseCtrl wnd)
        {
            this.mParent = wnd;
            // Must run before any named element such as TBInvalidLicense is touched, since those
            // are null until then.
            this.InitializeComponent();
            Inline mFieldBlock = (new StringToInlineConverter() { Container = this }).Transform(Properties.CommonResources.ILicenseStatusCtrl_InvalidLicense_Block);
            this.TBInvalidLicense.Inlines.Add(mFieldBlock);
            // The resource text must contain an element named HLMailTo, because the next lines set
            // its text target.
            this.mHLMailTo = XamlHelper.FindChild<Hyperlink>(mFieldBlock, "HLMailTo");
            // The abstract getters run from the base constructor, before any derived constructor
            // body, so overrides cannot rely on fields that body sets.
            this.TBAppName.Text = GetApplicationName();
            this.mHLMailTo.NavigateUri = new System.Uri(string.Format("mailto:sales@licensing.example?subject=synoro {0} - {1}", GetApplicationName(), Properties.CommonResources.ProductiveLicense));

            string executablePath = System.IO.Path.Combine(LicenseChecker.GetInstallationPath(this.GetApplicationName()),this.GetOptimizerExecutable());
            string message;
            // On success the out message carries the licence details shown below.
            if (LicenseChecker.CheckLicense(executablePath, out message))
            {
                // visible valid panel
                this.ValidPanel.Visibility = System.Windows.Visibility.Visible;

                // split returned message
                message = message.Replace("\r", "");
                // Dropping carriage returns first makes both CRLF and LF text split at LF:
                // "A\r\nB" gives ["A", "B"].
                string[] split = message.Split('\n');

                // set values
                this.TBValidMessage.Text = split[0];
                // The message is expected to hold at least two lines: the first is the message,
                // the second the time.
                this.TBValidTime.Text = split[1];

                // query the executable for registered features
                List<int> features = LicenseChecker.GetRegisteredFeatures(executablePath);
                if (features.Count > 0)
                {
                    var featureMessage = "Included additional features: ";
                    bool first = true;
                    // The first flag keeps the separator off the front. Features [1, 4] with the
                    // default description give "Included additional features: 1, 4".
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

        /// <summary>
        /// By default a feature shows as its number; derived classes may map numbers to names.
        /// </summary>
        protected virtual string GetFeatureDescription(int flag)
        {
            return flag.ToString();
        }

        protected void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            // Opens the link itself, and marking the event handled stops it routing further.
            Common.Util.HyperlinkNavigator.Open(e.Uri.AbsoluteUri);
            e.Handled = true;
        }


        /// <summary>
        /// Clears the grid first so the import control is its only child; the stored Import state
        /// makes the main control start there next time.
        /// </summary>
        protected void BtImportLicense_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // remove all controls
            this.mParent.StatusGrid.Children.Clear();
                
            // open import control
            LicenseChecker.SetRegistryLicenseState(this.GetApplicationName(), (int)LicenseState.Import);
            this.mParent.StatusGrid.Children.Add(this.GetImportLicenseCtrl());
        }
    }
}
