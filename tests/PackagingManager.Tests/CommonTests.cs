/*
 * Exercises the optimizer-process wrapper and the Excel helper functions. The wrapper tests hand a
 * Settings subclass (which names the executable) and a Wrapper subclass (which composes the
 * argument string) to Run, which blocks until the wrapper raises OnFinished. RunMarked starts
 * /usr/bin/env with a RUN variable set to the temporary data folder, so that the command and any
 * children it leaves behind can be found through /proc and killed afterwards. The Excel tests
 * build a workbook with a Data sheet and a Table_Data table, then check column-letter conversion,
 * cell parsing, table validation, text translation and intersection handling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Excel;
using Synoro.Products.Common;
using Synoro.Products.Common.Optimizer;
using Synoro.Products.Common.Util;
using Xunit;

namespace PackagingManager.Tests
{
    /// <summary>
    /// The common library (002): the optimizer-process wrapper with its data files, and the Excel
    /// helpers on the in-memory Excel stand-in.
    /// </summary>
    [Collection("LicenceFile")]
    public class CommonTests
    {
        /// <summary>
        /// By default the wrapper is pointed at the optimizer that sits in the test output folder;
        /// SetDefaults is empty, so no defaults are applied.
        /// </summary>
        private class Settings : AbstractPlannerSettings
        {
            /// <summary>
            /// A public field, so that object initializers can send a run to another program, such
            /// as /usr/bin/env or a file that does not exist.
            /// </summary>
            public string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PackagingManagerOptimizer.exe");

            protected override string GetProgramGUID() => "{00000000-0000-0000-0000-000000000000}";

            public override string GetOptimizerExe() => Exe;

            protected override void SetDefaults() { }
        }

        /// <summary>
        /// Lets a test replace the whole argument string while leaving the rest of the wrapper
        /// unchanged.
        /// </summary>
        private class Wrapper : AbstractOptimizerWrapper
        {
            public string Args;

            public Wrapper(DataFiles files, AbstractPlannerSettings settings) : base(files, settings) { }

            /// <summary>
            /// When Args is null, both paths are quoted, giving "&lt;input&gt;" --output
            /// "&lt;output&gt;"; the licence test looks for this --output text in ProcessOutput.
            /// </summary>
            protected override string ComposeCommandLine() =>
                Args ?? "\"" + DataFiles.InputFileName + "\" --output \"" + DataFiles.OutputFileName + "\"";
        }

        /// <summary>
        /// Subscribes before StartOptimizer, so a run that finishes at once still sets the event.
        /// It then waits at most 60 seconds, failing the test on expiry, and returns the completion
        /// arguments the handler stored.
        /// </summary>
        internal static RunWorkerCompletedEventArgs Run(AbstractOptimizerWrapper wrapper)
        {
            RunWorkerCompletedEventArgs result = null;
            var done = new ManualResetEventSlim();
            // result is assigned before Set, so it is already filled in when Wait returns true.
            wrapper.OnFinished += (s, e) => { result = e; done.Set(); };
            wrapper.StartOptimizer();
            Assert.True(done.Wait(60000));
            return result;
        }

        // The running processes whose environment names the marker (Linux /proc).
        private static int[] Processes(string marker) => Directory.GetDirectories("/proc")
            .Where(d => int.TryParse(Path.GetFileName(d), out _) && Read(Path.Combine(d, "environ")).Contains(marker))
            .Select(d => int.Parse(Path.GetFileName(d))).ToArray();

        /// <summary>
        /// Returns an empty string when a /proc entry has vanished or cannot be read (for example a
        /// process that exited after the listing, or one owned by another user), so the scan skips
        /// it instead of throwing.
        /// </summary>
        private static string Read(string file)
        {
            try { return File.ReadAllText(file); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { return ""; }
        }

        // Runs the command through env as the optimizer, with the data folder as a marker in its environment,
        // checks the wrapper, and then ends whatever the run left.
        private static void RunMarked(int startupTime, string command, Action<Wrapper, string> check)
        {
            using (var files = new DataFiles())
            {
                // With env as the executable, the argument string becomes env's own arguments:
                // RUN="<folder>" is added to the environment, and the command then runs with it
                // and passes it on to its children.
                var wrapper = new Wrapper(files, new Settings { Exe = "/usr/bin/env", Runtime = 0 })
                {
                    // For the timeout test this gives RUN="<temp folder>" sleep 30.
                    StartupTime = startupTime, Args = "RUN=\"" + files.TempDir + "\" " + command
                };
                try
                {
                    Run(wrapper);

                    check(wrapper, files.TempDir);
                }
                finally
                {
                    // Runs even when Run or the check threw, killing every process whose
                    // environment still carries the folder, so a failed test does not leave a
                    // sleeping process behind.
                    foreach (var id in Processes(files.TempDir))
                        System.Diagnostics.Process.GetProcessById(id).Kill();
                }
            }
        }

        /// <summary>
        /// Starts the real optimizer with the default settings; the refusal surfaces as flags and
        /// log text, not as an Error in the completion arguments.
        /// </summary>
        [Fact]
        public void Wrapper_RunsTheOptimizer_AndReportsItsLicenceRefusal()
        {
            using (var files = new DataFiles())
            {
                var wrapper = new Wrapper(files, new Settings());
                int outputs = 0;
                // The counter is incremented atomically because the handler may run on a thread
                // other than the test's.
                wrapper.OnOutputAvailable += (s, e) => Interlocked.Increment(ref outputs);

                Assert.Null(Run(wrapper).Error);

                Assert.True(wrapper.LicenseError);
                Assert.False(wrapper.OptimizationSuccess);
                Assert.Contains("--output \"" + files.OutputFileName, wrapper.ProcessOutput);
                // The optimizer's refusal text has to reach the wrapper's log file.
                Assert.Contains("License not found.", File.ReadAllText(files.LogFileName));
                Assert.True(outputs > 0);
            }
        }

        [Fact]
        public void Wrapper_KillsARunThatOutlivesItsTimeout()
        {
            // The optimizer refuses the licence at once here, so a program that runs until it is
            // ended stands in for a long run.
            RunMarked(500, "sleep 30", (wrapper, marker) =>
            {
                // TimeoutError holds the startup time when the wrapper cut the run short, here
                // 500; the error-stream test expects 0 when no timeout struck.
                Assert.Equal(500, wrapper.TimeoutError);
                Assert.False(wrapper.OptimizationSuccess);
                // Allows two seconds for the marked processes to disappear, which shows the
                // wrapper itself ended sleep before the finally block's cleanup.
                Assert.True(SpinWait.SpinUntil(() => Processes(marker).Length == 0, 2000));
            });
        }

        [Fact]
        public void Wrapper_ReadsTheErrorStream_SoALoudOptimizerEnds()
        {
            // 200 KB on the error stream fill its pipe unless the wrapper reads it.
            RunMarked(10000, "sh -c \"head -c 200000 /dev/zero >&2\"", (wrapper, marker) =>
            {
                // With ten seconds to spare the writer finishes, and a normal exit counts as
                // success even though nothing useful is written.
                Assert.Equal(0, wrapper.TimeoutError);
                Assert.True(wrapper.OptimizationSuccess);
            });
        }

        [Fact]
        public void Wrapper_ReportsAnOptimizerThatCannotStart()
        {
            using (var files = new DataFiles())
            {
                // The executable path names a file that is never created, so the process cannot
                // start; Run still returns and reports the failure through Error.
                var wrapper = new Wrapper(files, new Settings { Exe = Path.Combine(files.TempDir, "missing.exe") });

                Assert.NotNull(Run(wrapper).Error);
                Assert.False(wrapper.OptimizationSuccess);
            }
        }

        [Fact]
        public void DataFiles_LieInTheirTempFolder_WhichDisposeRemoves()
        {
            // Not wrapped in using, because the test calls Dispose itself and then checks that the
            // folder is gone.
            var files = new DataFiles();
            // Includes the output file's -input.json companion, which ModelTests shows being
            // written next to a serialized output.
            var names = new[] { files.InputFileName, files.OutputFileName, files.SolvingUnitStatisticsCsvFileName, files.LogFileName, files.OutputFileName + "-input.json" };
            foreach (var name in names)
            {
                Assert.Equal(files.TempDir, Path.GetDirectoryName(name));
                // Writing every file makes the folder non-empty, so Dispose has to remove its
                // contents as well.
                File.WriteAllText(name, "{}");
            }

            files.Dispose();

            Assert.False(Directory.Exists(files.TempDir));
        }

        /// <summary>
        /// Columns use letters A to Z with no zero digit: 27 = 1·26 + 1 gives AA, 702 = 26·26 + 26
        /// gives ZZ, and 703 carries over to AAA.
        /// </summary>
        [Theory]
        [InlineData(1, "A")]
        [InlineData(26, "Z")]
        [InlineData(27, "AA")]
        [InlineData(52, "AZ")]
        [InlineData(702, "ZZ")]
        [InlineData(703, "AAA")]
        public void ColumnAdress_AndColumnNumber_AreInverse(int column, string letters)
        {
            Assert.Equal(letters, ExcelTools.ColumnAdress(column));
            Assert.Equal(column, ExcelTools.ColumnNumber(letters));
        }

        /// <summary>
        /// Rows and columns are zero-based: B3 gives row 2, column 1, and az10 shows that lower
        /// case is accepted, with AZ = 52 giving column 51 and row 9. IsCorrectColumn takes the
        /// same zero-based column.
        /// </summary>
        [Theory]
        [InlineData("B3", 2, 1)]
        [InlineData("az10", 9, 51)]
        public void GetCell_GivesZeroBasedRowAndColumn(string cell, int row, int column)
        {
            ExcelTools.GetCell(cell, out var r, out var c);

            Assert.Equal((row, column), (r, c));
            Assert.True(ExcelTools.IsCorrectColumn(cell, column));
            Assert.False(ExcelTools.IsCorrectColumn(cell, column + 1));
        }

        // A workbook whose sheet "Data" has the table "Table_Data" at A1 with these columns and data rows.
        private static Microsoft.Office.Interop.Excel.Application Workbook(int columns, int rows)
        {
            var app = new Microsoft.Office.Interop.Excel.Application();
            var sheet = app.Workbooks.Add().Worksheets[1];
            sheet.Name = "Data";
            // The range runs from A1 to the last column letter on row rows + 1, so row 1 is the
            // header and there are rows data rows; for example, (3, 5) gives A1:C6.
            sheet.ListObjects.Add(XlListObjectSourceType.xlSrcRange, sheet.Range["A1", ExcelTools.ColumnAdress(columns) + (rows + 1)]).Name = "Table_Data";
            return app;
        }

        [Theory]
        [InlineData("Table_Data", 3, true, "")]
        [InlineData("Table_Data", 4, false, "Table_Data must have 4 columns")]
        [InlineData("Table_Other", 3, false, "Table_Other on the sheet Data is missing")]
        public void IsTableValid_ChecksTheTableAndItsColumnCount(string table, int columns, bool valid, string message)
        {
            // In the valid case the expected message is empty, and Contains with an empty string
            // always holds.
            Assert.Equal(valid, ExcelTools.IsTableValid(Workbook(3, 5), "Data", table, columns, out var text));
            Assert.Contains(message, text);
        }

        [Fact]
        public void UpdateColumns_AndUpdateCell_TranslateTextsAndLeaveOtherValues()
        {
            // A one-column table whose three data rows, A2 to A4, hold a text, a number and a
            // boolean.
            var sheet = Workbook(1, 3).Workbooks[1].Worksheets[1];
            sheet.Range["A2"].Value2 = "Ja";
            sheet.Range["A3"].Value2 = 3.5;
            sheet.Range["A4"].Value2 = true;
            var translate = new Dictionary<string, string> { { "Ja", "Yes" } };

            // Both helpers are run over the same range; only "Ja" is a key in the dictionary, so
            // 3.5 and true must come through unchanged.
            ExcelTools.UpdateColumns(sheet.Range["A2", "A4"], translate, 1);
            ExcelTools.UpdateCell(sheet.Range["A2", "A4"], translate, 2, 1);

            Assert.Equal(new object[] { "Yes", 3.5, true }, new object[] { sheet.Range["A2"].Value2, sheet.Range["A3"].Value2, sheet.Range["A4"].Value2 });
        }

        [Fact]
        public void CheckIntersection_UnderAnEmptyTableAwayFromColumnA_KeepsItsRowAndSelectsItsColumn()
        {
            var app = new Microsoft.Office.Interop.Excel.Application();
            var sheet = app.Workbooks.Add().Worksheets[1];
            // The table spans C1 to E1, a header row only, and is wrapped as a VSTO list object,
            // the form CheckIntersection takes.
            var table = new Microsoft.Office.Tools.Excel.ApplicationFactory().GetVstoObject(sheet.ListObjects.Add(XlListObjectSourceType.xlSrcRange, sheet.Range["C1", "E1"]));
            sheet.Range["E2"].Value2 = "kept";
            sheet.Range["G2"].Value2 = "cleared";

            // E2 lies under the table's last column and G2 is outside it; afterwards E2 keeps its
            // value, G2 is cleared, and the selection is C2, the table's first column on the same
            // row.
            ExcelTools.CheckIntersection(app, sheet, table, null, sheet.Range["E2"], new List<Range>(), null);
            ExcelTools.CheckIntersection(app, sheet, table, null, sheet.Range["G2"], new List<Range>(), null);

            Assert.Equal(("kept", (string)null), ((string)sheet.Range["E2"].Value2, (string)sheet.Range["G2"].Value2));
            Range selected = app.Selection;
            Assert.Equal((2, 3), (selected.Row, selected.Column));
        }

        /// <summary>
        /// Data rows must equal columns minus one, and there must be at least minColumns columns:
        /// (4, 3, 2) is valid, (4, 4, 2) has one row too many, and (2, 1, 3) has the right row
        /// count but too few columns.
        /// </summary>
        [Theory]
        [InlineData(4, 3, 2, true)]
        [InlineData(4, 4, 2, false)]
        [InlineData(2, 1, 3, false)]
        public void IsMatrixTableValid_WantsOneDataRowPerColumnButTheFirst(int columns, int rows, int minColumns, bool valid)
        {
            Assert.Equal(valid, ExcelTools.IsMatrixTableValid(Workbook(columns, rows), "Data", "Table_Data", minColumns, out var text));
            // The message text is empty exactly when the table is valid.
            Assert.Equal(valid, text == "");
        }
    }
}
