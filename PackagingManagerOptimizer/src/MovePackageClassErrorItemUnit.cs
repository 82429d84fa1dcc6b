/*
 * Fixes package class errors by moving an item whose required packing differs from its package's
 * class into another package of the required class. GetItem visits the shuffled packages that have
 * package class errors, scans a shuffled copy of their assignments and returns the first
 * mismatched item that CanRemoveItem accepts. GetNewLocationItem then returns a copy of that item,
 * placed in the first other package that matches its class, has enough idle capacity for its
 * weight, has a matching single order and accepts it through CanInsertItem.
 */
using System.Collections.Generic;
using System.Linq;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class MovePackageClassErrorItemUnit : MoveItemUnit
    {
        public MovePackageClassErrorItemUnit(int loc, int area) : base(loc, area, true, false) { }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new MovePackageClassErrorItemUnit(mLocationing, mChooseArea);
        }

        public static bool IsRelevant(InputData input)
        {
            // Returns false only when the input has exactly one package class.
            return input.PackageClasses.Length != 1;
        }

        protected override IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package)
        {
            itemsAbove = null;
            package = null;
            if (packages.Length == 0)
            {
                // no packages found
                return null;
            }

            // search an item whose required package class differs from the package class.
            // the item can be inside the package or on top of the package. 
            mRandom.RandomShuffle(packages);
            foreach (Package p in packages)
            {
                if (p.NrPackageClassErrors > 0)
                {
                    PackageClass requiredPackageClass = p.PackageType.PackageClass;

                    // Shuffling a copy leaves the package's own Assignments list in its original
                    // order.
                    List<IAssignableElement> U = new List<IAssignableElement>(p.Assignments);
                    mRandom.RandomShuffle(U);
                    for (int i = 0; i < U.Count; i++)
                    {
                        IAssignableElement ai = U[i];
                        if (ai != null &&
                            ai.GetRequiredPacking(s) != requiredPackageClass &&
                            p.CanRemoveItem(ai, ref itemsAbove, s))
                        {
                            package = p;
                            return ai;
                        }
                    }
                }
            }
            return null;
        }

        protected override IAssignableElement GetNewLocationItem(Solution s, Package[] packages, IAssignableElement ae, Package removePackage, out Package insertPackage)
        {
            // search a new location for the item
            mRandom.RandomShuffle(packages);
            Order order = ae.GetOrder(s).MultiOrderPackagingAllowed.Value ? null : ae.GetOrder(s);
            foreach (Package p in packages)
            {
                // Both the package the item was removed from and the package at its
                // EnclosingPackageIndex are skipped.
                if (p == removePackage)
                {
                    continue;
                }
                if (p == s.GetPackage(ae.EnclosingPackageIndex))
                {
                    continue;
                }
                    // CanInsertItem supplies the location, so no insert area is chosen here. The
                    // conditions are checked left to right, so the insertion test runs only for
                    // packages that already match on class, capacity and order.
                    if (p.PackageType.PackageClass == ae.GetRequiredPacking(s) &&
                    p.GetIdleCapacity(s) >= ae.GetWeight(s) &&
                    p.GetSingleOrder(s) == order &&
                    p.CanInsertItem(ae, out Location newLocation, s, true, true, false))
                {
                    insertPackage = p;
                    IAssignableElement newAe = ae.Copy();
                    newAe.Location = newLocation;
                    return newAe;
                }
            }
            insertPackage = null;
            return null;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            // A single variant is created, with both locationing and area choice set to 0.
            return new List<SolvingUnit<Solution, InputData>>() { new MovePackageClassErrorItemUnit(0, 0) };
        }

    }
}
