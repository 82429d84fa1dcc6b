/*
 * Moves a randomly chosen item: GetItem samples random packages and random assignment slots until
 * one item can be removed, and GetNewLocationItem finds another package with matching packing
 * class, single order, enough spare capacity and a free insert area, returning a placed copy of
 * the item. GetNewLocationItem shuffles the caller's package array in place.
 */
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Products.PackagingManager.Optimizer.SolvingUnits;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{

    public class MoveRandomItemUnit : MoveItemUnit
    {

        public MoveRandomItemUnit(int loc, int area) : base(loc, area, true, false) { }

        public override Synoro.Core.SolvingUnit<Solution, InputData> Copy()
        {
            return new MoveRandomItemUnit(mLocationing, mChooseArea);
        }


        protected override IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package)
        {
            itemsAbove = null;
            package = null;
            // Without packages there is no index to draw from.
            if (packages.Length == 0) return null;
            // Sampling is with replacement: at most 20 package draws, each with at most min(count,
            // 20) slot draws, so a package with 3 slots gets 3 tries. A removable item can
            // therefore be missed, and null is returned.
            for (int i = 0; i < 20; i++)
            {
                Package p = packages[mRandom.Next(0, packages.Length)];
                IAssignableElement res = null;
                for (int j = 0; j < p.Assignments.Count && (j < 20); j++)
                {
                    res = p.Assignments[mRandom.Next(0, p.Assignments.Count)];
                    // Null slots are skipped; the first drawn item that CanRemoveItem accepts
                    // wins, and itemsAbove is filled by reference.
                    if (res != null) if (p.CanRemoveItem(res, ref itemsAbove, s))
                        {
                            package = p;
                            return res;
                        }
                }
            }
            //no item could be removed
            return null;
        }

        protected override IAssignableElement GetNewLocationItem(Solution s, Package[] packages,
            IAssignableElement ae, Package removePackage, out Package insertPackage)
        {
            mRandom.RandomShuffle<Package>(packages);
            List<int> orderList;
            // Null when multi-order packing is allowed; the target's GetSingleOrder must then also
            // be null.
            Order order = ae.GetOrder(s).MultiOrderPackagingAllowed.Value ? null : ae.GetOrder(s);
            foreach (Package pack in packages)
            {
                if (pack == removePackage) continue; //don't put it on the source package
                Package opack = s.GetPackage(ae.EnclosingPackageIndex); //don't put it on the same package
                if (pack == opack) continue;
                if (pack.PackageType.PackageClass != ae.GetRequiredPacking(s)) continue; //different packing
                // Keeps the target from going overweight: the item's weight must fit into its idle
                // capacity.
                if (pack.GetIdleCapacity(s) < ae.GetWeight(s)) continue; //not overweight
                if (pack.GetSingleOrder(s) != order) continue;
                List<Rectangle> encoding = pack.GetInsertArea(s, ae, out orderList, false);
                if (encoding.Count > 0)
                {//insert
                    insertPackage = pack;
                    // The chosen index applies to both encoding and orderList, which come back
                    // parallel.
                    int firstArea = GetArea(encoding);
                    IAssignableElement insertItem = ae.Copy();
                    GetLocation(s, encoding[firstArea], orderList[firstArea], insertItem, insertPackage);
                    return insertItem;
                }
            }
            insertPackage = null;
            return null;
        }

        /// <summary>
        /// Builds 15 units: loc 1 to 5 combined with area 0 to 2.
        /// </summary>
        public static List<Synoro.Core.SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<Synoro.Core.SolvingUnit<Solution, InputData>>() {
                new MoveRandomItemUnit(1,0), new MoveRandomItemUnit(1,1),
                new MoveRandomItemUnit(1,2), new MoveRandomItemUnit(2,0),
                new MoveRandomItemUnit(2,1), new MoveRandomItemUnit(2,2),
                new MoveRandomItemUnit(3,0), new MoveRandomItemUnit(3,1),
                new MoveRandomItemUnit(3,2), new MoveRandomItemUnit(4,0),
                new MoveRandomItemUnit(4,1), new MoveRandomItemUnit(4,2),
                new MoveRandomItemUnit(5,0), new MoveRandomItemUnit(5,1),
                new MoveRandomItemUnit(5,2), 
            };
        }


    }



}
