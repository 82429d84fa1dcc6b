using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;
using System.Collections.Generic;
using System.Linq;
namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
    /// <summary>
    /// The base class of solving units that change the package type of packages.
    /// </summary>
    public abstract class ChangePackageTypeUnit : SolvingUnit<Solution, InputData> {
        /// <summary>
        /// A Randomizer.
        /// </summary>
        protected Randomizer mRandom = new Randomizer();
        /// <summary>
        /// Indicates whether the positions of the items should be kept when
        /// the package type changes.
        /// </summary>
        protected bool mKeepPositions;
        /// <summary>
        /// Creates a ChangePackageTypeUnit.
        /// </summary>
        /// <param name="keepPosition">Indicates whether the positions of the
        /// items should be kept when the package type changes.</param>
        protected ChangePackageTypeUnit(bool keepPosition)
        : base(ParallelizationType.Exclusive) {
            // Keeping positions copies item locations into the new type where they fit; otherwise
            // items are repacked from scratch.
            mKeepPositions = keepPosition;
        }
        /// <summary>
        /// Gets the package whose package type should be changed.
        /// </summary>
        /// <param name="s">The solution.</param>
        /// <returns>the package or null if none was found.</returns>
        protected abstract Package GetPackage(Solution s);
        /// <summary>
        /// Indicates whether the unit is relevant for the specified input.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <returns>true if there is more than one package type.</returns>
        public static bool IsRelevant(InputData input) {
            // Also true when there are no package types at all; only exactly one type makes a
            // change impossible.
            return input.PackageTypes.Length != 1;
        }
        /// <summary>
        /// Replaces one package with a package of another type of the same class that holds all its
        /// items. The solution is changed only when a new package, and any required outer packing,
        /// is found.
        /// </summary>
        public override bool Work(Solution s) {
            InputData input = s.Input;
            Package pk = GetPackage(s);
            if (pk == null) {
                return false;
            }
            List<IAssignableElement> asses = null;
            // Fills asses with the elements affected by the removal so they can be passed to
            // RemovePackage after the move.
            if (!s.CanRemovePackage(pk.Index, ref asses)) {
                return false;
            }
            List<IAssignableElement> assignments = GetAssignments(pk);
            // Weight of the content, used to filter candidate types by MaxWeight.
            int weight = 0;
            for (int i = 0; i < assignments.Count; ++i) {
                IAssignableElement ass = assignments[i];
                if (ass != null) {
                    weight += ass.GetWeight(s);
                }
            }
            // An already overweight content would rule out every type of no greater capacity;
            // resetting to 0 drops the weight filter so the swap can still happen.
            if (weight > pk.PackageType.MaxWeight) {
                weight = 0;
            }
            List<Location> locations;
            Package package;
            List<int> orderList;
            AssignedPackage assignedPk;
            if (CanInsertInFreePackage(s, pk, assignments, weight, out locations,
                out package, out orderList, out assignedPk)) {
                DoChanges(s, assignments, locations, package, orderList, pk,
                    assignedPk);
                // The old package is removed only after its items have been added to the new
                // package.
                s.RemovePackage(pk, asses);
                s.Update(false, false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Gets the assignments from the specified package.
        /// </summary>
        /// <param name="p">The package.</param>
        /// <returns>the assignments.</returns>
        protected virtual List<IAssignableElement> GetAssignments(Package p) {
            // Sorted bottom-up so that items resting on others come after their supports.
            if (mKeepPositions) {
                return p.GetVerticalSortedAssignmentsFromTo(0, int.MaxValue,
                    false);
            }
            List<IAssignableElement> asses =
                new List<IAssignableElement>(p.Assignments);
            // Shuffled so that repeated runs try different insertion orders.
            mRandom.RandomShuffle(asses);
            return asses;
        }
        /// <summary>
        /// Internal method. Changes the package type of the solution.
        /// </summary>
        /// <param name="s">The solution to modify.</param>
        /// <param name="assignments">The assignments that were found from the
        /// old package type.</param>
        /// <param name="locations">The locations of the assignments for the
        /// new package type.</param>
        /// <param name="package">The new package.</param>
        /// <param name="orderList">The order indices of the list of
        /// assignments.</param>
        /// <param name="oldPackage">The old package.</param>
        /// <param name="ap">An assigned AssignedPackage or null if none
        /// was needed.</param>
        protected virtual void DoChanges(Solution s, List<IAssignableElement>
        assignments, List<Location> locations, Package package, List<int> orderList,
        Package oldPackage, IAssignableElement ap = null) {
            // The new package's outer assignment is added first so that it is in place before the
            // items are moved.
            if (ap != null) {
                s.GetPackage(ap.EnclosingPackageIndex).AddAssignment(ap, s);
            }
            for (int i = 0; i < assignments.Count; ++i) {
                // orderList holds indices into assignments in insertion order; locations is
                // indexed the same way as assignments.
                int j = orderList[i];
                IAssignableElement ass = assignments[j];
                ass.Location = locations[j];
                package.AddAssignment(ass, s);
            }
        }
        /// <summary>
        /// Internal method. Finds an available package to use for the change.
        /// </summary>
        private bool CanInsertInFreePackage(Solution s, Package p,
        List<IAssignableElement> assignments, int weight, out List<Location>
        locations, out Package package, out List<int> orderList, out AssignedPackage
        ap) {
            // Candidate types: same package class, a different type, enough MaxWeight and at least
            // one unused unit left.
            List<PackageType> pkTypes = new List<PackageType>();
            for (int i = 0; i < s.PackageCount.Length; ++i) {
                PackageType pkType = s.Input.PackageTypes[i];
                if (pkType != p.PackageType &&
                    pkType.PackageClass == p.PackageType.PackageClass &&
                    pkType.MaxWeight >= weight &&
                    pkType.NrUnits - s.PackageCount[i] > 0) {
                    pkTypes.Add(pkType);
                }
            }
            while (pkTypes.Count > 0) {
                // Candidates are tried in random order; each failed type is removed, so each type
                // is tried at most once.
                int index = mRandom.Next(0, pkTypes.Count);
                package = new Package(pkTypes[index]);
                locations = new List<Location>(assignments.Count);
                orderList = new List<int>(assignments.Count);
                for (int i = 0; i < assignments.Count; ++i) {
                    locations.Add(null);
                }
                if ((mKeepPositions && CanMoveNotFittingItems(s, package,
                assignments, ref locations, ref orderList)) ||
                (!mKeepPositions && package.CanInsertAnyItems(assignments, ref
                locations, ref orderList, s, false) == assignments.Count)) {
                    // We found a package type to fit all elements inside!

                    if (PackPackage(s, weight + package.PackageType.Weight,
                        package, out ap)) {
                        return true;
                    }
                }
                pkTypes.RemoveAt(index);
            }
            // The out parameters are all null whenever false is returned.
            locations = null;
            package = null;
            orderList = null;
            ap = null;
            return false;
        }
        /// <summary>
        /// Internal method. Creates a new package.
        /// </summary>
        private bool PackPackage(Solution s, int weight, Package package,
        out AssignedPackage ap) {
            ap = null;
            List<Package> added = new List<Package>();
            added.Add(package);
            s.AddPackage(package);
            // Repeats because a newly created outer package may itself require further packing.
            while (package.PackageType.RequiredPacking != null) {
                ap = new AssignedPackage(package.Index);
                Location lockedLoc;
                List<PackageType> pkTypes;
                // An existing package is preferred; a matching one ends the loop and is returned
                // through ap for the caller to assign.
                foreach (Package p in s.Packages.Values) {
                    if (p.PackageType.PackageClass ==
                        package.PackageType.RequiredPacking &&
                        p.GetIdleCapacity(s) >= weight &&
                        p.CanInsertPackage(package, out lockedLoc, s)) {
                        ap.Location = lockedLoc;
                        ap.EnclosingPackageIndex = p.Index;
                        return true;
                    }
                }
                pkTypes = new List<PackageType>();
                for (int i = 0; i < s.PackageCount.Length; ++i) {
                    PackageType pkType = s.Input.PackageTypes[i];
                    if (pkType.PackageClass ==
                        package.PackageType.RequiredPacking &&
                        pkType.MaxWeight >= weight &&
                        pkType.Length >= package.GetSide(ap.GetXDirection()) &&
                        pkType.Width >= package.GetSide(ap.GetYDirection()) &&
                        pkType.Height >= package.GetSide(ap.GetZDirection()) &&
                        pkType.NrUnits - s.PackageCount[i] > 0) {
                        pkTypes.Add(pkType);
                    }
                }
                // With no usable outer type the whole chain is rolled back, so the solution is
                // left as before.
                if (pkTypes.Count == 0) {
                    for (int i = 0; i < added.Count; ++i) {
                        s.RemovePackage(added[i]);
                    }
                    return false;
                }
                package = new Package(pkTypes[mRandom.Next(0, pkTypes.Count)]);
                package.AddAssignment(ap, s);
                added.Add(package);
                s.AddPackage(package);
            }
            // No outer assignment is left for the caller to add; those made in this method are
            // already in place.
            ap = null;
            return true;
        }
        /// <summary>
        /// Internal method. Tries to set the positions of the not fitting items
        /// in a new package type.
        /// </summary>
        private bool CanMoveNotFittingItems(Solution s, Package package,
        List<IAssignableElement> assignments, ref List<Location> locations,
        ref List<int> orderList) {
            int fit;
            bool[] notFittingItems = GetNotFittingItems(s, package, assignments,
                out fit);
            // No items fit -> finish
            if (fit == assignments.Count) {
                return package.CanInsertAnyItems(assignments, ref locations,
                    ref orderList, s, false) == assignments.Count;
            }
            // All items fit -> save the locations of the elements
            // and finish
            if (fit == 0) {
                for (int i = 0; i < assignments.Count; ++i) {
                    orderList.Add(i);
                    locations[i] = assignments[i].Location;
                }
                return true;
            }
            int fitIndex = 0;
            // Fitting elements keep their locations, so only the not fitting ones are inserted.
            for (int i = 0; i < assignments.Count; ++i) {
                if (!notFittingItems[i]) {
                    locations[i] = assignments[i].Location;
                }
            }

            List<Rectangle> obstacles = new List<Rectangle>();
            List<Rectangle> addOccupied = new List<Rectangle>();
            List<int> zList = new List<int>();

            FreeSpaceLayer layer = package.FreeSpaces[0];
            // The bottom layer is filled first; this fills zList with the heights the following
            // layers start from.
            List<Rectangle> bottomOccupied = layer.OccupiedOrEmpty;
            SetFittingItems(s, package, assignments, locations, orderList,
                notFittingItems, ref fitIndex, ref obstacles, ref addOccupied,
                zList, layer.Z, layer, ref bottomOccupied);
            int bottomZ = System.Int32.MaxValue;
            fit -= package.CanInsertAnyItemsInLayer(
                s, layer, assignments, ref obstacles, ref addOccupied,
                ref zList, ref locations, null, fit,
                ref orderList, ref bottomZ);
            if (orderList.Count == assignments.Count) {
                return true;
            }
            while (zList.Count != 0) {
                int layerZ = zList[0];
                FreeSpaceLayer next = layer.GetNextLayer(
                    package.PackageType.Height - layerZ, layerZ);
                List<Rectangle> stackableSpaces = new List<Rectangle>();
                while (zList.Count > 0 && zList[0] == next.Z) {
                    stackableSpaces.Add(addOccupied[0]);
                    addOccupied.RemoveAt(0);
                    zList.RemoveAt(0);
                }
                List<Rectangle> occupied = next.OccupiedOrEmpty;
                if (obstacles.Count > 0 || stackableSpaces.Count > 0) {
                    next.GetObstacles(ref occupied, obstacles, stackableSpaces);
                    // remove used items
                    obstacles.RemoveRange(0, obstacles.Count -
                        addOccupied.Count);
                }
                SetFittingItems(s, package, assignments, locations, orderList,
                    notFittingItems, ref fitIndex, ref obstacles, ref addOccupied,
                    zList, layerZ, next, ref occupied);

                int z1 = System.Int32.MaxValue;
                fit -= package.CanInsertAnyItemsInLayer(
                    s, next, assignments, ref obstacles, ref addOccupied,
                    ref zList, ref locations, null, fit,
                    ref orderList, ref z1);
                if (orderList.Count == assignments.Count) {
                    // We managed to set all fitting items
                    return true;
                }
                layer = next;
            }
            return false;
        }
        /// <summary>
        /// Internal method. Sets the fitting items.
        /// </summary>
        private void SetFittingItems(Solution s, Package package,
        List<IAssignableElement> assignments, List<Location> locations,
        List<int> orderList, bool[] notFittingItems,
        ref int fit, ref List<Rectangle> addOccupied,
        ref List<Rectangle> stackableSpaces, List<int> zList, int layerZ,
        FreeSpaceLayer layer, ref List<Rectangle> obstacles) {
            while (fit < locations.Count && (notFittingItems[fit] ||
            assignments[fit].Location.Z == layerZ)) {
                IAssignableElement ass = assignments[fit];
                // Not fitting elements are passed over; they are inserted anew.
                if (notFittingItems[fit++]) {
                    continue;
                }
                locations[fit - 1] = ass.Location;
                orderList.Add(fit - 1);
                // Items that do not allow stacking reserve the space up to the top of the package.
                int z = ass.AllowsStackingAbove(s).Value ?
                    layerZ + ass.GetHeight(s) : package.PackageType.Height;
                int stackIndex = zList.Count;
                for (int i = 0; i < zList.Count; i++) {
                    if (zList[i] >= z) {
                        stackIndex = i;
                        break;
                    }
                }
                // zList stays sorted ascending, and addOccupied and stackableSpaces are kept at
                // the same index as their height.
                zList.Insert(stackIndex, z);
                addOccupied.Insert(stackIndex, new Rectangle(ass.Location.X,
                    ass.Location.Y, ass.Location.X + ass.GetLength(s),
                    ass.Location.Y + ass.GetWidth(s)));
                // The gap is split evenly on both sides; for example a length of 100 with a
                // stackable length of 80 gives a gap of 10 on each side.
                int stackableGapX = (ass.GetLength(s) - ass.GetStackableLength(s))
                    / 2;
                int stackableGapY = (ass.GetWidth(s) - ass.GetStackableWidth(s)) / 2;
                stackableSpaces.Insert(stackIndex, new Rectangle(ass.Location.X
                    + stackableGapX, ass.Location.Y + stackableGapY,
                    ass.Location.X + ass.GetLength(s) - stackableGapX,
                    ass.Location.Y + ass.GetWidth(s) - stackableGapY));
                layer.GetObstacles(ref obstacles, addOccupied, null);
            }
        }
        /// <summary>
        /// Internal method. Gets an array marking all the not fitting elements
        /// and sets count to the number of not fitting elements.
        /// </summary>
        private bool[] GetNotFittingItems(Solution s, Package package,
        List<IAssignableElement> assignments, out int count) {
            // An item is marked when it sticks out of the new type, or when it bears on an earlier
            // marked item, since it would lose its support.
            bool[] notFits = new bool[assignments.Count];
            count = 0;
            for (int i = 0; i < assignments.Count; ++i) {
                IAssignableElement ass = assignments[i];
                if (ass.Location.Z + ass.GetHeight(s) > package.PackageType.Height ||
                    ass.Location.X + ass.GetLength(s) >
                    package.PackageType.Length ||
                ass.Location.Y + ass.GetWidth(s) > package.PackageType.Width) {
                    notFits[i] = true;
                    // Stops early once all items are marked, which the caller treats as the repack
                    // case.
                    if (++count == assignments.Count) {
                        return notFits;
                    }
                } else {
                    for (int j = 0; j < i; ++j) {
                        if (notFits[j] &&
                            ass.HasBearingSurface(s, assignments[j])) {
                            notFits[i] = true;
                            if (++count == assignments.Count) {
                                return notFits;
                            }
                        }
                    }
                }
            }
            return notFits;
        }
        /// <summary>
        /// The name marks the keep-positions variant so both variants can be told apart.
        /// </summary>
        protected override string CreateName() {
            string name = base.CreateName();
            if (mKeepPositions) {
                name += "(keep positions)";
            }
            return name;
        }
    }
}
