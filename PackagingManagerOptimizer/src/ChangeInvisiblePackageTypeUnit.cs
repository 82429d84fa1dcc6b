/*
 * Picks a package whose invisible assignment sticks out of its package type, then moves its
 * contents into a package of another type. GetPackage runs only when the solution's invalidity is
 * nonzero, shuffles the packages and stores the chosen invisible assignment's index in
 * mAssignmentIndex. GetAssignments and DoChanges both read that index, so GetPackage must run
 * first, as the base Work does. The base constructor gets true, so the keep-positions path is
 * taken.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
    /// <summary>
    /// Changes the package type of an invisible package.
    /// </summary>
    public class ChangeInvisiblePackageTypeUnit : ChangePackageTypeUnit {
        /// <summary>
        /// The index of the invisible assignment.
        /// </summary>
        private int mAssignmentIndex;
        /// <summary>
        /// Creates a ChangeInvisiblePackageTypeUnit.
        /// </summary>
        public ChangeInvisiblePackageTypeUnit() : base(true) {
        }
        /// <summary>
        /// The stored index is carried over so that a copy made after GetPackage still addresses
        /// the same invisible assignment.
        /// </summary>
        public override SolvingUnit<Solution, InputData> Copy() {
            return new ChangeInvisiblePackageTypeUnit() {
                mAssignmentIndex = mAssignmentIndex
            };
        }
        /// <summary>
        /// The chosen invisible assignment is appended last, after the package's ordinary
        /// assignments, so it is moved along with them.
        /// </summary>
        protected override List<IAssignableElement> GetAssignments(Package p) {
            return new List<IAssignableElement>(p.Assignments) {
                p.InvisibleAssignments[mAssignmentIndex]
            };
        }
        protected override Package GetPackage(Solution s) {
            // With zero invalidity there is nothing to repair, and Work returns false.
            if (s.Invalidity == 0) {
                return null;
            }
            Package[] pkTypes = s.GetPackageArray(false);
            if (pkTypes.Length == 0) {
                return null;
            }
            // Shuffling makes the first matching package vary between calls.
            mRandom.RandomShuffle(pkTypes);
            foreach (Package pk in pkTypes) {
                for (int i = 0; i < pk.InvisibleAssignments.Count; ++i) {
                    IAssignableElement ass = pk.InvisibleAssignments[i];
                    if (ass != null) {
                        // A floor-level element counts only if it overhangs in X or Y.
                        if (ass.Location.Z == 0) {
                            if (ass.Location.X + ass.GetLength(s) >
                            pk.PackageType.Length ||
                            ass.Location.Y + ass.GetWidth(s) >
                            pk.PackageType.Width) {
                                // The footprint is clipped to the package bounds. For example,
                                // length 30 at X 80 in a type of length 100 gives 20, and only
                                // that inner part must fit a free space.
                                int length = Math.Min(ass.GetLength(s),
                                    pk.PackageType.Length - ass.Location.X);
                                int width = Math.Min(ass.GetWidth(s),
                                    pk.PackageType.Width - ass.Location.Y);
                                for (int j = 0; j < pk.FreeSpaces.Count; ++j) {
                                    if (pk.FreeSpaces[j].CanInsertItem(length,
                                    width, 0, ass.Location, null)) {
                                        mAssignmentIndex = i;
                                        return pk;
                                    }
                                }
                            }
                        } else if (ass.Location.Z + ass.GetHeight(s) >
                        pk.PackageType.Height) {
                            // Above the floor, only overhang in height counts, and the full
                            // footprint is tested.
                            for (int j = 0; j < pk.FreeSpaces.Count; ++j) {
                                if (pk.FreeSpaces[j].CanInsertItem(
                                    ass.GetLength(s), ass.GetWidth(s),
                                    0, ass.Location, null)) {
                                    mAssignmentIndex = i;
                                    return pk;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        protected override void DoChanges(Solution s, List<IAssignableElement>
        assignments, List<Location> locations, Package package, List<int> orderList,
        Package oldPackage, IAssignableElement ap = null) {
            if (ap != null) {
                s.GetPackage(ap.EnclosingPackageIndex).AddAssignment(ap, s);
            }
            // Adds the package, and while it holds exactly one assignment, follows that
            // assignment's index to the next package and adds it too. The loop stops at the first
            // package that does not hold exactly one assignment.
            while (package != null) {
                s.AddPackage(package);
                if (package.NrAssignments == 1) {
                    package = s.GetPackage(package.Assignments[0].GetIndex());
                } else {
                    break;
                }
            }
            // Elements are placed in orderList order, each at the location computed for it.
            for (int i = 0; i < orderList.Count; ++i) {
                int j = orderList[i];
                IAssignableElement ass = assignments[j];
                ass.Location = locations[j];
                package.AddAssignment(ass, s);
            }
            List<IAssignableElement> reversed =
                oldPackage.GetVerticalSortedAssignmentsFromTo(0,
                int.MaxValue, true);
            // Re-adds the old package's elements, skipping the chosen invisible assignment because
            // the loop above has already placed it.
            for (int i = 0; i < reversed.Count; ++i) {
                if (reversed[i] !=
                    oldPackage.InvisibleAssignments[mAssignmentIndex]) {
                    IAssignableElement ass =
                        reversed[i];
                    package.AddAssignment(ass, s, true);
                }
            }
        }
    }
}
