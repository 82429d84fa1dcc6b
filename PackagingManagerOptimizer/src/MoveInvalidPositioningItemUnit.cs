/*
 * Repairs positioning errors by taking an item flagged with PositioningError out of its package
 * and placing it in a different package. GetItem visits the shuffled packages that report
 * positioning errors, gathers their flagged items in random order and returns the first one that
 * CanRemoveItem accepts, which also fills itemsAbove through the ref argument. GetNewLocationItem
 * then copies that item, resets its orientation and searches the other packages for an insert
 * area, trying one rotation about the height axis when the reset orientation finds none.
 */
using System.Collections.Generic;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class MoveInvalidPositioningItemUnit : MoveItemUnit
    {
        public MoveInvalidPositioningItemUnit(int loc, int area) : base(loc, area, true, false) { }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new MoveInvalidPositioningItemUnit(mLocationing, mChooseArea);
        }

        /// <summary>
        /// Returns false when the input says all items allow any positioning, so the unit is used
        /// only when some item constrains its orientation.
        /// </summary>
        public static bool IsRelevant(InputData input)
        {
            return !input.AllItemsAnyPositioning;
        }

        protected override IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package)
        {
            itemsAbove = null;
            package = null;
            // With no packages, or no positioning errors counted in the solution, no item is
            // returned and the scans below are skipped.
            if (packages.Length == 0 || s.NrPositioningErrors == 0)
            {
                return null;
            }
            mRandom.RandomShuffle(packages);
            foreach (Package p in packages)
            {
                if (p.NrPositioningErrors > 0)
                {
                    // Null slots in Assignments are skipped, and only items whose PositioningError
                    // flag is set are collected.
                    List<IAssignableElement> erroneousItems = new List<IAssignableElement>();
                    for(int i = 0, j = 0; j < p.Assignments.Count && i < p.NrAssignments; ++j)
                    {
                        IAssignableElement ai = p.Assignments[j];
                        if (ai != null && ai.PositioningError)
                        {
                            erroneousItems.Add(ai);
                        }
                    }
                    mRandom.RandomShuffle(erroneousItems);
                    for(int i = 0; i < erroneousItems.Count; i++)
                    { 
                            // The first flagged item that the package lets go of is returned with
                            // its package; if none can be removed, the search moves on to the next
                            // package.
                            if (p.CanRemoveItem(erroneousItems[i], ref itemsAbove, s))
                        {
                            package = p;
                            return erroneousItems[i];
                        }
                    }
                }
            }
            return null;
        }

        protected override IAssignableElement GetNewLocationItem(Solution s, Package[] packages, IAssignableElement ae, Package removePackage, out Package insertPackage)
        {
            mRandom.RandomShuffle(packages);
            // When multi-order packaging is allowed, order is null, so only packages whose
            // GetSingleOrder returns null qualify; otherwise the package's single order must equal
            // the item's order.
            Order order = ae.GetOrder(s).MultiOrderPackagingAllowed.Value ? null : ae.GetOrder(s);
            List<int> zList;
            IAssignableElement newAe = ae.Copy();
            foreach (Package p in packages)
            {
                // The item's current package is skipped, so a move found here always changes the
                // package.
                if (p == s.GetPackage(ae.EnclosingPackageIndex))
                {
                    continue;
                }
                if (p.PackageType.PackageClass == ae.GetRequiredPacking(s) &&
                p.GetIdleCapacity(s) >= ae.GetWeight(s) &&
                 p.GetSingleOrder(s) == order)
                {
                    // The same copy is reused for every candidate package, so its orientation is
                    // reset here before each attempt, which undoes a rotation left over from the
                    // previous package.
                    newAe.SetPositioning(Direction.Length, Direction.Width, Direction.Height);
                    List<Rectangle> possibleArea = p.GetInsertArea(s, newAe, out zList, false);
                    if (possibleArea.Count == 0)
                    {
                        newAe.Rotate(Direction.Height);
                        possibleArea = p.GetInsertArea(s, newAe, out zList, false);
                    }
                    if (possibleArea.Count > 0)
                    {
                        insertPackage = p;
                        int a = GetArea(possibleArea);
                        // The index from GetArea selects both the rectangle and its matching z
                        // value in zList.
                        GetLocation(s, possibleArea[a], zList[a], newAe, insertPackage);
                        return newAe;
                    }
                }
            }
            insertPackage = null;
            return null;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>()
            {
                new MoveInvalidPositioningItemUnit(1, 0), new MoveInvalidPositioningItemUnit(1, 1), new MoveInvalidPositioningItemUnit(1, 2),
                new MoveInvalidPositioningItemUnit(2, 0), new MoveInvalidPositioningItemUnit(2, 1), new MoveInvalidPositioningItemUnit(2, 2),
                new MoveInvalidPositioningItemUnit(3, 0), new MoveInvalidPositioningItemUnit(3, 1), new MoveInvalidPositioningItemUnit(3, 2),
                new MoveInvalidPositioningItemUnit(4, 0), new MoveInvalidPositioningItemUnit(4, 1), new MoveInvalidPositioningItemUnit(4, 2),
                new MoveInvalidPositioningItemUnit(5, 0), new MoveInvalidPositioningItemUnit(5, 1), new MoveInvalidPositioningItemUnit(5, 2)
            };
        }
    }
}
