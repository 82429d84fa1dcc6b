/*
 * Moves one badly placed item, together with what is stacked on it, toward its package's target
 * point inside the same package. The target is the centered position for centered package types,
 * and the origin for the others. GetItem scores items by squared distance from the target, times
 * stacked volume, divided by a per-package maximum. It keeps the highest-scoring item that a
 * free-space layer at its height can move toward the target. GetNewLocationItem then computes the
 * new location on a copy. The base MoveItemUnit is always given true as its third argument.
 */
using System;
using System.Collections.Generic;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class MoveBadAllocationItemUnit : MoveItemUnit
    {

        #region Initialize

        public MoveBadAllocationItemUnit(int loc, int area, bool moveStack = true)
            : base(loc, area, true, moveStack)
        {
        }

        #endregion Initialize

        #region SolvingUnit

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new MoveBadAllocationItemUnit(this.mLocationing, this.mChooseArea, this.mMoveStack);
        }

        #endregion SolvingUnit

        #region MoveStackedSolvingUnit

        protected override IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package)
        {
            itemsAbove = null;
            package = null;

            // Packages are shuffled in place and scanned in that order. Only the first package
            // that yields any candidate is used.
            mRandom.RandomShuffle(packages);
            foreach (Package p in packages)
            {
                double bestDist = 0;
                IAssignableElement bestItem = null;
                PackageType pt = p.PackageType;
                double xNorm = 0;
                double yNorm = 0;
                double max = 0;

                bool packCentered = pt.PackCentered.Value;

                if (packCentered)
                {
                    // Normalizer for centered types, the squared distance from a corner to the
                    // center. For example, Length 100 and Width 60 give 50² + 30² = 3400, with a
                    // target of (50, 30).
                    max = Math.Pow((double)(pt.Length / 2), 2.0) + Math.Pow((double)(pt.Width / 2), 2.0);

                    xNorm = pt.Length / 2.0;
                    yNorm = pt.Width / 2.0;
                }
                else
                {
                    // For other types the target stays at (0, 0) and max is the full squared
                    // diagonal. For example, 100 and 60 give 13600.
                    max = Math.Pow(pt.Length, 2.0) + Math.Pow(pt.Width, 2.0);
                }

                for (int i = p.Assignments.Count - 1; i >= 0; i--)
                {
                    IAssignableElement ae = p.Assignments[i];
                    if (ae == null) // every assignable item in the package has to be considered for removal
                        continue;
                    // With mMoveStack off, only items with nothing on top are considered.
                    if (ae.NrItemsAbove > 0 && !mMoveStack)
                        continue;

                    List<IAssignableElement> aeAbove = null;
                    // CanRemoveItem fills aeAbove with the items stacked on ae. Items that cannot
                    // be removed are skipped. Items with nothing above keep aeAbove null.
                    if (ae.NrItemsAbove > 0 && !p.CanRemoveItem(ae, ref aeAbove, s))
                        continue;
                   

                    // The target is the item corner that puts the item's center on the package
                    // center. For example, an item of length 20 in a package of length 100 gives
                    // 50 - 10 = 40.
                    double xCentered = xNorm - (packCentered ? ae.GetLength(s) / 2 : 0);
                    double yCentered = yNorm - (packCentered ? ae.GetWidth(s) / 2 : 0);

                    // The stacked items' volumes are added, because they move together with ae, so
                    // heavier stacks score higher.
                    long itemVolume = ae.GetVolume(s);
                    if (aeAbove != null)
                    {
                        for (int abV = 0; abV < aeAbove.Count; abV++)
                        {
                            itemVolume += aeAbove[abV].GetVolume(s);
                        }
                    }

                    // The squared distance is scaled by volume and normalized by max.
                    double distToCenter = (Math.Pow((xCentered - ae.Location.X), 2.0) + Math.Pow((yCentered - ae.Location.Y), 2.0)) * itemVolume / max;
                    // An item already at the target scores 0 and is never chosen. For example, an
                    // item at (40, 30) with target (40, 20), volume 1000 and max 3400 scores 100 *
                    // 1000 / 3400 ≈ 29.4.
                    if (distToCenter <= 0)
                        continue;

                    // Only a higher score can win. An exact tie replaces the current best only
                    // when mRandom.Next(0, 2) returns 1.
                    if (distToCenter <= bestDist && !(distToCenter == bestDist && mRandom.Next(0, 2) == 1))
                        continue;

                    // Scanning stops at the first layer lower than the item. The best values
                    // change only when a layer at the item's own Z can move it toward the target,
                    // so an item that cannot move never blocks lower-scoring ones.
                    for (int freeSpLayer = 0; freeSpLayer < p.FreeSpaces.Count; freeSpLayer++)
                    {
                        FreeSpaceLayer layer = p.FreeSpaces[freeSpLayer];
                        if (layer.Z < ae.Location.Z)
                            break;
                        if (layer.Z == ae.Location.Z && layer.CanMoveItemTowards(s, ae, (int)xCentered, (int)yCentered))
                        {
                            bestDist = distToCenter;
                            bestItem = ae;
                            package = p;
                            itemsAbove = aeAbove;
                        }
                    }
                }

                if (bestItem != null)
                    return bestItem; //  because every assignable item in the package has to be considered for removal. Don't wanna consider the same Package again and again.
            }

            // No package had a movable candidate; itemsAbove and package stay null.
            return null;
        }

        /// <summary>
        /// The item stays in its own package. The move is made on a copy, so ae keeps its old
        /// location. The new location comes from the first free-space layer at the item's Z. Null
        /// is returned when no layer has that Z.
        /// </summary>
        protected override IAssignableElement GetNewLocationItem(Solution s, Package[] packages, IAssignableElement ae, Package removePackage, out Package insertPackage)
        {
            insertPackage = removePackage;
            IAssignableElement newItem = ae.Copy();

            double xNorm = 0;
            double yNorm = 0;

            PackageType pt = removePackage.PackageType;
            bool packCentered = pt.PackCentered.Value;
            if (packCentered)
            {
                xNorm = pt.Length / 2.0;
                yNorm = pt.Width / 2.0;
            }

            double xCentered = xNorm - (packCentered ? ae.GetLength(s) / 2 : 0);
            double yCentered = yNorm - (packCentered ? ae.GetWidth(s) / 2 : 0);
            for (int freeSpLayer = 0; freeSpLayer < removePackage.FreeSpaces.Count; freeSpLayer++)
            {
                FreeSpaceLayer layer = removePackage.FreeSpaces[freeSpLayer];
                if (layer.Z == ae.Location.Z)
                {
                    newItem.Location = layer.MoveItemTowards(s, newItem, (int)xCentered, (int)yCentered);
                    return newItem;
                }
            }

            return null;
        }

        #endregion MoveStackedSolvingUnit

        #region Parameterized
        /// <summary>
        /// Builds 32 units: locationing 0 with area 0 only, and locationing 1 to 5 each with areas
        /// 0, 1 and 2. Every pair is made once with stack moving on and once off.
        /// </summary>
        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>()
            {
                new MoveBadAllocationItemUnit(0, 0, true),
                new MoveBadAllocationItemUnit(1, 0, true),
                new MoveBadAllocationItemUnit(1, 1, true),
                new MoveBadAllocationItemUnit(1, 2, true),
                new MoveBadAllocationItemUnit(2, 0, true),
                new MoveBadAllocationItemUnit(2, 1, true),
                new MoveBadAllocationItemUnit(2, 2, true),
                new MoveBadAllocationItemUnit(3, 0, true),
                new MoveBadAllocationItemUnit(3, 1, true),
                new MoveBadAllocationItemUnit(3, 2, true),
                new MoveBadAllocationItemUnit(4, 0, true),
                new MoveBadAllocationItemUnit(4, 1, true),
                new MoveBadAllocationItemUnit(4, 2, true),
                new MoveBadAllocationItemUnit(5, 0, true),
                new MoveBadAllocationItemUnit(5, 1, true),
                new MoveBadAllocationItemUnit(5, 2, true),
                new MoveBadAllocationItemUnit(0, 0, false),
                new MoveBadAllocationItemUnit(1, 0, false),
                new MoveBadAllocationItemUnit(1, 1, false),
                new MoveBadAllocationItemUnit(1, 2, false),
                new MoveBadAllocationItemUnit(2, 0, false),
                new MoveBadAllocationItemUnit(2, 1, false),
                new MoveBadAllocationItemUnit(2, 2, false),
                new MoveBadAllocationItemUnit(3, 0, false),
                new MoveBadAllocationItemUnit(3, 1, false),
                new MoveBadAllocationItemUnit(3, 2, false),
                new MoveBadAllocationItemUnit(4, 0, false),
                new MoveBadAllocationItemUnit(4, 1, false),
                new MoveBadAllocationItemUnit(4, 2, false),
                new MoveBadAllocationItemUnit(5, 0, false),
                new MoveBadAllocationItemUnit(5, 1, false),
                new MoveBadAllocationItemUnit(5, 2, false)
            };
        }
        #endregion Parameterized
    }
}
