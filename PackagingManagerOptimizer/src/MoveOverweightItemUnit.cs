/*
 * Moves one item off an overweight package: GetItem finds an item that can be removed from a
 * package whose idle capacity is negative, and GetNewLocationItem finds another package with the
 * same packing class, the same single order and enough spare capacity, then returns a copy of the
 * item placed there. Both overrides shuffle the caller's package array in place. IsRelevant
 * reports whether the input allows overweight at all.
 */
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Products.PackagingManager.Optimizer.SolvingUnits;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{

    public class MoveOverweightItemUnit : MoveItemUnit
    {
        /// <summary>
        /// Passes loc and area through to MoveItemUnit; the two boolean flags are fixed for this
        /// unit.
        /// </summary>
        public MoveOverweightItemUnit(int loc, int area) : base(loc, area, true, false) { }

        public override Synoro.Core.SolvingUnit<Solution, InputData> Copy()
        {
            // The copy keeps both parameters, so it behaves like the original.
            return new MoveOverweightItemUnit(mLocationing, mChooseArea);
        }

        public static bool IsRelevant(InputData input)
        {
            return input.OverweightPossible;
        }

        protected override IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package)
        {
            itemsAbove = null;
            package = null;
            // With no overweight in the solution there is nothing to move, so null is returned and
            // both out values stay null.
            if (s.Overweight == 0) return null;
            mRandom.RandomShuffle<Package>(packages);
            foreach (Package p in packages)
            {

                // Only packages with negative idle capacity are sources: an idle capacity of -3
                // qualifies, 0 does not.
                if (p.GetIdleCapacity(s) < 0)
                {
                    // Nulls are empty slots; the non-null items go into a separate list so that
                    // shuffling does not reorder the package's own assignments.
                    List<IAssignableElement> rest = new List<IAssignableElement>();
                    for (int j = 0; j < p.Assignments.Count; j++)
                    {
                        IAssignableElement ae = p.Assignments[j];
                        if (ae != null) rest.Add(ae);
                    }
                    mRandom.RandomShuffle<IAssignableElement>(rest);
                    for (int j = 0; j < rest.Count; j++)
                    {
                        IAssignableElement ae = rest[j];
                        // The first item in random order that CanRemoveItem accepts wins;
                        // itemsAbove is filled by reference through that call.
                        if (p.CanRemoveItem(ae, ref itemsAbove, s))
                        {
                            package = p;
                            return ae;
                        }
                    }
                }
            }
            return null;
        }

        protected override IAssignableElement GetNewLocationItem(Solution s, Package[] packages, 
            IAssignableElement ae, Package removePackage, out Package insertPackage)
        {
            mRandom.RandomShuffle<Package>(packages);
            List<int> orderList;
            // When multi-order packing is allowed this is null, so the check below then requires a
            // target whose GetSingleOrder is also null.
            Order order = ae.GetOrder(s).MultiOrderPackagingAllowed.Value ? null : ae.GetOrder(s);
            foreach (Package pack in packages)
            {
                if (pack == removePackage) continue; //don't put it on the source package
                Package opack = s.GetPackage(ae.EnclosingPackageIndex); //don't put it on the same package
                if (pack == opack) continue;
                if (pack.PackageType.PackageClass != ae.GetRequiredPacking(s)) continue; //different packing
                // The target must have at least the item's weight free, so the move cannot push it
                // over: idle 5 with weight 5 passes, weight 6 is skipped.
                if (pack.GetIdleCapacity(s) < ae.GetWeight(s)) continue; //not overweight
                if (pack.GetSingleOrder(s) != order) continue;
                // orderList comes back parallel to encoding, so one index selects both a rectangle
                // and its order value.
                List<Rectangle> encoding = pack.GetInsertArea(s, ae, out orderList, false);
                if (encoding.Count > 0)
                {//insert
                    insertPackage = pack;
                    int firstArea = GetArea(encoding);
                    // A copy is positioned and returned; the item passed in is not relocated here.
                    IAssignableElement insertItem = ae.Copy();
                    GetLocation(s, encoding[firstArea], orderList[firstArea], insertItem, insertPackage);
                    return insertItem;
                }
            }
            insertPackage = null;
            return null;
        }

        /// <summary>
        /// Builds 15 units, one for each loc from 1 to 5 combined with each area from 0 to 2.
        /// </summary>
        public static List<Synoro.Core.SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<Synoro.Core.SolvingUnit<Solution, InputData>>() {
                new MoveOverweightItemUnit(1,0), new MoveOverweightItemUnit(1,1),
                new MoveOverweightItemUnit(1,2), new MoveOverweightItemUnit(2,0),
                new MoveOverweightItemUnit(2,1), new MoveOverweightItemUnit(2,2),
                new MoveOverweightItemUnit(3,0), new MoveOverweightItemUnit(3,1),
                new MoveOverweightItemUnit(3,2), new MoveOverweightItemUnit(4,0),
                new MoveOverweightItemUnit(4,1), new MoveOverweightItemUnit(4,2),
                new MoveOverweightItemUnit(5,0), new MoveOverweightItemUnit(5,1),
                new MoveOverweightItemUnit(5,2), 
            };
        }
    }

}
