/*
 * Tests the optimizer program and its engine. First it starts the executable under mono to check
 * hardware-ID output and licence refusal. It then runs the optimize path with command-line
 * arguments inside a separate AppDomain, and finally drives single solving units on solutions that
 * start from an initial solution. WriteInput writes a fixed two-order input, optionally with
 * everything placed in one package. Optimize hands the arguments in and reads the result back
 * through domain data. The tests expect no licence file at Lic, except while
 * InvalidLicenceFileIsRefused writes one.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Synoro.Util;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Products.PackagingManager.Optimizer;
using Synoro.Products.PackagingManager.Optimizer.SolvingUnits;
using Xunit;
using InputData = Synoro.Products.PackagingManager.Model.Input.InputData;

namespace PackagingManager.Tests
{
    // One collection with the add-in and common tests: all that start the optimizer share the licence file place, so they must not run in parallel.
    [Collection("LicenceFile")]
    public class OptimizerTests
    {
        // The build folder, not the shadow copy that Assembly.Location names.
        static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PackagingManagerOptimizer.exe");
        /// <summary>
        /// The shared licence location under common application data; WithoutLicenceFileNothingRuns
        /// requires it to be absent.
        /// </summary>
        static readonly string Lic = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "synoro", "PackagingManager", "PMLicense.dat");

        static string NewDir()
        {
            // Each call makes a new folder named by a GUID without hyphens; the folders are not
            // removed afterwards.
            var d = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        // The program as a user starts it: mono PackagingManagerOptimizer.exe ARGS, in folder dir.
        static string Start(string dir, string args)
        {
            // Only standard output is redirected, and it is read to the end before WaitForExit, so
            // the child cannot block on a full pipe while the test waits.
            var psi = new ProcessStartInfo("mono", "\"" + Exe + "\" " + args) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = dir };
            using (var p = Process.Start(psi))
            {
                var o = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                // Trimming drops the final line break, so a single printed line compares directly
                // with the expected text.
                return o.Trim();
            }
        }

        [Fact]
        public void HwIdIsPrintedOrWrittenToFile()
        {
            var dir = NewDir();
            var line = Start(dir, "--hwId");
            Assert.StartsWith("Hardware ID: ", line);
            Assert.DoesNotContain("ERROR", line);
            // Given a file name, the ID goes to the file and nothing is printed; the file must
            // hold exactly the trimmed line, with no trailing line break.
            Assert.Equal("", Start(dir, "--hwId hw.txt"));
            Assert.Equal(line, File.ReadAllText(Path.Combine(dir, "hw.txt")));
        }

        [Theory]
        [InlineData("--licStatus")]
        [InlineData("--features")]
        [InlineData("--input in.json --output out.json")]
        public void WithoutLicenceFileNothingRuns(string args)
        {
            // A precondition for every case: a leftover licence file would change the outcome.
            Assert.False(File.Exists(Lic));
            var dir = NewDir();
            // The input exists, so the optimize case can only fail on the licence, and no output
            // file may appear.
            WriteInput(Path.Combine(dir, "in.json"), false);
            Assert.Equal("License not found.", Start(dir, args));
            Assert.False(File.Exists(Path.Combine(dir, "out.json")));
        }

        [Fact]
        public void InvalidLicenceFileIsRefused()
        {
            var top = Path.GetDirectoryName(Path.GetDirectoryName(Lic));
            // top is the folder above the licence's own folder; made records whether it was
            // missing, so cleanup deletes only folders this test created.
            bool made = !Directory.Exists(top);
            Directory.CreateDirectory(Path.GetDirectoryName(Lic));
            File.WriteAllText(Lic, "not a licence");
            try
            {
                var dir = NewDir();
                WriteInput(Path.Combine(dir, "in.json"), false);
                Assert.Equal("Loading a valid license failed.", Start(dir, "--input in.json --output out.json"));
                Assert.False(File.Exists(Path.Combine(dir, "out.json")));
            }
            finally
            {
                File.Delete(Lic);
                // Recursive, because the licence folder lies below top.
                if (made) Directory.Delete(top, true);
            }
        }

        static void WriteInput(string file, bool withInitialSolution)
        {
            var d = new InputData();
            d.AddPackageType("S", "small", "Box", 100, 400, 300, 300, 1, 30, 10, Direction.Length, false, false, true, true, PositioningType.Any, null, "PT", 1);
            d.AddPackageType("L", "large", "Box", 180, 600, 400, 400, 2, 60, 10, Direction.Length, false, false, true, true, PositioningType.Any, null, "PT", 2);
            d.AddItem("A", "a", 10, 200, 150, 100, 3, "Box", true, true, PositioningType.Rotatable, "IT", 1);
            d.AddItem("B", "b", 10, 300, 200, 150, 5, "Box", true, true, PositioningType.Any, "IT", 2);
            var o1 = d.AddOrder("O1", 1, true, "OR", 1);
            // O1 takes 3 A and 1 B, and O2 takes 2 B: six units, matching the six keys the
            // optimize test expects.
            d.AddItemToOrder(o1, "A", 3, "OR", 1);
            d.AddItemToOrder(o1, "B", 1, "OR", 2);
            var o2 = d.AddOrder("O2", 2, true, "OR", 3);
            d.AddItemToOrder(o2, "B", 2, "OR", 3);
            d.SetArrays();
            d.ComputeReferenceValues();
            if (withInitialSolution)
            {
                // Everything in one large package: the A row, two B beside it, one B on top.
                var init = d.InitialSolution = new InitialSolution(d);
                init.AddPackage("L");
                // The A units sit at x 0, 200 and 400 in the y 0–150 strip, each 200 × 150 × 100.
                for (int i = 0; i < 3; i++) init.AddItem(0, d.Items[0], "O1", i * 200, 0, 0, 200, 150, 100);
                init.AddItem(0, d.Items[1], "O1", 0, 150, 0, 300, 200, 150);
                // Two B units lie side by side at y 150, at x 0 and x 300, and the third stands on
                // the first at z 150.
                init.AddItem(0, d.Items[1], "O2", 300, 150, 0, 300, 200, 150);
                init.AddItem(0, d.Items[1], "O2", 0, 150, 150, 300, 200, 150);
            }
            d.SerializeData(file);
        }

        // What Main does after the licence check, in a domain of its own: the engine seeks solving units in
        // every loaded assembly, and Mono cannot read the WPF ones that other tests load. Answers null if
        // Run failed, else the package types of the run's initial solution if that came from the input.
        static string Optimize(string args)
        {
            // The new domain takes the current setup information, so it resolves assemblies from
            // the same base folder.
            var domain = AppDomain.CreateDomain("optimize", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // A cross-domain callback takes no parameters and returns nothing, so the
                // arguments and the result travel as domain data.
                domain.SetData("args", args);
                domain.DoCallBack(OptimizeHere);
                // Stays null when OptimizeHere returned early, because SetData("result") was never
                // reached.
                return (string)domain.GetData("result");
            }
            finally
            {
                // Unloading in finally discards everything the engine loaded, even when the run
                // threw.
                AppDomain.Unload(domain);
            }
        }

        static void OptimizeHere()
        {
            var optimizer = new Optimizer(true);
            var cl = new CommandLineOptimizer<Solution, InputData>(optimizer, true, false);
            // Registers the two extra options the test runs pass in.
            cl.AddStringParameter("Additional Parameters", "output", "the output filename", optimizer.SetOutputFile, true, "");
            cl.AddBoolParameter("Additional Parameters", "addInitialSolution", "add initial solution from Excel output", optimizer.AddInitialSolution);
            // The arguments are split on single spaces, so no path in them may contain a space.
            if (!cl.Run(((string)AppDomain.CurrentDomain.GetData("args")).Split(' ')))
                return;
            // Falls back to the least invalid solution when there is no best solution.
            var s = optimizer.GetBestSolution() ?? optimizer.GetMinInvalidSolution();
            s.GetOutput().SerializeData(optimizer.OutputFile);
            // Concatenates the package type IDs of the initial solution, or returns an empty
            // string when there is none; the empty string is what tells a finished run apart from
            // a failed one (null).
            AppDomain.CurrentDomain.SetData("result", string.Concat(s.InitialSolution?.Packages.Values.Select(p => p.PackageType.ID) ?? new string[0]));
        }

        [Theory]
        [InlineData("")]
        [InlineData(" --addInitialSolution")]
        public void OptimizePacksEveryItemWithoutViolation(string extra)
        {
            var dir = NewDir();
            var input = Path.Combine(dir, "in.json");
            var output = Path.Combine(dir, "out.json");
            WriteInput(input, extra != "");
            // A fixed iteration count and seed make the run repeatable.
            var s = Optimize("--input " + input + " --output " + output + " --iterations 300 --seed 7" + extra);

            var res = Output.Deserialize(output);
            Assert.Equal(0, res.Invalidity);
            Assert.Empty(res.Violations);
            Assert.All(res.Packages, p => Assert.Contains(p.PackageType.ID, new[] { "S", "L" }));
            // Each unit is keyed by order ID and item ID, such as "O1A", and the sorted keys must
            // equal the six units of the input.
            var packed = res.Packages.SelectMany(p => p.Assignments).OfType<AssignedItem>().Select(a => res.Input.Orders[a.Order].ID + res.Input.Items[a.ItemIndex].ID);
            Assert.Equal(new[] { "O1A", "O1A", "O1A", "O1B", "O2B", "O2B" }, packed.OrderBy(k => k));
            // The run starts from the input's initial solution (one large package) only when asked to.
            Assert.Equal(extra != "" ? "L" : "", s);
        }

        [Theory]
        [InlineData("--input {0}/in.json")]
        [InlineData("--input {0}/missing.json --output {0}/out.json")]
        public void RunEndsWithErrorAndWritesNothing(string args)
        {
            var dir = NewDir();
            WriteInput(Path.Combine(dir, "in.json"), false);
            // The first case has no --output and the second names an input that does not exist; in
            // both, Optimize returns null and in.json is the only file in the folder.
            Assert.Null(Optimize(string.Format(args, dir)));
            Assert.Equal(new[] { "in.json" }, Directory.GetFiles(dir).Select(Path.GetFileName));
        }

        // The solution a run starts from when the input, written and read back, holds an initial solution of
        // one package of the given type, filled by place.
        static Solution StartFromOnePackage(InputData d, string packageType, Action<InitialSolution> place)
        {
            d.SetArrays();
            d.ComputeReferenceValues();
            var init = d.InitialSolution = new InitialSolution(d);
            init.AddPackage(packageType);
            place(init);
            var file = Path.Combine(NewDir(), "in.json");
            d.SerializeData(file);
            var input = InputData.Deserialize(file);
            // Set after reading, so the constructed Solution starts from the one package that
            // place filled.
            input.AddInitialSol = true;
            return new Solution(input);
        }

        [Fact]
        public void AnItemStandingInASpreadPackageIsLaidDown()
        {
            // A box stands 300 high on its 100 x 200 base; laid on its width side it fills the package's floor.
            var d = new InputData();
            d.AddPackageType("P", "spread", "Box", 100, 300, 200, 400, 1, 60, 10, Direction.Length, true, false, true, true, PositioningType.Any, null, "PT", 1);
            d.AddItem("A", "a", 10, 100, 200, 300, 3, "Box", true, true, PositioningType.Any, "IT", 1);
            d.AddItemToOrder(d.AddOrder("O1", 1, true, "OR", 1), "A", 1, "OR", 1);
            // The item is placed with extents 100, 200, 300, standing 300 high.
            var s = StartFromOnePackage(d, "P", init => init.AddItem(0, d.Items[0], "O1", 0, 0, 0, 100, 200, 300));

            Assert.True(new MoveHighItemInSpreadPackageUnit(0, 0).Work(s));
            var a = s.GetPackageArray().Single().Assignments.Single(x => x != null);
            // The 300 side now lies along the length and the height is 100.
            Assert.Equal((300, 200, 100), (a.GetLength(s), a.GetWidth(s), a.GetHeight(s)));
        }

        [Fact]
        public void TypeChangeKeepsThePlacesOfWhatFitsAndMovesTheRest()
        {
            // One large package of four A; the small type takes three where they stand, not the one at x 500.
            var d = new InputData();
            d.AddPackageType("S", "small", "Box", 100, 600, 400, 400, 1, 60, 10, Direction.Length, false, false, true, true, PositioningType.Any, null, "PT", 1);
            d.AddPackageType("L", "large", "Box", 180, 800, 600, 600, 2, 60, 10, Direction.Length, false, false, true, true, PositioningType.Any, null, "PT", 2);
            d.AddItem("A", "a", 10, 300, 200, 150, 3, "Box", true, true, PositioningType.Rotatable, "IT", 1);
            d.AddItemToOrder(d.AddOrder("O1", 1, true, "OR", 1), "A", 4, "OR", 1);
            var kept = new[] { (0, 0, 0), (0, 200, 0), (0, 0, 150) };
            var s = StartFromOnePackage(d, "L", init =>
            {
                foreach (var (x, y, z) in kept.Concat(new[] { (500, 0, 0) }))
                    init.AddItem(0, d.Items[0], "O1", x, y, z, 300, 200, 150);
            });

            // The unit must report a change to the solution.
            Assert.True(new ChangeMaxIdleCapacityPackageTypeUnit(true).Work(s));
            var p = s.GetPackageArray().Single();
            Assert.Equal("S", p.PackageType.ID);
            var places = p.Assignments.Where(a => a != null).Select(a => (a.Location.X, a.Location.Y, a.Location.Z)).ToList();
            // All four units are still placed in the one package.
            Assert.Equal(4, places.Count);
            Assert.Subset(places.ToHashSet(), kept.ToHashSet());
            Assert.False(s.IsIllegal());
            // The package after the change must be legal and free of invalidity.
            Assert.Equal(0, s.Invalidity);
        }
    }
}
