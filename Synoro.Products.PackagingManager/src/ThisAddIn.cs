using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Excel;
using Synoro.Products.PackagingManager.UI;
using Excel = Microsoft.Office.Interop.Excel;

namespace Synoro.Products.PackagingManager
{
    /// <summary>
    /// The add-in. Excel loads it through the VSTO runtime, which creates it with its factory and
    /// the running application, asks it for its ribbon and calls ThisAddIn_Shutdown before
    /// unloading it. Every workbook gets its own ContainerData.
    /// </summary>
    public class ThisAddIn
    {
        private readonly Dictionary<Excel.Workbook, ContainerData> mContainers = new Dictionary<Excel.Workbook, ContainerData>();

        public ThisAddIn(ApplicationFactory factory, Excel.Application application)
        {
            Application = application;
            Globals.Factory = factory;
            Globals.ThisAddIn = this;
        }

        internal Excel.Application Application { get; }

        internal CustomTaskPaneCollection CustomTaskPanes { get; } = new CustomTaskPaneCollection();

        /// <summary>
        /// The ribbon with the add-in's buttons.
        /// </summary>
        public IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new PMRibbon();
        }

        /// <summary>
        /// The data of the workbook with its own settings. They are made on first use, from a
        /// ribbon button of the workbook's window, so the visualization pane is bound to that
        /// window.
        /// </summary>
        internal ContainerData GetContainerData(Excel.Workbook workbook)
        {
            if (!mContainers.TryGetValue(workbook, out var data))
            {
                data = new ContainerData(new PlannerSettings()) { Workbook = workbook };
                mContainers.Add(workbook, data);
            }
            return data;
        }

        /// <summary>
        /// Stops the optimizers still running and deletes their files.
        /// </summary>
        public void ThisAddIn_Shutdown()
        {
            foreach (var data in mContainers.Values)
            {
                data.OptWrapper?.StopOptimizer(true);
                data.Files?.Dispose();
            }
        }
    }

    /// <summary>
    /// The add-in and the factory of the VSTO objects, for the code that is not handed them.
    /// </summary>
    internal static class Globals
    {
        internal static ThisAddIn ThisAddIn { get; set; }

        internal static ApplicationFactory Factory { get; set; }
    }
}
