/*
 * Supplies the ribbon to Excel. The markup comes from an embedded resource, and texts come from
 * the product's resources with the common ones as fallback. Each button handler works on the
 * ContainerData of the workbook active at the moment of the click, which ThisAddIn creates on
 * first use.
 */
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Synoro.Products.Common.Properties;
using Synoro.Products.PackagingManager.Properties;
using Synoro.Products.PackagingManager.UI;
using Synoro.Products.PackagingManager.Util.UI;

namespace Synoro.Products.PackagingManager
{
    /// <summary>
    /// The add-in's ribbon: its markup is the embedded PMRibbon.xml, and each button calls the job
    /// of the active workbook.
    /// </summary>
    [ComVisible(true)]
    public class PMRibbon : IRibbonExtensibility
    {
        /// <summary>
        /// The ribbon ID is ignored, so every request gets the same markup; the resource name must
        /// match the embedded file, because a missing resource gives a null stream and the reader
        /// throws.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            using (var stream = typeof(PMRibbon).Assembly.GetManifestResourceStream("Synoro.Products.PackagingManager.PMRibbon.xml"))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// The product's buttons are labelled by PMRibbon_Label_&lt;id&gt;, the common ones by
        /// CommonRibbon_&lt;id&gt;_Label.
        /// </summary>
        public string GetLabel(IRibbonControl control)
        {
            // For the Id Run the lookup tries PMRibbon_Label_Run first and, only when that key is
            // missing, CommonRibbon_Run_Label.
            return Resources.ResourceManager.GetString("PMRibbon_Label_" + control.Id, Resources.Culture)
                ?? CommonResources.ResourceManager.GetString("CommonRibbon_" + control.Id + "_Label", CommonResources.Culture);
        }

        public string GetScreentip(IRibbonControl control)
        {
            return Resources.ResourceManager.GetString("PMRibbon_Screentip_" + control.Id, Resources.Culture)
                ?? CommonResources.ResourceManager.GetString("CommonRibbon_" + control.Id + "_Screentip", CommonResources.Culture);
        }

        private static ContainerData ActiveData
        {
            // Resolved on each access rather than cached, so switching workbooks switches the data
            // the buttons act on.
            get { return Globals.ThisAddIn.GetContainerData(Globals.ThisAddIn.Application.ActiveWorkbook); }
        }

        public void OnRun(IRibbonControl control)
        {
            ActiveData.Run();
        }

        public void OnSettings(IRibbonControl control)
        {
            new SettingsWindow(ActiveData.Settings).ShowDialog();
        }

        public void OnInstructions(IRibbonControl control)
        {
            new HelpWindow().ShowDialog();
        }

        public void OnLoadMasterData(IRibbonControl control)
        {
            var window = new LoadServerDataWindow();
            // ShowDialog gives null, false or true; only a confirmed dialog loads data.
            if (window.ShowDialog() == true)
                ActiveData.LoadMasterData(window);
        }

        public void OnVisualize(IRibbonControl control, bool pressed)
        {
            // Fetched once so that the flag and the panel belong to the same workbook's data.
            var data = ActiveData;
            data.TBVisualizationVisibility = pressed;
            data.VisualizationPanel.Visible = pressed;
        }

        public void OnLicense(IRibbonControl control)
        {
            new LicenseWindow().ShowDialog();
        }
    }
}
