/*
 * Holds one candidate packing plan for a search over solutions: packages keyed by Guid, a per-type
 * package count and a flat list of assigned elements. The constructor first tries the plan given
 * in the input and keeps it only if it is legal. Otherwise it builds one greedily with
 * CreateInitialSolution, which fills packages through AddItemsIfPossible. The copy constructor
 * clones packages for the search to change. Update must run after any change: it drops empty
 * packages, re-evaluates every package and folds costs, error counts and weighted soft-constraint
 * terms into Value, Invalidity and the cached hash. GetOutput runs Update once more with an error
 * list and turns the packages into output records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using InputData = Synoro.Products.PackagingManager.Model.Input.InputData;
using Synoro.Util;

namespace Synoro.Products.PackagingManager.Model.Output
{
    /// <summary>
    /// Value is a negated weighted cost, so a larger Value, closer to zero, is better; an
    /// Invalidity above zero marks a plan that breaks hard rules.
    /// </summary>
    public class Solution : Core.Solution<InputData>
    {
        /// <summary>
        /// Rebuilt from scratch in each Update from package positions and counts; ComputeHashValue
        /// returns it without recomputing, so it is stale between a change and the next Update.
        /// </summary>
        private uint mHashValue;
        /// <summary>
        /// Cost parts are summed per package in Update and then scaled: packing costs and idle
        /// capacity by 1/100, voidage by 1e-15.
        /// </summary>
        private double mPackingCosts;
        private double mHandlingCosts;
        private double mVoidage;
        private double mIdleCapacity;
        private double mOverallCosts;
        private double mAllocationValue;
        private double mDischargePriorityValue;
        private double mImmediateDischargePriorityValue;
        private double mOrderGroupingValue;
        private double mDiffToInitialSolValue;
        /// <summary>
        /// Weighted mean fill rate, and the mean per-type spread between the best and worst filled
        /// package, both set by ComputeFillRates.
        /// </summary>
        private double mRelativeFillRate;
        private double mRelativeFillRateBalanced;
        /// <summary>
        /// Number of packages holding at least one invisible assignment, counted in Update;
        /// GetPackageArray(bool) sizes its result from it.
        /// </summary>
        private int mNrInvisiblePackages;

        private double                              mWeightDistribution;
        private double                              mDischargePriorityObserved;
        public int[] NrItemTypes;

        /// <summary>
        /// Packages in use per package type index; AddPackage raises it, RemovePackage lowers it,
        /// and both the greedy builder and Update compare it with each type's NrUnits stock.
        /// </summary>
        public int[] PackageCount { get; private set; }
        public Dictionary<Guid, Package> Packages { get; private set; }
        public List<IAssignableElement> AssignedElements { get; private set; }

        private double mValue;
        public override double Value
        {
            get { return mValue; }
        }

        private double mInvalidity;
        public override double Invalidity
        {
            get { return mInvalidity; }
        }

        public int NrExcessivePackages { get; private set; }
        public int NrSplitOrders { get; private set; }
        public int NrPositioningErrors { get; private set; }
        public int NrPackageTypeErrors { get; private set; }
        public int NrItemsAboveErrors { get; private set; }
        public int NrStackLevelErrors { get; private set; }
        public int NrOverweightFromAbove { get; private set; }

        /// <summary>
        /// Total weight minus allowed weight for all packages of this solution.
        /// </summary>
        public double Overweight { get; private set; }

        public Solution InitialSolution { get; private set; }

        /// <summary>
        /// Source of the shuffles used when CreateInitialSolution runs with rand, or
        /// AddItemsIfPossible with direction 2.
        /// </summary>
        private Randomizer mRandom = new Randomizer();

        #region constructors
        /// <summary>
        /// Builds the starting plan. When AddInitialSol is set, the plan in the input is loaded and
        /// evaluated by Update. If that plan is illegal, every package is cleared and the greedy
        /// builder runs instead.
        /// </summary>
        public Solution(InputData input)
            : base(input)
        {
            Packages = new Dictionary<Guid, Package>();
            AssignedElements = new List<IAssignableElement>();
            PackageCount = new int[input.PackageTypes.Length];
            // High placeholder invalidity until Update computes the real value; Update sets it to
            // zero before summing.
            mInvalidity = 1e5;
            var createRandomSolution = true;

            //add an initial solution
            if (Input.AddInitialSol && Input.InitialSolution != null)
            {
                AddExistingInitialSolution();
                Update(false);
                // InitialSolution points at this object, and every later copy passes the same
                // reference on.
                InitialSolution = this;

                if (!IsIllegal())
                {
                    createRandomSolution = false;
                }
                else
                {
                    // Clear keeps Input and InitialSolution, so the greedy construction below
                    // starts with no packages and zero counts.
                    Clear();
                }
            }

            if (createRandomSolution)
            {
                CreateInitialSolution();
                Update(false);
            }
        }

        /// <summary>
        /// Copies the plan so the search can change it. Each package is rebuilt with new Package(p)
        /// under its Index. AssignedElements is rebuilt from the new packages' visible and
        /// invisible assignment lists, so lookups by Guid resolve inside this copy. Counters, Value
        /// and Invalidity are carried over. The cost parts, fill rates and cached hash are not;
        /// they stay zero until Update runs.
        /// </summary>
        public Solution(Solution s)
            : base(s)
        {
            InitialSolution = s.InitialSolution;

            Packages = new Dictionary<Guid, Package>(s.Packages.Count);
            AssignedElements = new List<IAssignableElement>(s.AssignedElements.Count);

            foreach (Package p in s.Packages.Values)
            {
                Package newPackage = new Package(p);
                Packages.Add(newPackage.Index, newPackage);

                for (int i = 0; i < newPackage.Assignments.Count; i++)
                {
                    AssignedElements.Add(newPackage.Assignments[i]);
                }
                for (int i = 0; i < newPackage.InvisibleAssignments.Count; i++)
                {
                    AssignedElements.Add(newPackage.InvisibleAssignments[i]);
                }
            }

            // Copied element by element, so count changes in the copy do not reach the source
            // array.
            PackageCount = new int[s.PackageCount.Length];
            for (int i = 0; i < s.PackageCount.Length; i++)
            {
                PackageCount[i] = s.PackageCount[i];
            }

            mInvalidity = s.mInvalidity;
            mValue = s.mValue;
            mNrInvisiblePackages = s.mNrInvisiblePackages;

            NrPositioningErrors = s.NrPositioningErrors;
            NrPackageTypeErrors = s.NrPackageTypeErrors;
            NrItemsAboveErrors = s.NrItemsAboveErrors;
            NrStackLevelErrors = s.NrStackLevelErrors;
            NrExcessivePackages = s.NrExcessivePackages;
            NrSplitOrders = s.NrSplitOrders;
            NrOverweightFromAbove = s.NrOverweightFromAbove;
            Overweight = s.Overweight;
        }
        #endregion

        /// <summary>
        /// Returns null for an unknown Guid, since TryGetValue leaves p at its default.
        /// </summary>
        public Package GetPackage(Guid index)
        {
            Package p;
            Packages.TryGetValue(index, out p);
            return p;
        }

        /// <summary>
        /// Finds the assignment that places the package with this Guid inside another package, by a
        /// linear scan of AssignedElements. Guid.Empty and free-standing packages give null, and
        /// callers read null as "not nested".
        /// </summary>
        public IAssignableElement GetAssignedPackage(Guid index)
        {
            if (index == Guid.Empty) return null;

            for (int i = 0; i < AssignedElements.Count; i++)
            {
                IAssignableElement p = AssignedElements[i];

                if (p != null && p.GetIndex() == index)
                {
                    return p;
                }
            }
            return null;
        }

        public Package[] GetPackageArray()
        {
            return Packages.Values.ToArray();
        }

        /// <summary>
        /// Splits packages by the XOR test: visible true keeps packages whose
        /// NrInvisibleAssignments is zero, false keeps those that have some. The size comes from
        /// the count of the last Update, so packages must not change between that Update and this
        /// call. Example: 5 packages, 2 of them with invisible assignments, and visible true give
        /// an array of 3.
        /// </summary>
        public Package[] GetPackageArray(bool visible)
        {
            Package[] arr = new Package[visible ? (Packages.Count - mNrInvisiblePackages) : mNrInvisiblePackages];
            int i = 0;
            foreach (var package in Packages.Values)
            {
                if (package != null && (package.NrInvisibleAssignments != 0 ^ visible))
                {
                    arr[i++] = package;
                }
            }
            return arr;
        }

        /// <summary>
        /// Only the first match is removed; Guid.Empty is ignored.
        /// </summary>
        public void RemoveAssignedPackage(Guid index)
        {
            if (index == Guid.Empty) return;

            for (int i = 0; i < AssignedElements.Count; i++)
            {
                if (AssignedElements[i].GetIndex() == index)
                {
                    AssignedElements.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Adds the existing initial solution from the data to this solution, only has to be done for the initial solution, all other are copies of it anyway
        /// </summary>
        private void AddExistingInitialSolution()
        {
            var initialSol = Input.InitialSolution;

            if (initialSol == null)
            {
                return;
            }

            // Positions 0..n-1 of the input packages, reordered by package class level; OrderBy is
            // stable, so equal levels keep their input order.
            var permutation = new List<int>(initialSol.Packages.Count);
            for (int i = 0; i < initialSol.Packages.Count; i++)
            {
                permutation.Add(i);
            }

            permutation = permutation.OrderBy(x => initialSol.Packages[x].PackageClass.Level).ToList();
            // created maps an input position to the Guid of its copy. An AssignedPackage names its
            // inner package by input position, so the entry it reads is filled only if that
            // package sorted earlier by level; otherwise it holds Guid.Empty.
            var created = new Guid[initialSol.Packages.Count];
            foreach (var i in permutation)
            {
                //copy it because it will add orders in the copy
                var p = new Package(initialSol.Packages[i]);
                created[i] = p.Index;
                
                // Assignments[i] holds the contents of the input package at the same position i.
                for (int k = 0; k < initialSol.Assignments[i].Count; k++)
                {
                    var assignment = initialSol.Assignments[i][k].Copy();
                    if (assignment is AssignedPackage inner)
                        inner.PackageIndex = created[inner.Index];
                    assignment.EnclosingPackageIndex = p.Index;
                    p.AddAssignment(assignment, this, true);
                }

                // Added only after its contents, which raises PackageCount for its type and makes
                // it findable by Guid.
                AddPackage(p);
            }
        }

        /// <summary>
        /// Greedy builder. Orders are taken one by one, by ascending DischargePriority when that
        /// importance is positive, and within an order each package class is handled separately.
        /// The class's elements are queued in three groups, each by descending ground area: those
        /// that cannot be stacked, those that allow stacking both ways, and those that may only go
        /// on top. Still-free nested packages of that class join the same groups. direction selects
        /// the insertion strategy, rand shuffles the queue, and immediateDischargeSequence limits
        /// which open packages later orders may share.
        /// </summary>
        public void CreateInitialSolution(int direction = 0, bool rand = false, bool immediateDischargeSequence = false)
        {
            // Packages that later orders may still fill; only used when an order allows
            // multi-order packaging.
            List<Package> openPackages = new List<Package>();
            var orderList = Input.ImportanceImmediateDischargeSequence > 0 ? Input.Orders.OrderBy(o => o.DischargePriority).ToArray() : Input.Orders;
            // prevDischargePriority follows the last order processed,
            // currentOrderDischargePriority the last order that opened a package; both start below
            // any real priority.
            var prevDischargePriority = Int32.MinValue;
            var currentOrderDischargePriority = Int32.MinValue;
            foreach (var o in orderList)
            {
                foreach (var packageClass in Input.PackageClasses)
                {
                    // cPackages holds types with stock left, cUnusedPackages the exhausted ones.
                    // The aliases below share these lists, so removing from sortedpackings also
                    // removes from cPackages.
                    var cPackages = new List<PackageType>(packageClass.PackageTypes.FindAll(x => x.NrUnits > PackageCount[x.Index]));
                    var cUnusedPackages = new List<PackageType>(packageClass.PackageTypes.FindAll(x => x.NrUnits <= PackageCount[x.Index]));

                    var unassignablePackages = cUnusedPackages;
                    var sortedpackings = cPackages;
                    var criticalItemsAndPackages = new List<IAssignableElement>();

                    foreach (var it in o.Items.FindAll(x => x.Item.RequiredPacking == packageClass && !x.Item.AllowsStacking.Value))
                    {
                        criticalItemsAndPackages.Add(new AssignedItem(it.Item.Index, o.Index,
                            new Location(0, 0, 0), Guid.Empty, false, -1, Direction.Length, Direction.Width, Direction.Height));
                    }
                    // Packages of this class that sit in no other package are queued like items,
                    // which nests them inside larger packages; ToList gives the filter a snapshot.
                    foreach (var pp in Packages.Values.ToList().FindAll(x => x.PackageType.RequiredPacking == packageClass && !x.PackageType.AllowsStacking.Value && GetAssignedPackage(x.Index) == null))
                    {
                        criticalItemsAndPackages.Add(new AssignedPackage(pp.Index, new Location(0, 0, 0), Guid.Empty, false, -1, Direction.Length, Direction.Width, Direction.Height));
                    }

                    var stackableItemsAndPackages = new List<IAssignableElement>();
                    var criticalItemsAndCriticalPackagesOrdered = criticalItemsAndPackages.OrderByDescending(x => x.GetGroundArea(this)).ToList();

                    foreach (var it in o.Items.FindAll(x => x.Item.RequiredPacking == packageClass && x.Item.AllowsStackingAbove.Value && x.Item.AllowsStacking.Value))
                    {
                        stackableItemsAndPackages.Add(new AssignedItem(it.Item.Index, o.Index,
                            new Location(0, 0, 0), Guid.Empty, false, -1, Direction.Length, Direction.Width, Direction.Height));
                    }
                    foreach (var pp in Packages.Values.ToList().FindAll(x => x.PackageType.RequiredPacking == packageClass && x.PackageType.AllowsStackingAbove.Value && x.PackageType.AllowsStacking.Value && GetAssignedPackage(x.Index) == null))
                    {
                        stackableItemsAndPackages.Add(new AssignedPackage(pp.Index, new Location(0, 0, 0), Guid.Empty, false, -1, Direction.Length, Direction.Width, Direction.Height));
                    }
                    criticalItemsAndCriticalPackagesOrdered.AddRange(stackableItemsAndPackages.OrderByDescending(x => x.GetGroundArea(this)));

                    // Items that may be stacked but carry nothing above go last.
                    var topItems = o.Items.FindAll(x => x.Item.RequiredPacking == packageClass && !x.Item.AllowsStackingAbove.Value && x.Item.AllowsStacking.Value);
                    var topItemsAndPackages = new List<IAssignableElement>();
                    foreach (var it in topItems)
                    {
                        topItemsAndPackages.Add(new AssignedItem(it.Item.Index, o.Index,
                            new Location(0, 0, 0), Guid.Empty, false, -1, Direction.Length, Direction.Width, Direction.Height));
                    }
                    foreach (var pp in Packages.Values.ToList().FindAll(x => x.PackageType.RequiredPacking == packageClass && !x.PackageType.AllowsStackingAbove.Value && x.PackageType.AllowsStacking.Value && GetAssignedPackage(x.Index) == null))
                    {
                        topItemsAndPackages.Add(new AssignedPackage(pp.Index, new Location(0, 0, 0), Guid.Empty, false, -1, Direction.Length, Direction.Width, Direction.Height));
                    }
                    criticalItemsAndCriticalPackagesOrdered.AddRange(topItemsAndPackages.OrderByDescending(x => x.GetGroundArea(this)));

                    // Shuffling discards the group ordering built above.
                    if (rand)
                    {
                        mRandom.RandomShuffle(criticalItemsAndCriticalPackagesOrdered);
                    }

                    // units runs parallel to the queue and holds the units still to place per
                    // entry: 1 for a package, the order's unit count for an item. Example: one
                    // item with 3 units and one package give [3, 1] and itemUnits 4.
                    var units = new List<int>(criticalItemsAndCriticalPackagesOrdered.Count);
                    var itemUnits = 0;
                    foreach (var i in criticalItemsAndCriticalPackagesOrdered)
                    {
                        var nrUnits = !i.IsItem() ? 1 : o.GetItemUnits((i as AssignedItem).GetItem(this));
                        units.Add(nrUnits);
                        itemUnits += nrUnits;
                    }

                    // Each round first tries open packages, then opens one new package; it ends
                    // when all units are placed or no type is left to try.
                    while (itemUnits != 0)
                    {
                        if (o.MultiOrderPackagingAllowed.Value)
                        {
                            bool remove = false;
                            // When this order's priority differs from the previous order's, open
                            // packages are pruned. If the last package was opened at the previous
                            // priority, only packages whose lowest priority equals it stay.
                            // Otherwise those whose highest priority reaches it stay.
                            if (immediateDischargeSequence &&
                            o.DischargePriority != prevDischargePriority)
                            {
                                if (currentOrderDischargePriority == prevDischargePriority)
                                {
                                    openPackages = openPackages.FindAll(x => x.MinDischargePriority == prevDischargePriority);
                                }
                                else
                                {
                                    openPackages = openPackages.FindAll(x => x.MaxDischargePriority >= prevDischargePriority);
                                }
                                prevDischargePriority = o.DischargePriority;
                            }

                            // Open packages of the same class are filled in turn until the units
                            // run out.
                            for (var i = 0; itemUnits != 0 && i < openPackages.Count; i++)
                            {
                                var package = openPackages[i];
                                // The single & makes AddItemsIfPossible run whatever
                                // immediateDischargeSequence is. remove turns true once an insert
                                // succeeds into a package holding a lower priority while other
                                // packages are open. From then on, packages whose highest priority
                                // is below the order's are skipped.
                                if (package.PackageType.PackageClass == packageClass &&
                                    (!remove || package.MaxDischargePriority >= o.DischargePriority) && //if remove true these are the packages which can not be considered, since the discharge priorities do not match
                                    AddItemsIfPossible(o, ref criticalItemsAndCriticalPackagesOrdered, ref units, ref itemUnits, package, direction) & immediateDischargeSequence &&
                                    (openPackages.Count > 1) &&
                                    package.MinDischargePriority < o.DischargePriority)
                                {
                                    remove = true; //once this was true once it will be true until the discharge priorities match again
                                }
                            }

                            // After such a mixing insert, only packages whose highest priority
                            // equals the order's stay open.
                            if (remove)
                            {
                                openPackages = openPackages.FindAll(x => x.MaxDischargePriority == o.DischargePriority);
                            }
                        }

                        // With no stocked type left, exhausted types are used, and Update counts
                        // them as excessive packages.
                        if (sortedpackings.Count == 0)
                        {
                            sortedpackings = unassignablePackages;
                            // Sorted in place so the alias is kept; the last entry is the largest
                            // type, which the volume filter compares against.
                            sortedpackings.Sort((x, y) => x.Volume != y.Volume ? x.Volume.CompareTo(y.Volume) : x.CostsPerUnit.CompareTo(y.CostsPerUnit));
                        }

                        if (itemUnits == 0 || sortedpackings.Count == 0)
                        {
                            break;
                        }

                        // Largest length, width and height over the queued elements; a type is
                        // picked only if it reaches all three.
                        var mL = criticalItemsAndCriticalPackagesOrdered.Max(x => x.GetLength(this));
                        var mW = criticalItemsAndCriticalPackagesOrdered.Max(x => x.GetWidth(this));
                        var mH = criticalItemsAndCriticalPackagesOrdered.Max(x => x.GetHeight(this));


                        // Total weight and volume of the queue, each item multiplied by its full
                        // unit count from the order rather than its remaining units.
                        var mWeight = 0;
                        var volume = 0L;
                        foreach (var i in criticalItemsAndCriticalPackagesOrdered)
                        {
                            mWeight += i.GetWeight(this) * (i.IsItem() ? o.GetItemUnits((i as AssignedItem).GetItem(this)) : 1);
                            volume += i.GetVolume(this) * (i.IsItem() ? o.GetItemUnits((i as AssignedItem).GetItem(this)) : 1);
                        }

                        // if no volume is given, there is no order volume
                        var thePackage = sortedpackings.Last();
                        // thePackage defaults to the last type in the list. Example: queue volume
                        // 50 and a last type of volume 40 set volume to 0, so only the dimension
                        // check below applies.
                        if (volume > thePackage.Volume) // do not include the volume filter if the package is too big
                            volume = 0;

                        // The first type in list order that passes both checks wins; if none does,
                        // thePackage stays the last type.
                        foreach (var pp in sortedpackings)
                        {
                            if (volume == 0 || (pp.Volume >= volume && pp.MaxWeight >= mWeight))
                            {
                                if (pp.Length >= mL && pp.Width >= mW && pp.Height >= mH)
                                {
                                    thePackage = pp;
                                    break;
                                }
                            }
                        }

                        // A fresh package of the chosen type; it joins the solution only if
                        // AddItemsIfPossible places something in it.
                        Package package2 = new Package(thePackage);
                        AddItemsIfPossible(o, ref criticalItemsAndCriticalPackagesOrdered, ref units, ref itemUnits, package2, direction);
                        // If nothing fitted, the type is dropped from the candidates for this
                        // class and order; if something fitted, a type whose stock is now used up
                        // moves to the exhausted list.
                        if (package2.Assignments.Count > 0)
                        {
                            if (o.MultiOrderPackagingAllowed.Value)
                            {
                                openPackages.Add(package2);
                                currentOrderDischargePriority = o.DischargePriority;
                            }

                            // Checked right after the insert raised PackageCount, so the type
                            // moves exactly when its last stocked unit is taken.
                            if (thePackage.NrUnits == PackageCount[thePackage.Index])
                            {
                                cPackages.Remove(thePackage);
                                unassignablePackages.Add(thePackage);
                            }
                        }
                        else
                        {
                            sortedpackings.Remove(thePackage);
                        }

                    }

                    // Whatever could not be placed goes into one invisible package of the first
                    // type of the head element's required packing; each element's Location X holds
                    // its unplaced unit count.
                    if (criticalItemsAndCriticalPackagesOrdered.Count > 0)
                    {
                        var p = new Package(criticalItemsAndCriticalPackagesOrdered[0].GetRequiredPacking(this).PackageTypes[0]);
                        AddPackage(p);

                        for (var j = 0; j < criticalItemsAndCriticalPackagesOrdered.Count; j++)
                        {
                            criticalItemsAndCriticalPackagesOrdered[j].Location = new Location(units[j], 0, 0);
                            p.AddInvisibleAssignment(criticalItemsAndCriticalPackagesOrdered[j], this);
                        }
                    }
                    }
                // Recorded after every order, so the pruning step compares against the order just
                // finished.
                prevDischargePriority = o.DischargePriority;
            }
        }

        /// <summary>
        /// Places queued elements into package until a full sweep places nothing or units reaches
        /// zero. units, items and unitsList are shared with the caller and updated in place;
        /// entries with no units left are removed when the sweep reaches them. Returns whether
        /// anything was placed.
        /// </summary>
        private bool AddItemsIfPossible(Order o, ref List<IAssignableElement> items, ref List<int> unitsList, ref int units, Package package, int direction)
        {
            Location loc;
            var added = false;
            while (units != 0)
            {
                var i = 0;
                var u = units;
                while (i < items.Count)
                {
                    if (unitsList[i] == 0)
                    {
                        unitsList.RemoveAt(i);
                        items.RemoveAt(i);
                        continue;
                    }

                    var ae = items[i];
                    // Direction 2 tries the package's free spaces in random order and takes the
                    // first that accepts the element; after a success the same element is tried
                    // again, after a miss the next one.
                    if (direction == 2)
                    {
                        List<int> gaps = new List<int>();
                        for (int j = 0; j < package.FreeSpaces.Count; j++)
                        {
                            gaps.Add(j);
                        }
                        mRandom.RandomShuffle(gaps);
                        // Runs to gaps.Count inclusive, so the j == FreeSpaces.Count case ends the
                        // search with a miss, even when there are no free spaces at all.
                        for (int j = 0; j <= gaps.Count; j++)
                        {
                            if (j == package.FreeSpaces.Count)
                            {
                                i++;
                                break;
                            }

                            if (package.CanInsertItem(ae, out loc, gaps[j], this, true))
                            {
                                // The package enters the solution with its first insert, so a
                                // package that takes nothing never counts toward PackageCount.
                                if (package.Assignments.Count == 0)
                                {
                                    AddPackage(package);
                                }
                                // With further units pending, a copy is placed and the queued
                                // element stays as the template; the last unit places the element
                                // itself.
                                if (unitsList[i] > 1)
                                {
                                    var a = ae.Copy();
                                    a.EnclosingPackageIndex = package.Index;
                                    a.Location = loc;
                                    package.AddAssignment(a, this, false);
                                }
                                else
                                {
                                    ae.Location = loc;
                                    ae.EnclosingPackageIndex = package.Index;
                                    package.AddAssignment(ae, this, false);
                                }
                                unitsList[i]--;
                                units--;
                                added = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Other directions let CanInsertItem choose the spot; fromBack holds for
                        // direction 0, and for direction 3 only when the type does not pack spread
                        // out.
                        var fromBack = direction == 0 || (direction == 3 && !package.PackageType.PackSpreaded.Value);

                        if (package.CanInsertItem(ae, out loc, this, fromBack, true, true))
                        {
                            added = true;

                            if (package.Assignments.Count == 0)
                            {
                                AddPackage(package);
                            }

                            if (unitsList[i] > 1)
                            {
                                var a = ae.Copy();
                                a.EnclosingPackageIndex = package.Index;
                                a.Location = loc;
                                package.AddAssignment(a, this, false);
                            }
                            else
                            {
                                ae.Location = loc;
                                ae.EnclosingPackageIndex = package.Index;
                                package.AddAssignment(ae, this, false);
                            }
                            unitsList[i]--;
                            units--;
                        }
                        else
                        {
                            i++;
                        }
                    }
                }
                // u == units means the whole sweep placed nothing, so another sweep would not
                // either.
                if (u == units)
                {
                    break;
                }
            }
            return added;
        }

        /// <summary>
        /// Prepares match arrays filled with -1 and sized by the two plans' package counts, then
        /// hands each package and its enumeration position to CheckInitialSolutionAssignments; the
        /// difference starts at this plan's package count.
        /// </summary>
        private void CheckSimilarityToInitial()
        {
            int[] assignedPackages = null;
            int[] assignedInitialPackages = null;
            mDiffToInitialSolValue = Packages.Count;

            assignedPackages = new int[InitialSolution.Packages.Count];
            for (var i = 0; i < assignedPackages.Length; i++)
            {
                assignedPackages[i] = -1;
            }
            assignedInitialPackages = new int[Packages.Count];
            for (var i = 0; i < Packages.Count; i++)
            {
                assignedInitialPackages[i] = -1;
            }

            var count = 0;
            foreach (var pair in Packages)
            {
                CheckInitialSolutionAssignments(assignedPackages, assignedInitialPackages, pair.Value, count++);
            }
        }

        /// <summary>
        /// Re-evaluates the whole plan; it must follow any change before Value, Invalidity, the
        /// hash or GetPackageArray(bool) are read. All totals are reset and packages are updated
        /// once to find empty ones. Removable empty packages are dropped, then each remaining
        /// package is updated again with the error list and its figures are summed. The returned
        /// list is null when updateErrorsList is false.
        /// </summary>
        public List<ViolationInformation> Update(bool updateErrorsList = false, bool independentSolution = false)
        {
            List<ViolationInformation> errors = updateErrorsList ? new List<ViolationInformation>() : null;
            mHashValue = 0;
            mRelativeFillRate = 0;
            mRelativeFillRateBalanced = 0;
            mPackingCosts = 0;
            mHandlingCosts = 0;
            mVoidage = 0;
            mIdleCapacity = 0;
            mInvalidity = 0;
            NrExcessivePackages = 0;
            // Starts at minus the order count, so an order that appears in exactly one package
            // adds nothing. Example: 3 orders over packages holding 1, 2 and 1 orders give -3 + 4
            // = 1.
            NrSplitOrders = -Input.Orders.Length;
            NrPackageTypeErrors = 0;
            NrItemsAboveErrors = 0;
            NrStackLevelErrors = 0;
            NrOverweightFromAbove = 0;
            mAllocationValue = 0;
            mDischargePriorityValue = 0;
            mImmediateDischargePriorityValue = 0;
            mOrderGroupingValue = 0;
            mNrInvisiblePackages = 0;
            NrPositioningErrors = 0;
            Overweight = 0;

            var con = Input.Configuration;

            foreach (var pair in Packages)
            {
                // The first pass uses a throwaway error list, so counts are current before empty
                // packages are detected.
                pair.Value.Update(new List<ViolationInformation>(), this);
            }

            var computeDiffToInitialSol = InitialSolution != null && Input.ImportanceSimilarityToInitialSol != 0;
            computeDiffToInitialSol = false;
            if (computeDiffToInitialSol)
            {
                CheckSimilarityToInitial();
            }

            var empty = new List<Package>();
            var k = 0;

            foreach (var pair in Packages)
            {
                var p = pair.Value;
                var assigned = GetAssignedPackage(pair.Key);
                // Visible and invisible assignments both count as contents.
                if (p.NrAssignments + p.NrInvisibleAssignments == 0)
                {
                    empty.Add(p);
                }
                else
                {
                    // Order lists of filled packages are cleared before the second pass, whose
                    // Orders.Count is read below.
                    p.ClearOrders();
                }
            }

            for (var i = 0; i < empty.Count; i++)
            {
                List<IAssignableElement> packagesAbove = null;
                // An empty package nested in another can only go if its enclosing package allows
                // the removal; otherwise the plan is marked illegal and the package stays.
                if (CanRemovePackage(empty[i].Index, ref packagesAbove))
                {
                    RemovePackage(empty[i], packagesAbove);
                }
                else
                {
                    MarkIllegal();
                }
            }

            Dictionary<int, List<double>> fillRatesByPackageType = new Dictionary<int, List<double>>();

            int nrAssignements = 0;
            int assignedPackages = 0;
            List<Tuple<int, int>> dischargePriorities = null;
            foreach (var pair in Packages)
            {
                var p = pair.Value;

                // Second pass, with the caller's list or null; the per-package figures read below
                // come from this pass.
                p.Update(errors, this);

                nrAssignements += p.NrAssignments + p.NrInvisibleAssignments;

                // Packages with a RequiredPacking sit inside other packages. They are counted to
                // subtract their own assignments in the item check below, and the else branch
                // keeps them out of the discharge overlap check.
                if (p.PackageType.RequiredPacking != null)
                {
                    assignedPackages++;

                }
                else if (Input.ImportanceImmediateDischargeSequence != 0 && Input.Configuration.ForceImmediateDischargeSequence)
                {
                    if (dischargePriorities == null)
                    {
                        dischargePriorities = new List<Tuple<int, int>> { new Tuple<int, int>(p.MinDischargePriority, p.MaxDischargePriority) };
                    }
                    else
                    {
                        dischargePriorities.Add(new Tuple<int, int>(p.MinDischargePriority, p.MaxDischargePriority));
                    }
                }
                k++;
                // The hash depends on the package position k, so the same packages in another
                // dictionary order give another hash. Example: k = 2, 3 assignments, no invisible
                // ones, 2 orders gives 6 * 1048576 + 4. The hash is rebuilt on every call.
                mHashValue += (uint)((p.NrAssignments * k + p.NrInvisibleAssignments * k * 8) * 1048576 + p.Orders.Count * k);

                if (p.NrInvisibleAssignments > 0)
                {
                    mNrInvisiblePackages++;
                }

                // Per-package figures are plain sums here and are weighted after the loop.
                mDischargePriorityValue += p.DischargePriorityValue;
                mImmediateDischargePriorityValue += p.ImmediateDischargePriorityValue;
                mOrderGroupingValue += p.OrderGroupingValue;
                NrOverweightFromAbove += p.NrOverweightFromAbove;
                mAllocationValue += p.ItemAllocationValue;
                NrSplitOrders += p.Orders.Count;
                NrPackageTypeErrors += p.NrPackageClassErrors;
                NrPositioningErrors += p.NrPositioningErrors;
                NrItemsAboveErrors += p.NrItemsAboveErrors;
                NrStackLevelErrors += p.NrStackLevelErrors;
                mInvalidity += p.Invalidity;
                mPackingCosts += p.PackageType.CostsPerUnit;
                mHandlingCosts += p.HandlingCosts;
                if (!fillRatesByPackageType.ContainsKey(p.PackageType.Index))
                {
                    fillRatesByPackageType[p.PackageType.Index] = new List<double>();
                }
                // Fill rate of this package, grouped by type for ComputeFillRates; example: volume
                // 1000 and voidage 250 give 0.75.
                fillRatesByPackageType[p.PackageType.Index].Add((p.PackageType.Volume - p.Voidage) / (double)p.PackageType.Volume);

                // Negative voidage is left out of the total.
                if (p.Voidage >= 0)
                {
                    mVoidage += p.Voidage;
                }

                // A negative idle capacity is load above the limit and adds to Overweight;
                // example: -5 adds 5.
                if (p.GetIdleCapacity(this) >= 0)
                {
                    mIdleCapacity += p.GetIdleCapacity(this);
                }
                else
                {
                    Overweight -= p.GetIdleCapacity(this);
                }
            }

            // The [min, max] intervals of outer packages are sorted by min, then max. Each
            // neighbour pair where one ends after the next starts counts as an overlap, and the
            // count is scaled by 2 / (n(n - 1)) for n outer packages. Example: (1,3), (2,4) and
            // (5,6) give one overlap and 1 / 6 * 2 = 0.33.
            if (dischargePriorities != null)
            {
                double nrOverlaps = 0;
                dischargePriorities.Sort();
                for (int i = 0; i < dischargePriorities.Count() - 1; i++)
                {
                    if (dischargePriorities[i].Item2 > dischargePriorities[i + 1].Item1)
                    {
                        nrOverlaps++;
                    }
                }

                if (nrOverlaps > 0)
                {
                    int nrTestedPackages = Packages.Count - assignedPackages;
                    mImmediateDischargePriorityValue += (nrOverlaps / (nrTestedPackages * (nrTestedPackages - 1))) * 2;
                }
            }

            // Visible plus invisible assignments, minus one per nested package, must equal the
            // item count; example: 10 items and 2 nested packages need 12 assignments. Any other
            // count marks the plan illegal.
            if (nrAssignements - assignedPackages != Input.NrItems)
            {
                MarkIllegal();
            }

            // Types used beyond their stock count as excessive; example: NrUnits 4 and 6 packages
            // give 2, reported per type when an error list is requested.
            for (var i = 0; i < PackageCount.Length; i++)
            {
                var pt = Input.PackageTypes[i];
                if (PackageCount[i] > pt.NrUnits)
                {
                    var nrExcessivePackages = PackageCount[i] - pt.NrUnits;
                    NrExcessivePackages += nrExcessivePackages;
                    if (updateErrorsList)
                    {
                        errors.Add(new ViolationInformation(pt, nrExcessivePackages));
                    }
                }
            }

            mPackingCosts /= 100d;
            // Divided by 1e15 in three steps; example: 2e15 becomes 2.
            mVoidage = (mVoidage) / 100000d / 100000d / 100000d; //1e15
            mIdleCapacity /= 100d;
            mOverallCosts = mPackingCosts + mVoidage * Input.Configuration.VoidageCosts / 100d + mIdleCapacity * Input.Configuration.IdleCapacityCosts / 100d;
            ComputeFillRates(fillRatesByPackageType);

            // temp1 penalises a low weighted fill rate and temp3 the spread between best and worst
            // filled packages; ImportanceRelativeFillRate splits the weight between them. Example:
            // fill rate 0.8, spread 0.3 and importance 0.6 give 0.12 and 0.12.
            var temp1 = (1 - mRelativeFillRate) * Input.ImportanceRelativeFillRate;
            var temp3 = mRelativeFillRateBalanced * (1 - Input.ImportanceRelativeFillRate);

            var temp4 = 0d;
            if (Input.ImportanceKeepOrdersTogether != 0)
                temp4 = NrSplitOrders * Input.ImportanceKeepOrdersTogether;

            // The discharge priority sum is averaged over packages before weighting; with no
            // packages the raw weight is used.
            mDischargePriorityValue *= Packages.Count != 0 ? Input.ImportanceDischargePriority / Packages.Count : Input.ImportanceDischargePriority;
            mImmediateDischargePriorityValue *= Input.ImportanceImmediateDischargeSequence / (Packages.Count + 1);
            mOrderGroupingValue = (mOrderGroupingValue / Input.NrItems) * Input.ImportanceOrderGrouping;
            // Averaged over packages and weighted, or zero when either the package count or the
            // importance is zero.
            mAllocationValue = (Packages.Count * Input.ImportanceItemAllocation != 0 ? (mAllocationValue / Packages.Count) * Input.ImportanceItemAllocation : 0);
            mDiffToInitialSolValue = (computeDiffToInitialSol ? (mDiffToInitialSolValue / Math.Max(Packages.Count, InitialSolution.Packages.Count)) * Input.ImportanceSimilarityToInitialSol : 0);

            // remove soft constraint factor, since it has to be in percent anyway
            mValue = -(NrExcessivePackages * con.CostsExcessivePackages +
                    NrOverweightFromAbove * con.CostsOverweightFromAbove +
                    mOverallCosts * Input.ImportanceCosts +
                    temp4 +
                    mDischargePriorityValue +
                    mImmediateDischargePriorityValue +
                    mAllocationValue +
                    mOrderGroupingValue +
                    mDiffToInitialSolValue +
                    temp1 +
                    temp3);
            // Handling costs join mOverallCosts only after mValue is set, so they show in the
            // reported totals but not in Value.
            mHandlingCosts /= 100d;
            mOverallCosts += mHandlingCosts;

            // Since Value is negative, an invalid plan's invalidity also grows with its costs;
            // example: invalidity 2 and Value -300 give 2.03.
            if (mInvalidity > 0)
            {
                mInvalidity -= Value / 1e4;
            }

            return errors;
        }

        /// <summary>
        /// Per package type, fill rates are sorted descending and weighted n, n-1, ..., 1, so the
        /// best filled packages count most. Example: rates 0.9 and 0.5 give (2 * 0.9 + 1 * 0.5) / 3
        /// = 0.77.
        /// </summary>
        private void ComputeFillRates(Dictionary<int, List<double>> fillRatesByPackageType)
        {
            double sum = 0;
            double weights = 0;
            foreach (KeyValuePair<int, List<double>> pair in fillRatesByPackageType)
            {
                int offset = 0;
                sum = 0;
                var orderedRates = pair.Value.OrderByDescending(x => x);

                if (orderedRates != null && orderedRates.Count() > 0)
                {
                    // Spread between the best and worst filled package of this type; example: 0.9
                    // and 0.5 add 0.4. The total is divided by the number of types below.
                    mRelativeFillRateBalanced += orderedRates.First() - orderedRates.Last();
                    foreach (double rate in orderedRates)
                    {
                        sum += (pair.Value.Count - offset) * rate;
                        offset++;
                    }
                    // Sum of weights n(n + 1) / 2 divided by n gives (n + 1) / 2.
                    weights += (pair.Value.Count + 1) / 2d;
                    mRelativeFillRate += sum / pair.Value.Count;
                }
            }

            mRelativeFillRateBalanced /= fillRatesByPackageType.Count;
            if (weights > 0)
            {
                // Dividing the summed per-type results by the summed (n + 1) / 2 pools the types;
                // for a single type this gives the weighted mean.
                mRelativeFillRate /= weights;
            }
        }

        private void CheckInitialSolutionAssignments(int[] assignedPackages, int[] assignedInitialPackages, Package p, int index)
        {
        }

        /// <summary>
        /// Value, Invalidity and the hash keep their old values until the next Update.
        /// </summary>
        public void Clear()
        {
            Packages.Clear();
            AssignedElements.Clear();
            PackageCount = new int[Input.PackageTypes.Length];
        }

        /// <summary>
        /// Dictionary.Add throws on a Guid already present, so each package can be added once; its
        /// type count rises with it.
        /// </summary>
        public void AddPackage(Package p)
        {
            PackageCount[p.PackageType.Index]++;
            Packages.Add(p.Index, p);
        }

        /// <summary>
        /// Empties the package, lowers its type count and, when it is nested, detaches it from its
        /// enclosing package with itemsAbove. It leaves the dictionary last, since the steps before
        /// still look it up; an unknown Guid throws KeyNotFoundException from the indexer.
        /// </summary>
        public void RemovePackage(Guid i, List<IAssignableElement> itemsAbove = null)
        {
            Packages[i].Clear(this, true);
            PackageCount[Packages[i].PackageType.Index]--;

            var assignement = GetAssignedPackage(i);
            if (assignement != null)
            {
                GetPackage(assignement.EnclosingPackageIndex).RemoveAssignment(assignement, this, itemsAbove);
            }

            Packages.Remove(i);
        }

        public void RemovePackage(Package package, List<IAssignableElement> itemsAbove = null)
        {
            RemovePackage(package.Index, itemsAbove);
        }

        /// <summary>
        /// A free-standing package can always go; a nested one depends on its enclosing package's
        /// CanRemoveItem, which may fill itemsAbove for RemovePackage to pass on.
        /// </summary>
        public bool CanRemovePackage(Guid i, ref List<IAssignableElement> itemsAbove)
        {
            var pad1 = GetAssignedPackage(i);
            return pad1 == null || Packages[pad1.EnclosingPackageIndex].CanRemoveItem(pad1, ref itemsAbove, this);
        }

        /// <summary>
        /// This function calculates a unique hashvalue for this solution based
        /// on the data of all assignments.
        /// </summary>
        public override uint ComputeHashValue()
        {
            // Returns the value cached by the last Update; for a fresh copy it is zero until
            // Update runs.
            return mHashValue;
        }

        /// <summary>
        /// Built by the copy constructor, so the result needs Update before its hash and cost parts
        /// hold values.
        /// </summary>
        public override Core.Solution<InputData> Copy()
        {
            return new Solution(this);
        }

        /// <summary>
        /// Value, package count and cached hash are tested first. Packages are then compared
        /// pairwise in dictionary enumeration order, so equal packages inserted in another order
        /// can compare unequal. The cast throws InvalidCastException for any other Core.Solution
        /// type.
        /// </summary>
        public override bool Equals(Core.Solution<InputData> sol)
        {
            var s = (Solution)sol;
            if (Value != s.Value || Packages.Count != s.Packages.Count ||
                ComputeHashValue() != s.ComputeHashValue())
            {
                return false;
            }
            for (var i = 0; i < Packages.Count; i++)
            {
                if (!Packages.ElementAt(i).Value.Equals(s.Packages.ElementAt(i).Value))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Invalid plans use the base text. Valid ones list -mValue, a positive cost, and its
        /// parts; only that first number is formatted invariantly.
        /// </summary>
        public override string ToString()
        {
            if (mInvalidity > 0)
            {
                return base.ToString();
            }
            return "Value: " + (-mValue).ToString(System.Globalization.CultureInfo.InvariantCulture) +
                    ", ExcessivePackages: " + NrExcessivePackages +
                    ", NrOverweightFromAbove: " + NrOverweightFromAbove +
                    ", NrSplitOrders: " + NrSplitOrders +
                    ", OverallCosts: " + mOverallCosts +
                    ", PackingCosts: " + mPackingCosts +
                    ", HandlingCosts: " + mHandlingCosts +
                    ", IdleCapacityCosts: " + (mIdleCapacity * Input.Configuration.IdleCapacityCosts) +
                    ", VoidageCosts: " + (mVoidage * Input.Configuration.VoidageCosts) +
                    ", AllocationValue: " + mAllocationValue +
                    ", DischargePriorityValue: " + mDischargePriorityValue +
                    ", ImmediateDischargePriorityValue: " + mImmediateDischargePriorityValue +
                    ", OrderGroupingValue: " + mOrderGroupingValue +
                    ", DiffToInitialSolValue: " + mDiffToInitialSolValue;
        }

        /// <summary>
        /// Runs Update with an error list to collect violations. It sorts packages by class level,
        /// then lowest, then highest discharge priority, and writes them in that order. Each output
        /// package gets its position and the sorted position of its enclosing package, or -1 when
        /// it is free-standing.
        /// </summary>
        public Output GetOutput()
        {
            var violations = Update(true, true);
            var packagesList = Packages.Values.ToList();
            packagesList.Sort((x, y) =>
            {
                var compareValue = x.PackageType.PackageClass.Level - y.PackageType.PackageClass.Level;
                compareValue = compareValue == 0
                    ? x.MinDischargePriority - y.MinDischargePriority
                    : compareValue;
                return compareValue != 0 ? compareValue : x.MaxDischargePriority - y.MaxDischargePriority;
            });
            foreach (var p in packagesList)
            {
                GetAssignedPackage(p.Index);
            }

            var output = new Output
            {
                Input = Input,
                Invalidity = Invalidity,
                SolutionInfo = ToString(),
                OutputValues = new double[7],
                Packages = new List<OutputPackage>(packagesList.Count)
            };

            var count = 0;
            foreach (var pp in packagesList)
            {
                var assignedPackage = GetAssignedPackage(pp.Index);

                var assignedIndex = assignedPackage == null
                    ? -1
                    : packagesList.FindIndex(x => x.Index == assignedPackage.EnclosingPackageIndex);
                output.Packages.Add(new OutputPackage(this, pp, count++, assignedIndex));
            }

            // Slots: 0 packing, 1 handling, 2 voidage costs, 3 idle capacity costs, 4 overall
            // costs, 5 weight distribution, 6 observed discharge priority.
            output.OutputValues[0] = mPackingCosts;
            output.OutputValues[1] = mHandlingCosts;
            output.OutputValues[2] = mVoidage * Input.Configuration.VoidageCosts / 100d;
            output.OutputValues[3] = mIdleCapacity * Input.Configuration.IdleCapacityCosts / 100d;
            output.OutputValues[4] = mOverallCosts;
            output.OutputValues[5] = mWeightDistribution;
            output.OutputValues[6] = mDischargePriorityObserved;
            output.Violations = violations;

            return output;
        }

        /// <summary>
        /// Greedy matching between rows and columns of similarityMatrix in one pass. Rows still at
        /// -1 propose to their columns best first: a free column is taken, and a held column is
        /// taken over on a higher score, or an equal score on the diagonal. The previous holder
        /// drops to -1 and is revisited only if its index comes later in the pass. value sums the
        /// final pairs. Example: rows [0.5, 0.9] and [0, 0.8] give row 0 column 1, row 1 nothing,
        /// value 0.9.
        /// </summary>
        private static void StableMarriageAlgorithm(double[][] similarityMatrix, int[] assignedPackages1, int[] assignedPackages2, out double value, bool preferDiagonal = true)
        {
            value = 0;
            var testedItems = new List<int>[assignedPackages1.Length];

            for (var i = 0; i < similarityMatrix.Length; i++)
            {
                var distances = similarityMatrix[i];
                if (distances != null)
                {
                    var d = new List<int>();
                    testedItems[i] = d;
                    for (var j = 0; j < distances.Length; j++)
                    {
                        var distance = distances[j];
                        if (distance != 0)
                        {
                            for (var k = 0; k <= d.Count; k++)
                            {
                                // Keeps d sorted by descending similarity, and zero entries never
                                // enter it; with preferDiagonal an equal score is also inserted at
                                // position k when k equals the column index.
                                if (k == d.Count || distances[d[k]] < distance || (preferDiagonal && k == j && distances[d[k]] == distance))
                                {
                                    d.Insert(k, j);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            for (int l = 0; l < assignedPackages1.Length; l++)
            {
                if (assignedPackages1[l] == -1)
                {
                    var ap = testedItems[l];
                    if (ap != null)
                    {
                        for (var k = 0; k < ap.Count; k++)
                        {
                            var ac = ap[k];
                            var assignedLongSide = assignedPackages2[ac];
                            if (assignedLongSide == -1)
                            {
                                assignedPackages2[ac] = l;
                                assignedPackages1[l] = ac;
                                value += similarityMatrix[l][ac];
                                break;
                            }

                            var j1 = similarityMatrix[l][ac];
                            var j2 = similarityMatrix[assignedLongSide][ac];
                            if (j1 > j2 || (l == ac && j1 == j2))
                            {
                                assignedPackages2[ac] = l;
                                assignedPackages1[l] = ac;
                                assignedPackages1[assignedLongSide] = -1;
                                value += j1 - j2;
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void SetLocationDifferenceToInitialSolution(int[] assignedPackages, int[] assignedInitialPackages)
        {
        }
    }
}
