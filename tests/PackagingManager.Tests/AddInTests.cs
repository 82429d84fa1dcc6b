/*
 * Builds workbooks in code, with one sheet and one table per input or output table, and drives
 * TableData over them. Input read from the tables, and output written into them, pass through
 * their serialized files before each next step. Solution and OptimizerWrapper are called directly,
 * without a running optimizer, except in the one test that starts it. Every test gets a fresh
 * Template or derives from one, so nothing is shared between them but the xUnit collection they
 * run in.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Office.Interop.Excel;
using Synoro.Products.Common.Optimizer;
using Synoro.Products.Common.Util;
using Synoro.Products.PackagingManager;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Products.PackagingManager.Optimizer;
using Synoro.Products.PackagingManager.Util;
using Xunit;

namespace PackagingManager.Tests
{
    /// <summary>
    /// The add-in (004) on the Excel stand-in: the Run job's reading of the tables, its writing of
    /// an output and reading that back as an initial solution, and the optimizer's command line.
    /// </summary>
    [Collection("LicenceFile")]
    public class AddInTests
    {
        // A sheet with the table "Table_<name>" at A1: the header row, then these rows.
        static void AddTable(Workbook wb, string name, int columns, params object[][] rows)
        {
            // The table covers only the header row from A1 to the column that
            // ExcelTools.ColumnAdress gives for the count, so it starts with no data rows.
            var sheet = wb.Worksheets.Add();
            sheet.Name = name;
            // Body, AddRows and the tests find each table as "Table_" plus the sheet name, so the
            // two names must stay in step.
            sheet.ListObjects.Add(XlListObjectSourceType.xlSrcRange, sheet.Range["A1", ExcelTools.ColumnAdress(columns) + 1]).Name = "Table_" + name;
            AddRows(wb, name, rows);
        }

        static void AddRows(Workbook wb, string name, params object[][] rows)
        {
            foreach (var row in rows)
            {
                // ListRows.Add appends a row at the table's end, and its Range is that single row,
                // addressed 1-based from its first cell.
                var cells = wb.Worksheets[name].ListObjects["Table_" + name].ListRows.Add().Range;
                // A shorter row leaves the trailing cells empty: the template's package types give
                // 15 values for 16 columns, while the BAG row added later fills the 16th with
                // "Carton".
                for (int c = 0; c < row.Length; c++)
                    ((Range)cells.Cells[1, c + 1]).Value2 = row[c];
            }
        }

        // The template in the default locale: two package types (L unlimited), items A and B, order
        // O1 with 2 x A and 1 x B, order O2 packed alone with 1 x A.
        static Workbook Template()
        {
            var wb = new Application().Workbooks.Add();
            // Column 10 holds 10 for S and nothing for L, which the reader turns into NrUnits 10
            // and int.MaxValue, as asserted in the first test.
            AddTable(wb, "PackageTypes", 16,
                new object[] { "S", "small", "Carton", 250, 600, 400, 400, 1, 25, 10, "LongSide", "No", "No", "Yes", "Rotatable" },
                new object[] { "L", "large", "Carton", 400, 800, 600, 600, 2, 40, null, "LongSide", "No", "No", "Yes", "Rotatable" });
            AddTable(wb, "Items", 10,
                new object[] { "A", "books", 20, 300, 200, 150, 5, "Carton", "Yes", "Any" },
                new object[] { "B", "lamp", 35, 400, 300, 350, 3, "Carton", "No", "Rotatable" });
            // The row with no order ID adds B to O1, so the reader yields "O1:A2B1" and "O2:A1".
            AddTable(wb, "Orders", 5,
                new object[] { "O1", 1, "Yes", "A", 2 },
                new object[] { null, null, null, "B", 1 },
                new object[] { "O2", 2, "No", "A", 1 });
            // Only the value column is filled; the first two values come back as
            // MinRelativeBearingSurface 70 and MaxRelativeWeightFromAbove 100.
            AddTable(wb, "Configuration", 2, new object[] { "", 70 }, new object[] { "", 100 }, new object[] { "", 10 }, new object[] { "", 1 }, new object[] { "", 1 });
            // The output tables are made with headers only, so WriteOutput has tables to fill.
            AddTable(wb, "Output", 11);
            AddTable(wb, "OutputErrors", 3);
            AddTable(wb, "OutputValues", 2);
            return wb;
        }

        /// <summary>
        /// The single cost objective with importance 3 is read back as ImportanceCosts 3.0.
        /// </summary>
        static ObjectivesContainer Objectives() => new ObjectivesContainer { Items = { new ObjectiveItem { ObjectiveName = "Objectives_Costs", Importance = 3 } } };

        /// <summary>
        /// Indices into this range are 1-based from the first data row, not from the sheet.
        /// </summary>
        static Range Body(Workbook wb, string name) => wb.Worksheets[name].ListObjects["Table_" + name].DataBodyRange;

        static InputData Read(Workbook wb)
        {
            // ReadInput gives null on bad data and fills the out values with the table, row,
            // column and message; only the message is used here, to explain a failed assert.
            var input = TableData.ReadInput(wb, Objectives(), out _, out _, out _, out var message);
            Assert.True(input != null, message);
            return input;
        }

        /// <summary>
        /// Passing data through a temporary file checks that the serialized form carries everything
        /// the next step reads.
        /// </summary>
        static T WriteAndRead<T>(T data, System.Func<string, T> read, System.Action<T, string> write)
        {
            var file = Path.GetTempFileName();
            write(data, file);
            return read(file);
        }

        [Fact]
        public void RunReadsTheTablesIntoAValidInput()
        {
            var input = Read(Template());

            Assert.Equal(new[] { "O1:A2B1", "O2:A1" }, input.Orders.Select(o => o.ID + ":" + string.Concat(o.Items.Select(c => c.Item.ID + c.Units))));
            Assert.Equal(new[] { 10, int.MaxValue }, input.PackageTypes.Select(p => p.NrUnits));
            Assert.Equal((Direction.Length, PositioningType.Any, false), (input.PackageTypes[0].PackingDirection, input.Items[0].AvailablePositioning, input.Items[1].AllowsStackingAbove.Value));
            Assert.Equal((70, 100, 3.0), (input.Configuration.MinRelativeBearingSurface, input.Configuration.MaxRelativeWeightFromAbove, input.ImportanceCosts));
        }

        /// <summary>
        /// Each case writes one bad value into a data cell, and expects that cell back as
        /// "sheet|table" with its row and column, e.g. "Up" in column 11 of package type 2.
        /// </summary>
        [Theory]
        [InlineData("Orders", 1, 1, null, "Orders|Table_Orders", 1, 1)]
        [InlineData("PackageTypes", 2, 11, "Up", "PackageTypes|Table_PackageTypes", 2, 11)]
        [InlineData("PackageTypes", 1, 12, "Maybe", "PackageTypes|Table_PackageTypes", 1, 12)]
        [InlineData("Items", 2, 10, "Sideways", "Items|Table_Items", 2, 10)]
        [InlineData("Configuration", 1, 2, null, "Configuration|Table_Configuration", 1, 2)]
        public void RunStopsAtTheCellIsValidBlames(string sheet, int row, int col, string value, string table, int badRow, int badCol)
        {
            var wb = Template();
            Body(wb, sheet)[row, col].Value2 = value;

            Assert.Null(TableData.ReadInput(wb, Objectives(), out var tableName, out var r, out var c, out var message));
            Assert.Equal((table, badRow, badCol), (tableName, r, c));
            Assert.NotEmpty(message);
        }

        // The optimizer's output of the template, through its file as the add-in reads it, written into the workbook.
        static Workbook WithOutput(out Output output, Workbook wb = null)
        {
            wb = wb ?? Template();
            // The input read from the tables is serialized with the flag true and read back before
            // the Solution is built from it, and that solution's output is also round-tripped
            // before it is written into the workbook.
            var solution = new Solution(WriteAndRead(Read(wb), InputData.Deserialize, (i, f) => i.SerializeData(f, true)));
            output = WriteAndRead(solution.GetOutput(), Output.Deserialize, (o, f) => o.SerializeData(f));
            TableData.WriteOutput(wb, output);
            return wb;
        }

        // The socks of order O3 go into a bag, which must go into a carton.
        [Fact]
        public void OutputIsWrittenIntoTheTablesAndReadBackAsInitialSolution()
        {
            var wb = Template();
            // The BAG row's 16th value names the class of package it must go into, and SOCKS names
            // "Bag" as its required packing.
            AddRows(wb, "PackageTypes", new object[] { "BAG", "bag", "Bag", 5, 400, 100, 50, 1, 10, null, "Top", "No", "No", "Yes", "Rotatable", "Carton" });
            AddRows(wb, "Items", new object[] { "SOCKS", "socks", 1, 100, 100, 50, 1, "Bag", "Yes", "Any" });
            AddRows(wb, "Orders", new object[] { "O3", 3, "No", "SOCKS", 4 });
            WithOutput(out var output, wb);
            Assert.Equal(9, wb.Worksheets["Output"].ListObjects["Table_Output"].ListRows.Count);
            // The fifth row of OutputValues matches output.OutputValues[4], the zero-based index
            // of that row.
            Assert.Equal(("OverallCosts", output.OutputValues[4]), ((string)Body(wb, "OutputValues")[5, 1].Value2, (double)Body(wb, "OutputValues")[5, 2].Value2));

            var input = Read(wb);
            // Reading the written output back as an initial solution succeeds and sets
            // AddInitialSol on the input.
            Assert.True(TableData.ReadInitialSolution(wb, input));
            Assert.True(input.AddInitialSol);

            var read = WriteAndRead(input, InputData.Deserialize, (i, f) => i.SerializeData(f, true));
            // The flag is set on the deserialized copy as well before the Solution is built from
            // it.
            read.AddInitialSol = true;
            var s = new Solution(read);
            Assert.False(s.IsIllegal());
            Assert.Empty(s.GetOutput().Violations);
            Assert.Equal(output.Packages.Select(p => p.PackageType.ID).OrderBy(id => id), s.GetPackageArray().Select(p => p.PackageType.ID).OrderBy(id => id));
            var bag = s.GetPackageArray().Single(p => p.PackageType.ID == "BAG");
            Assert.Equal("Carton", s.GetPackage(s.GetAssignedPackage(bag.Index).EnclosingPackageIndex).PackageType.PackageClass.Name);
            var items = new List<AssignedItem>();
            // Starting only from packages that lie in no other package, and recursing into their
            // assignments, reaches items nested at any depth, such as the socks in the bag in a
            // carton.
            foreach (var p in s.GetPackageArray().Where(p => s.GetAssignedPackage(p.Index) == null))
                foreach (var e in p.Assignments)
                    e.AddAllAssignedItemsRecursively(s, items);
            // The expected list follows from the orders: O1 gives two A and one B, O2 one A, O3
            // four SOCKS.
            Assert.Equal(new[] { "A", "A", "A", "B", "SOCKS", "SOCKS", "SOCKS", "SOCKS" }, items.Select(i => read.Items[i.ItemIndex].ID).OrderBy(id => id));
        }

        [Fact]
        public void ElementsThatFindNoPlaceAreWrittenWithTheirViolations()
        {
            var wb = Template();
            Body(wb, "PackageTypes")[1, 9].Value2 = 1;     // no package may carry an item
            Body(wb, "PackageTypes")[2, 9].Value2 = 1;
            WithOutput(out var output, wb);

            // Column 6 of Output is read as one 2-D array, so every row, not just the first, must
            // carry the marker.
            var x = (object[,])Body(wb, "Output").Columns[6].Value2;
            Assert.All(x.Cast<object>(), v => Assert.Equal("TextInvalidOutput", v));
            Assert.NotEmpty(output.Violations);
            // OutputErrors row r pairs with violation r: column 2 must name item A or B and column
            // 3 that violation's type.
            var errors = Enumerable.Range(1, output.Violations.Count).Select(r => Body(wb, "OutputErrors")[r, 2].Value2 + ":" + Body(wb, "OutputErrors")[r, 3].Value2);
            Assert.All(errors.Zip(output.Violations, (e, v) => (e, v)), p => Assert.Matches("^[AB]:" + p.v.Type + "$", p.e));
        }

        /// <summary>
        /// Each case overwrites one column of the first Output row of a valid written output, and
        /// reading it back must then fail and leave InitialSolution null.
        /// </summary>
        [Theory]
        [InlineData(3, "X")]                    // an unknown package type
        [InlineData(4, "O9")]                   // an unknown order
        [InlineData(6, "TextInvalidOutput")]    // an element that was not placed
        [InlineData(9, 999)]                    // an extent that is no side of the item
        public void OutputRowsThatDoNotFitTheInputGiveNoInitialSolution(int col, object value)
        {
            var wb = WithOutput(out _);
            Body(wb, "Output")[1, col].Value2 = value;
            var input = Read(wb);

            Assert.False(TableData.ReadInitialSolution(wb, input));
            Assert.Null(input.InitialSolution);
        }

        /// <summary>
        /// AbsoluteUri gives the file URL of a file in the test's output folder, the form
        /// LoadMasterData takes.
        /// </summary>
        static string FileUrl(string path) => new System.Uri(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, path)).AbsoluteUri;

        [Fact]
        public void LoadMasterDataWritesTheChosenEntriesIntoTheTables()
        {
            var wb = Template();
            // With these arguments only the chosen entries end up in the tables: the template's
            // O1, O2, S and L are gone afterwards.
            Assert.True(TableData.LoadMasterData(wb, FileUrl("example-input.json"), false, false, false, false,
                new[] { "PT-L" }, new[] { "ITEM-A", "ITEM-B" }, new[] { "O-1001" }));

            var input = Read(wb);
            Assert.Equal(new[] { "O-1001:ITEM-A2ITEM-B1" }, input.Orders.Select(o => o.ID + ":" + string.Concat(o.Items.Select(c => c.Item.ID + c.Units))));
            var pt = input.PackageTypes.Single();
            Assert.Equal(("PT-L", 400, 800, 2, 40, 5, Direction.Length, PositioningType.Rotatable), (pt.ID, pt.CostsPerUnit, pt.Length, pt.Weight, pt.MaxWeight, pt.NrUnits, pt.PackingDirection, pt.AvailablePositioning));
            Assert.Equal(new[] { "ITEM-A:Any:True", "ITEM-B:Rotatable:False" }, input.Items.Select(i => i.ID + ":" + i.AvailablePositioning + ":" + i.AllowsStackingAbove));
            Assert.Equal((1, 2, "Carton"), (input.Orders[0].DischargePriority, input.Orders[0].Items.Count, input.Items[1].RequiredPacking.Name));
        }

        [Fact]
        public void LoadMasterDataFromAnUnreadableUrlLeavesTheTables()
        {
            var wb = Template();
            // An unreadable source makes LoadMasterData return false before it changes any table,
            // so the template's orders stay.
            Assert.False(TableData.LoadMasterData(wb, FileUrl("missing.json"), true, true, true, true, new string[0], new string[0], new string[0]));
            Assert.Equal(new[] { "O1", "O2" }, Read(wb).Orders.Select(o => o.ID));
        }

        [Fact]
        public void RunStartsTheOptimizerFromTheAddInsOptimizerFolder()
        {
            using (var files = new DataFiles())
            {
                // With default settings and no licence, the started optimizer must report a
                // licence error, and its output is shown if it does not.
                var wrapper = new OptimizerWrapper(files, new PlannerSettings());
                CommonTests.Run(wrapper);
                Assert.True(wrapper.LicenseError, wrapper.ProcessOutput);
                Assert.Contains("License not found.", wrapper.ProcessOutput);
            }
        }

        /// <summary>
        /// Exposes the protected ComposeCommandLine and sets the licence-only flag that the wrapper
        /// reads from mCheckLicenseOnly.
        /// </summary>
        class Wrapper : OptimizerWrapper
        {
            public Wrapper(DataFiles files, PlannerSettings settings, bool licenseOnly) : base(files, settings) { mCheckLicenseOnly = licenseOnly; }

            public string CommandLine => ComposeCommandLine();
        }

        /// <summary>
        /// {0} and {1} are filled with the DataFiles names; Runtime 20 is passed unchanged as
        /// --time 20, and the licence-only case drops the files and the flag.
        /// </summary>
        [Theory]
        [InlineData(false, false, "--input \"{0}\" --output \"{1}\" --time 20")]
        [InlineData(true, false, "--input \"{0}\" --output \"{1}\" --time 20 --addInitialSolution")]
        [InlineData(true, true, "--licStatus")]
        public void OptimizerGetsTheFilesTheRuntimeAndTheInitialSolutionFlag(bool addInitialSol, bool licenseOnly, string expected)
        {
            using (var files = new DataFiles())
            {
                var settings = new PlannerSettings { Runtime = 20, AddInitialSol = addInitialSol };
                Assert.Equal(string.Format(expected, files.InputFileName, files.OutputFileName), new Wrapper(files, settings, licenseOnly).CommandLine);
            }
        }
    }
}
