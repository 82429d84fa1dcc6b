/*
 * Checks the packaging model: validation, JSON round trips of input and output, solution
 * construction and scoring, initial solutions, placement inside a package, and free-space layer
 * bookkeeping. BuildInput supplies two package types, two items and two orders, and its parameters
 * let a test introduce an unknown or duplicate ID. WriteAndRead fills the arrays and reference
 * values, serializes, and reads the data back, so every solution is built from deserialized input.
 * PackageWithALayerOnA places one item by hand so that the later tests can probe where a second
 * element may go.
 */
using System;
using System.IO;
using System.Linq;
using Synoro.Products.Globalization;
using Synoro.Products.PackagingManager.Model;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Xunit;

namespace PackagingManager.Tests
{
    public class ModelTests
    {
        /// <summary>
        /// A locale with an entry for every template key, each mapped to its own name, so IsValid
        /// can look up any message.
        /// </summary>
        static readonly TemplateLocale Locale = new TemplateLocale(Enum.GetNames(typeof(TemplateKeys)).ToDictionary(k => k, k => k));

        // Order O1: 2 x A and 1 x lineItem (rows 1, 2); order O2, packed alone: 1 x A (row 3).
        static InputData BuildInput(string lineItem = "B", string secondItemId = "B")
        {
            var input = new InputData();
            input.AddPackageType("S", "small", "Carton", 250, 600, 400, 400, 1, 25, 10, Direction.Length, false, false, true, true, PositioningType.Rotatable, null, "PT|Table_PackageTypes", 1);
            input.AddPackageType("L", "large", "Carton", 400, 800, 600, 600, 2, 40, 5, Direction.Length, false, false, true, true, PositioningType.Rotatable, null, "PT|Table_PackageTypes", 2);
            input.AddItem("A", "books", 20, 300, 200, 150, 5, "Carton", true, true, PositioningType.Any, "It|Table_Items", 1);
            input.AddItem(secondItemId, "lamp", 35, 400, 300, 350, 3, "Carton", true, false, PositioningType.Rotatable, "It|Table_Items", 2);
            // AddOrder returns the order object that AddItemToOrder takes.
            var o1 = input.AddOrder("O1", 1, true, "Or|Table_Orders", 1);
            input.AddItemToOrder(o1, "A", 2, "Or|Table_Orders", 1);
            // lineItem lets a test order an item that is not in the items table ("X"), or A a
            // second time within O1.
            input.AddItemToOrder(o1, lineItem, 1, "Or|Table_Orders", 2);
            input.AddItemToOrder(input.AddOrder("O2", 2, false, "Or|Table_Orders", 3), "A", 1, "Or|Table_Orders", 3);
            return input;
        }

        static InputData WriteAndRead(InputData input, Action<InputData> before = null)
        {
            // Arrays and reference values are set up before the callback runs, so a callback that
            // builds an initial solution from input.Items sees the finished input, and what it
            // adds is serialized with the input.
            input.SetArrays();
            input.ComputeReferenceValues();
            before?.Invoke(input);
            var file = Path.GetTempFileName();
            input.SerializeData(file);
            return InputData.Deserialize(file);
        }

        [Fact]
        public void InputIsCheckedWrittenAndReadBack()
        {
            var input = BuildInput();
            // The validation message is passed as the assertion's failure text.
            Assert.True(input.IsValid(Locale, out _, out _, out _, out var message), message);
            var read = WriteAndRead(input);
            Assert.Equal(new[] { "A", "B" }, read.Items.Select(i => i.ID));
            // Each order is rendered as ID, a colon, then item ID plus units for each line; for
            // example, O1 with 2 A and 1 B gives "O1:A2B1".
            Assert.Equal(new[] { "O1:A2B1", "O2:A1" }, read.Orders.Select(o => o.ID + ":" + string.Concat(o.Items.Select(c => c.Item.ID + c.Units))));
            // After reading, the order line refers to the very instance in Items, so the
            // references are restored rather than duplicated.
            Assert.Same(read.Items[0], read.Orders[1].Items[0].Item);
        }

        [Theory]
        [InlineData("X", "B", "Or|Table_Orders", "The item is not in the items table.")]
        [InlineData("A", "B", "Or|Table_Orders", "\"A\" is used more than once.")]
        [InlineData("B", "A", "It|Table_Items", "Item id \"A\" is used more than once.")]
        public void InvalidInputNamesTableRowAndMessage(string lineItem, string secondItemId, string table, string expected)
        {
            // Every case is reported at row 2: the second order row when the line item is bad, or
            // the second item row when an item ID repeats.
            Assert.False(BuildInput(lineItem, secondItemId).IsValid(Locale, out var tableName, out var row, out _, out var message));
            Assert.Equal((table, 2, expected), (tableName, row, message));
        }

        [Fact]
        public void SolutionPlacesEveryItemAndItsOutputIsReadBack()
        {
            // Building the Solution already places all four units (2 A and 1 B in O1, 1 A in O2).
            var s = new Solution(WriteAndRead(BuildInput()));
            Assert.Equal(4, s.GetPackageArray().Sum(p => p.NrAssignments));
            s.Update();
            Assert.Equal(0, s.Invalidity);
            Assert.False(double.IsNaN(s.Value) || double.IsInfinity(s.Value));
            var file = Path.GetTempFileName();
            s.GetOutput().SerializeData(file);
            var output = Output.Deserialize(file);
            Assert.Equal(4, output.Packages.Sum(p => p.Assignments.Count));
            // Every package has a non-null ID that no other package shares: the number of distinct
            // non-null IDs equals the package count.
            Assert.Equal(output.Packages.Count, output.Packages.Select(p => p.ID).Distinct().Count(id => id != null));
            Assert.All(output.Packages, p => Assert.NotEmpty(p.Orders));
            // The serialized output carries a companion input file next to it, holding both
            // orders.
            Assert.Equal(2, InputData.Deserialize(file + "-input.json").Orders.Length);
        }

        [Fact]
        public void InitialSolutionReachesTheSolutionThroughTheInputFile()
        {
            var read = WriteAndRead(BuildInput(), input =>
            {
                var init = new InitialSolution(input);
                init.AddPackage("L");
                init.AddPackage("L");
                // Arguments are package index, item, order, x, y, z and the three extents; the two
                // A units lie at x 0 and x 300, and the lamp at y 200.
                init.AddItem(0, input.Items[0], "O1", 0, 0, 0, 300, 200, 150);
                init.AddItem(0, input.Items[0], "O1", 300, 0, 0, 300, 200, 150);
                init.AddItem(0, input.Items[1], "O1", 0, 200, 0, 400, 300, 350);
                init.AddItem(1, input.Items[0], "O2", 0, 0, 0, 300, 200, 150);
                input.InitialSolution = init;
            });
            // Set only after reading, so the solution starts from the two L packages of the
            // initial solution.
            read.AddInitialSol = true;
            var s = new Solution(read);
            Assert.False(s.IsIllegal());
            Assert.Equal(new[] { "L", "L" }, s.GetPackageArray().Select(p => p.PackageType.ID));
        }

        [Fact]
        public void RepeatedUpdatesCountAPositioningErrorOnceAndKeepTheHash()
        {
            var s = new Solution(WriteAndRead(BuildInput()));
            // The lamp may only turn about the vertical; tipping it is a positioning error.
            s.AssignedElements.OfType<AssignedItem>().First(a => a.ItemIndex == 1).SetPositioning(Direction.Height, Direction.Width, Direction.Length);
            // A second Update must neither add the positioning error again nor change the hash.
            s.Update();
            var invalidity = s.Invalidity;
            var hash = s.ComputeHashValue();
            s.Update();
            Assert.True(invalidity >= 1);
            Assert.Equal(invalidity, s.Invalidity);
            Assert.Equal(hash, s.ComputeHashValue());
        }

        [Fact]
        public void OverweightIsTheLoadAboveEachMaximum()
        {
            var s = new Solution(WriteAndRead(BuildInput()));
            foreach (var pt in s.Input.PackageTypes)
                pt.MaxWeight = 0;
            s.Update();
            // 18 is three A units at 5 and the lamp at 3 (the value after each item's dimensions
            // in BuildInput); the packages' own values are not part of it.
            Assert.Equal(3 * 5 + 3, s.Overweight);
        }

        // Package P holds A (400 x 400 x 100) at its origin, which opens a layer at Z 100 over A.
        // B (300 x 300 x 150) and the package type Q (200 x 400 x 300) may not be stacked.
        static (Solution, Package) PackageWithALayerOnA()
        {
            var input = new InputData();
            input.AddPackageType("P", "p", "Carton", 100, 600, 400, 400, 1, 100, 5, Direction.Length, false, false, true, true, PositioningType.Any, null, "PT", 1);
            input.AddPackageType("Q", "q", "Carton", 100, 200, 400, 300, 1, 100, 5, Direction.Length, false, false, false, true, PositioningType.Any, null, "PT", 2);
            input.AddItem("A", "a", 1, 400, 400, 100, 1, "Carton", true, true, PositioningType.Any, "It", 1);
            input.AddItem("B", "b", 1, 300, 300, 150, 1, "Carton", false, true, PositioningType.Any, "It", 2);
            var o1 = input.AddOrder("O1", 1, true, "Or", 1);
            input.AddItemToOrder(o1, "A", 1, "Or", 1);
            input.AddItemToOrder(o1, "B", 1, "Or", 2);
            var s = new Solution(WriteAndRead(input));
            // The package is made and filled by hand, so A's position at the origin is fixed
            // rather than chosen by the solution.
            var p = new Package(s.Input.PackageTypes[0]);
            s.AddPackage(p);
            p.AddAssignment(new AssignedItem(0, 0, new Location(0, 0, 0)), s, false);
            return (s, p);
        }

        [Fact]
        public void ARaisedLayerThatRefusesAnElementIsSkippedForTheGround()
        {
            var (s, p) = PackageWithALayerOnA();
            // B fits beside A only tipped onto its length side, and Q fits there as it stands.
            var b = new AssignedItem(1, 0, new Location(0, 0, 0));
            // B tipped onto its 150 side ends at 400 + 150 = 550 within the 600 length, whereas
            // its 300 side would reach 700; the layer on A refuses B, so the spot is found on the
            // ground.
            Assert.True(p.CanInsertItem(b, out var loc, s, true, true, true));
            Assert.Equal((400, 0, 0, 150), (loc.X, loc.Y, loc.Z, b.GetLength(s)));
            // Q's 200 length at x 400 ends exactly at 600.
            Assert.True(p.CanInsertPackage(new Package(s.Input.PackageTypes[1]), out loc, s));
            Assert.Equal((400, 0, 0), (loc.X, loc.Y, loc.Z));
        }

        [Fact]
        public void ACopyMadeAfterClearOrdersStillStacksOnItsLayers()
        {
            var (s, p) = PackageWithALayerOnA();
            // With mixed discharge priorities forbidden, stacking on a layer depends on the
            // priority the layer records.
            s.Input.Configuration.AllowDifferentDischargePriorityStacking = false;
            p.ClearOrders();
            // The copy is taken after ClearOrders, so it must still carry the layer's priority.
            var copy = new Package(p);
            // A second A fits only on the layer over the first, which holds its discharge priority.
            Assert.True(copy.CanInsertItem(new AssignedItem(0, 0, new Location(0, 0, 0)), out var loc, s));
            // The ground offers no room, since a second A would end at 400 + 400 = 800 > 600, so Z
            // 100 is the top of the first A.
            Assert.Equal((0, 0, 100), (loc.X, loc.Y, loc.Z));
        }

        [Theory]
        [InlineData(300, 0, true)]
        [InlineData(0, 200, true)]
        [InlineData(299, 0, false)]
        [InlineData(100, 150, false)]
        public void LayerTakesItemsBesideButNotOverAnother(int x, int y, bool fits)
        {
            // The package floor runs from (0, 0) to (800, 600); rectangles are given by their
            // corner coordinates.
            var layer = new FreeSpaceLayer(600) { PackageArea = new Rectangle(0, 0, 800, 600) };
            layer.AddItemToArea(new Rectangle(0, 0, 300, 200), layer.Occupied);
            // A 300 × 200 item fits directly beside the occupied 0–300 × 0–200 block at x 300 or y
            // 200; at x 299 it overlaps by one unit, and at (100, 150) it overlaps both ways.
            Assert.Equal(fits, layer.CanInsertItem(300, 200, 100, new Location(x, y, 0)));
            // GetInsertArea yields rectangles of allowed origins, with inclusive bounds, and must
            // agree with CanInsertItem.
            Assert.Equal(fits, layer.GetInsertArea(300, 200, 100).Any(r => r.X1 <= x && x <= r.X2 && r.Y1 <= y && y <= r.Y2));
        }

        [Fact]
        public void RemovingPartOfAFragmentFreesExactlyThatPart()
        {
            var layer = new FreeSpaceLayer(600) { PackageArea = new Rectangle(0, 0, 800, 600) };
            layer.AddItemToArea(new Rectangle(0, 0, 300, 200), layer.Occupied);
            layer.AddItemToArea(new Rectangle(300, 0, 500, 200), layer.Occupied);
            layer.RemoveItemFromArea(new Rectangle(100, 50, 200, 150), layer.Occupied);
            // 480000 − 100000 (the two fragments, 500 × 200) + 10000 (the freed 100 × 100) =
            // 390000.
            Assert.Equal(800 * 600 - 500 * 200 + 100 * 100, layer.Area);
            Assert.True(layer.CanInsertItem(100, 100, 10, new Location(100, 50, 0)));
            // Starting one unit left, at x 99, reaches back into the still-occupied part.
            Assert.False(layer.CanInsertItem(100, 100, 10, new Location(99, 50, 0)));
        }
    }
}
