/*
 * Holds the state kept for one workbook and builds its visualization task pane. The constructor
 * first creates the pane, then stores the settings, then fills the objective list with defaults
 * and marks the workbook as unsaved-free. The pane nests a PackageCtrl inside an ElementHost
 * inside a WinForms UserControl, and that UserControl becomes a custom task pane of the window
 * that is active at creation. A size handler on the pane keeps it at or above a minimum size, but
 * only when the host process reports a product major version of 14 or lower, or when that version
 * cannot be read.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools;
using Synoro.Products.Common.Optimizer;
using Synoro.Products.PackagingManager.Model;
using Synoro.Products.PackagingManager.Optimizer;
using Synoro.Products.PackagingManager.PackageVisualization.UI;
using Synoro.Products.PackagingManager.Properties;
using Synoro.Products.Common.UI;
using Synoro.Products.PackagingManager;
using System.Windows.Forms.Integration;
using System.Diagnostics;

namespace Synoro.Products.PackagingManager.UI
{
    /// <summary>
    /// Data that are kept on a workbook basis
    /// </summary>
    public partial class ContainerData
    {
        public Microsoft.Office.Interop.Excel.Workbook Workbook;
        public OptimizerWrapper OptWrapper;
        public DataFiles Files;
        public RunWindow RunWindow;
        public ObjectivesContainer Objectives;

        /// <summary>
        /// Outermost control of the visualization pane; it holds VisHost, which in turn hosts
        /// PackageView.
        /// </summary>
        public UserControl VisUserCtrlHost { get; set; }
        public ElementHost VisHost { get; private set; }
        public PackageCtrl PackageView { get; private set; }

        /// <summary>
        /// Whether the Visualization taskpane should be visible or not
        /// </summary>
        public bool TBVisualizationVisibility { get; set; }

        public UserControl DistUserCtrlHost { get; set; }
        public ElementHost DistHost { get; private set; }

        /// <summary>
        /// Whether the Distance taskpane should be visible or not
        /// </summary>
        public bool TBDistancesVisibility { get; set; }

        public PlannerSettings Settings { get; set; }

        /// <summary>
        /// Whether the workbook has any modifications that are not yet saved
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// The pane is created before Settings is assigned, so pane setup cannot rely on Settings.
        /// </summary>
        public ContainerData(PlannerSettings settings)
        {
            CreateVisualizationPane();

            Settings = settings;
            UpdateObjectives();

            IsDirty = false;
        }

        /// <summary>
        /// Replaces Objectives with a new container on every call, so any importances set on the
        /// previous list are dropped. It adds seven objectives, all with importance 1.0, and only
        /// the similarity-to-initial-solution entry is marked not visible.
        /// </summary>
        public void UpdateObjectives()
        {
            Objectives = new ObjectivesContainer();
            Objectives.Items.Add(new ObjectiveItem { Importance = 1.0, ObjectiveName = TemplateKeys.Objectives_Costs.ToString() });
            Objectives.Items.Add(new ObjectiveItem { Importance = 1.0, ObjectiveName = TemplateKeys.Objectives_ImportanceKeepOrdersTogether.ToString() });
            Objectives.Items.Add(new ObjectiveItem { Importance = 1.0, ObjectiveName = TemplateKeys.Objectives_ImportanceDischargePriority.ToString() });
            Objectives.Items.Add(new ObjectiveItem { Importance = 1.0, ObjectiveName = TemplateKeys.Objectives_ImportanceItemAllocation.ToString() });
            Objectives.Items.Add(new ObjectiveItem { Importance = 1.0, ObjectiveName = TemplateKeys.Objectives_ImportanceOrderGrouping.ToString() });
            Objectives.Items.Add(new ObjectiveItem { Importance = 1.0, ObjectiveName = TemplateKeys.Objectives_ImportanceSimToInitialSol.ToString(), Visible = false });
            Objectives.Items.Add(new ObjectiveItem { Importance = 1.0, ObjectiveName = TemplateKeys.Objectives_ImportanceRelativeFillRate.ToString() });
        }

        ~ContainerData()
        {
        }

        #region VisualizationInitialization

        /// <summary>
        /// PackageView must exist before it is made the host's Child. The pane is bound to the
        /// window that is active at this moment.
        /// </summary>
        public void CreateVisualizationPane() // Create a packageview and the associated taskpane
        {
            PackageView = new PackageCtrl();
            VisHost = new ElementHost();
            VisHost.Dock = DockStyle.Fill;
            VisUserCtrlHost = new UserControl();
            VisUserCtrlHost.Controls.Add(VisHost);
            VisHost.Child = PackageView;
            // The pane title comes from the resource string, and the pane attaches to the
            // currently active Excel window.
            VisualizationPanel = Globals.ThisAddIn.CustomTaskPanes.Add(VisUserCtrlHost, Resources.PMRibbon_Label_TbPMVisualize, Globals.ThisAddIn.Application.ActiveWindow);
            // The handler is attached to SizeChanged of the hosted control, not of the pane
            // itself.
            VisualizationPanel.Control.SizeChanged += new EventHandler(OnVisualizationPanelSizeChanged);
            VisualizationPanel.DockPositionChanged += VisualizationPanel_DockPositionChanged;
        }

        private void VisualizationPanel_DockPositionChanged(object sender, EventArgs e)
        {
            _ = VisualizationPanel.DockPosition;
        }

        private void OnVisualizationPanelSizeChanged(object sender, EventArgs e)
        {
            CheckPanelSize(VisualizationPanel);
        }

        /// <summary>
        /// Any process with a major version above 14 returns before any resizing.
        /// </summary>
        private void CheckPanelSize(CustomTaskPane pane)
        {
            try
            {
                var version = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
                if (version.ProductMajorPart > 14)
                {
                    return;
                }
            }
            catch
            {
                // ignore exception and keep workaround in this case
            }
            // Enforces a minimum of 1000 wide by 800 high, the height only when not docked at a side.
            // Resizing raises SizeChanged again, but then neither check fires, so the handler stops
            // after one extra round.
            if (pane.DockPosition != Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionLeft
                && pane.DockPosition != Microsoft.Office.Core.MsoCTPDockPosition.msoCTPDockPositionRight
                && pane.Height < 800) pane.Height = 800;
            // Example: at width 600 this sets 1000. The SizeChanged event that follows then finds
            // 1000 not below 1000 and changes nothing.
            if (pane.Width < 1000) pane.Width = 1000;
        }

        #endregion
    }
}
