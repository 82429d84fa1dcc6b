using System.ComponentModel;
using System.IO;
using System.Windows;
using Microsoft.Office.Tools;
using Synoro.Products.Common.Optimizer;
using Synoro.Products.Common.Properties;
using Synoro.Products.Common.UI;
using Synoro.Products.Common.Util;
using Synoro.Products.PackagingManager.Model;
using Synoro.Products.PackagingManager.Optimizer;
using Synoro.Products.PackagingManager.PackageVisualization.Data;
using Synoro.Products.PackagingManager.Util;
using Resources = Synoro.Products.PackagingManager.Properties.Resources;

namespace Synoro.Products.PackagingManager.UI
{
    public partial class ContainerData
    {
        private const string ApplicationName = "synoro Packaging Manager";

        /// <summary>
        /// The task pane that shows the visualization beside the workbook's window.
        /// </summary>
        public CustomTaskPane VisualizationPanel { get; private set; }

        /// <summary>
        /// Asks before the chosen master data from the server replaces the entries in the tables,
        /// then tells whether it could be loaded.
        /// </summary>
        public void LoadMasterData(LoadServerDataWindow choice)
        {
            if (MessageBox.Show(Resources.MsgBox_LoadMasterData_Text, ApplicationName, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            if (TableData.LoadMasterData(Workbook, ClientServer.GetServerUrl(), choice.AllEntries, choice.AllPackageTypes, choice.AllItems, choice.AllOrders,
                choice.PackageTypes, choice.Items, choice.Orders))
                MessageBox.Show(Resources.MsgBox_LoadMasterDataSuccessfully_Text, ApplicationName, MessageBoxButton.OK, MessageBoxImage.Information);
            else
                MessageBox.Show(Resources.MsgBox_LoadMasterDataProblem_Text, ApplicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Reads the workbook's tables into an input and starts the optimizer on it; the run window
        /// is shown until it has finished.
        /// </summary>
        public void Run()
        {
            if (OptWrapper != null && OptWrapper.IsOptimizerRunning)
                return;

            var input = TableData.ReadInput(Workbook, Objectives, out var tableName, out var row, out var col, out var message);
            if (input == null)
            {
                ExcelTools.ViewErrorMessage(Workbook.Application, Globals.Factory, ApplicationName, tableName, message, row, col);
                return;
            }
            if (Settings.AddInitialSol && !TableData.ReadInitialSolution(Workbook, input) &&
                MessageBox.Show(Resources.InitialSolution_ImportProblem, ApplicationName, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;
            Util.TableUtils.DeleteDataInOutputTable(Workbook);
            Util.TableUtils.DeleteDataInErrorsTable(Workbook);

            Files?.Dispose();
            Files = new DataFiles();
            input.SerializeData(Files.InputFileName, true);
            // The optimizer is told to use an initial solution only when the input has one.
            OptWrapper = new OptimizerWrapper(Files, new PlannerSettings(Settings) { AddInitialSol = input.AddInitialSol });
            OptWrapper.OnFinished += OnOptimizerFinished;
            RunWindow = new RunWindow();
            RunWindow.OnCancel += (sender, e) =>
            {
                OptWrapper.StopOptimizer(true);
                RunWindow.Close();
            };
            RunWindow.StartAndShow(OptWrapper.Timeout);
            OptWrapper.StartOptimizer();
        }

        /// <summary>
        /// Shows a licence error or a timeout; otherwise writes the output into the workbook and
        /// hands it to the visualization.
        /// </summary>
        private void OnOptimizerFinished(object sender, RunWorkerCompletedEventArgs e)
        {
            RunWindow.SetPreparingMessage();
            try
            {
                if (OptWrapper.LicenseError)
                {
                    MessageBox.Show(OptWrapper.ProcessOutput, CommonResources.LicenseWindow_Title, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                if (OptWrapper.TimeoutError != 0)
                {
                    MessageBox.Show(Resources.MsgBox_OptimizationTermationResult_Text, ApplicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                if (!File.Exists(Files.OutputFileName))
                {
                    MessageBox.Show(Resources.MsgBox_NoResultDelivered_Text, ApplicationName, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return;
                }
                var output = Model.Output.Output.Deserialize(Files.OutputFileName);
                TableData.WriteOutput(Workbook, output);
                PackageView.Data = DataConverter.Convert(output,
                    ProgramGlobals.Instance.GetCurrentLocale().GetValue(TemplateKeys.Visualization_Filter_Hull.ToString()));
            }
            finally
            {
                RunWindow.Close();
            }
        }
    }
}
