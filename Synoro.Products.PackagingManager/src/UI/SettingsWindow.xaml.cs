/*
 * Lets the user edit a PlannerSettings object's runtime and initial-solution flag, plus the
 * client-server URL and encrypted-transfer choice. The constructor copies the current values into
 * the controls, and OK_Click writes them back, so nothing changes until OK is pressed. Closing the
 * window only hides it, so the same instance can be shown again. The two parallel-count handlers
 * reject any value whose product with the other count exceeds the processor count. The key-pair
 * button writes two RSA key pairs next to the add-in assembly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Synoro.Products.Common.UI;
using Synoro.Products.PackagingManager.Properties;
using Synoro.Products.PackagingManager.Util;
using Synoro.Products.PackagingManager.Util.UI;
using Synoro.Security;

namespace Synoro.Products.PackagingManager.UI
{
    public partial class SettingsWindow : synoroWindow
    {
        /// <summary>
        /// Holds the same object the caller passed in; OK_Click changes it in place rather than
        /// making a copy.
        /// </summary>
        public PlannerSettings Settings { get; private set; }

        /// <summary>
        /// Processor count read once in the constructor; it sets the spinner maxima and the limit
        /// used by both value-changed handlers.
        /// </summary>
        private int mNumberOfCores;
        private Boolean mIsClientServerEnabled;


        public SettingsWindow(PlannerSettings settings)
        {
            InitializeComponent();

            SizeToContent = SizeToContent.Height;

            mNumberOfCores = System.Environment.ProcessorCount;
            // The maxima are set before any values are loaded, so a single spinner can never
            // exceed the core count.
            ParallelOptimizersUpDown.Maximum = mNumberOfCores;
            ParallelSolvingUnitsUpDown.Maximum = mNumberOfCores;

            Settings = settings;
            TimeUpDown.Value = settings.Runtime;
            AddInitialSolution.IsChecked = settings.AddInitialSol;

            ActivateClientServerSettings();

            // Binding to the window itself lets the XAML bind to members such as Settings.
            DataContext = this;

            // The following settings are not supported, so hide them now.

            var LPoolSize = (Label)LogicalTreeHelper.FindLogicalNode(GridOptimization, "LPoolSize");
            // The pool-size, parallel, temp-file and CSV controls are removed from the grid one by
            // one. The fields for these controls still exist, so DefaultButton_Click can still set
            // their values.
            GridOptimization.Children.Remove(LPoolSize);

            var PoolSizeUpDown = (NumericUpDown)LogicalTreeHelper.FindLogicalNode(GridOptimization, "PoolSizeUpDown");
            GridOptimization.Children.Remove(PoolSizeUpDown);

            LPoolSize = (Label)LogicalTreeHelper.FindLogicalNode(GridOptimization, "LMaxPoolSize");
            GridOptimization.Children.Remove(LPoolSize);

            PoolSizeUpDown = (NumericUpDown)LogicalTreeHelper.FindLogicalNode(GridOptimization, "MaxPoolSizeUpDown");
            GridOptimization.Children.Remove(PoolSizeUpDown);

            LPoolSize = (Label)LogicalTreeHelper.FindLogicalNode(GridOptimization, "LParallelOpt");
            GridOptimization.Children.Remove(LPoolSize);

            PoolSizeUpDown = (NumericUpDown)LogicalTreeHelper.FindLogicalNode(GridOptimization, "ParallelOptimizersUpDown");
            GridOptimization.Children.Remove(PoolSizeUpDown);

            LPoolSize = (Label)LogicalTreeHelper.FindLogicalNode(GridOptimization, "LParallelSU");
            GridOptimization.Children.Remove(LPoolSize);

            PoolSizeUpDown = (NumericUpDown)LogicalTreeHelper.FindLogicalNode(GridOptimization, "ParallelSolvingUnitsUpDown");
            GridOptimization.Children.Remove(PoolSizeUpDown);

            var TempFilesCheck = (CheckBox)LogicalTreeHelper.FindLogicalNode(GridOptimization, "TempFilesCheck");
            GridOptimization.Children.Remove(TempFilesCheck);

            var CsvButton = (Button)LogicalTreeHelper.FindLogicalNode(GridOptimization, "CsvButton");
            GridOptimization.Children.Remove(CsvButton);

            var CsvDirTextBox = (TextBox)LogicalTreeHelper.FindLogicalNode(GridOptimization, "CsvDirTextBox");
            GridOptimization.Children.Remove(CsvDirTextBox);
        }

        private void ActivateClientServerSettings()
        {
            // The flag is set to true right before it is tested, so the tab is always filled from
            // the stored values.
            mIsClientServerEnabled = true;

            if (mIsClientServerEnabled)
            {
                TBServerUrl.Text = Util.ClientServer.GetServerUrl();
                // The stored encryption setting is an integer; only 1 counts as on, and the
                // key-pair button is enabled only in that case.
                var enabletransfer = Util.ClientServer.GetUseEncryptedClientServerTransfer() == 1;
                CBUseEncryptedTransfer.IsChecked = enabletransfer;
                BtCreateKeyPairs.IsEnabled = enabletransfer;
            }
            else
                TabClientServer.Visibility = Visibility.Collapsed;
        }

        private void DefaultButton_Click(object sender, RoutedEventArgs e)
        {
            TimeUpDown.Value = 10;
            PoolSizeUpDown.Value = 100;
            MaxPoolSizeUpDown.Value = 2000;
            ParallelOptimizersUpDown.Value = 1;
            ParallelSolvingUnitsUpDown.Value = 0;
        }

        /// <summary>
        /// Cancelling the close and hiding instead keeps the window and its control state alive for
        /// the next time it is shown.
        /// </summary>
        private void SettingsWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
            Visibility = Visibility.Hidden;
        }

        private void ParallelOptimizersUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The old value is null only on the first assignment, so that case is never checked.
            // Example with 4 cores: 3 optimizers × 2 solving units = 6, which is more than 4, so
            // the message appears and the value goes back to the old one.
            if (e.OldValue != null && (Int32)e.NewValue * ParallelSolvingUnitsUpDown.Value > mNumberOfCores)
            {
                MessageBox.Show(String.Format(Synoro.Products.PackagingManager.Properties.Resources.MsgBox_NrCores_Exceeded, mNumberOfCores), "synoro Packaging Manager", MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                // Reverting the value raises this handler again, but the old product was already
                // within the limit, so no second message appears.
                ParallelOptimizersUpDown.Value = (Int32)e.OldValue;
            }
        }

        private void ParallelSolvingUnitsUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The same product check runs from the other side: 2 solving units × 3 optimizers on 4
            // cores is rejected and reverted.
            if (e.OldValue != null && (Int32)e.NewValue * ParallelOptimizersUpDown.Value > mNumberOfCores)
            {
                ParallelSolvingUnitsUpDown.Value = (Int32)e.OldValue;
                MessageBox.Show(String.Format(Synoro.Products.PackagingManager.Properties.Resources.MsgBox_NrCores_Exceeded, mNumberOfCores), "synoro Packaging Manager", MessageBoxButton.OK,
                            MessageBoxImage.Hand);
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Only the runtime and the initial-solution flag are written back to Settings; the
            // hidden pool and parallel values are not saved.
            Settings.Runtime = TimeUpDown.Value;
            Settings.AddInitialSol = AddInitialSolution.IsChecked.Value;
            if (mIsClientServerEnabled)
            {
                ClientServer.SetServerUrl(TBServerUrl.Text);
                ClientServer.SetUseEncryptedClientServerTransfer(CBUseEncryptedTransfer.IsChecked.Value);
            }

            DialogResult = true;
        }

        private void CBUseEncryptedTransfer_CheckedChanged(object sender, RoutedEventArgs e)
        {
            BtCreateKeyPairs.IsEnabled = CBUseEncryptedTransfer.IsChecked.Value;
        }

        private void BtCreateKeyPairs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var settings = Synoro.Products.PackagingManager.Properties.Settings.Default;
                // The key files are placed in the folder of the running assembly, which is
                // resolved from its CodeBase URI. The file names come from the application
                // settings.
                var dir = System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                string pubkeyfile = System.IO.Path.Combine(dir, settings.DataImportPublicKeyFile);
                string privkeyfile = System.IO.Path.Combine(dir, settings.DataImportPrivateKeyFile);
                // The import pair is generated first and the export pair second, each with a
                // 2048-bit key. If the second call throws, the first pair's files stay on disk and
                // the error is shown in a message box.
                GenericCrypt.GenerateRSAKeyPair(2048, pubkeyfile, privkeyfile, "synoro Packaging Manager");

                pubkeyfile = System.IO.Path.Combine(dir, settings.DataExportPublicKeyFile);
                privkeyfile = System.IO.Path.Combine(dir, settings.DataExportPrivateKeyFile);
                GenericCrypt.GenerateRSAKeyPair(2048, pubkeyfile, privkeyfile, "synoro Packaging Manager");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "synoro Packaging Manager", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
