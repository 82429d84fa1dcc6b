/*
 * Relieves items that carry more weight from above than allowed by moving an item from the top of
 * such a stack into another package. GetItem walks each package's vertically sorted assignments
 * from the top, sharing every raised item's load and weight among the items under it by bearing
 * surface. On reaching an overloaded item it climbs through randomly chosen items resting on it
 * until it hits one with nothing recorded above. GetNewLocationItem then inserts a copy into the
 * first shuffled package of the required class with enough idle capacity and a matching single
 * order that offers an insert area.
 */
using System;
using System.Collections.Generic;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
    public class MoveOverweightFromAboveItemUnit : MoveItemUnit {
        public MoveOverweightFromAboveItemUnit(int loc, int area)
            : base(loc, area, true, false) { }

        public override SolvingUnit<Solution, InputData> Copy() {
            return new MoveOverweightFromAboveItemUnit(this.mLocationing, this.mChooseArea);
        }


        protected override IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package) {
            itemsAbove = null;
            package = null;
            // Returns null straight away when the solution reports no overweight from above;
            // itemsAbove is always null.
            if(s.NrOverweightFromAbove == 0) {
                return null;
            }
            mRandom.RandomShuffle(packages);
            foreach (Package p in packages) {
                List<IAssignableElement> aes = p.GetVerticalSortedAssignmentsFromTo(0, int.MaxValue, false);
                // lastAddedDescendantIndex[j] lists the items that passed load to j, and
                // aesOverweight[j] is the load j has received so far.
                List<int>[] lastAddedDescendantIndex = new List<int>[aes.Count];
                double[] aesOverweight = new double[aes.Count];
                // Load reaches j only from higher indices, so visiting from the last index down
                // completes each item's load before it is checked.
                for (int i = aes.Count - 1; i >= 0; i--) {
                    IAssignableElement ae = aes[i];
                    if (ae == null)
                        continue;
                    // Overloaded means load above the item's weight times
                    // MaxRelativeWeightFromAbove, or any load at all on an item that forbids
                    // stacking above.
                    if(aesOverweight[i] > ae.GetWeight(s) * s.Input.Configuration.MaxRelativeWeightFromAbove || (!ae.AllowsStackingAbove(s).Value && aesOverweight[i] > 0)) {
                        /* child can be next to remove */
                        int childIndex = i;
                        // Climbs by random picks through the items recorded on top until reaching
                        // one with nothing recorded above it, which is returned.
                        do {
                            childIndex = lastAddedDescendantIndex[childIndex][mRandom.Next(0, lastAddedDescendantIndex[childIndex].Count)];
                        } while (lastAddedDescendantIndex[childIndex] != null);
                        package = p;
                        return aes[childIndex];
                    } else if(ae.Location.Z != 0) {
                        /* child should keep in leafs from ae and distribute the overweight and add the overweight */
                        double aeArea = aesOverweight[i] + ae.GetWeight(s) * 100; /* + item overweight */

                        int[] rts = new int[i];
                        int baseSum = 0;
                        int firstChild = 0;
                        // Collects bearing surfaces with the items below, stopping once they add
                        // up exactly to the ground area; if they never do, firstChild stays 0 and
                        // all lower items count.
                        for (int j = i - 1; j >= 0; j--) {
                            int rt;
                            rt = ae.GetBearingSurface(s, aes[j]);
                            if (rt > 0) {
                                baseSum += rt;
                                rts[j] = rt;
                                if (baseSum == ae.GetGroundArea(s)) {
                                    firstChild = j;
                                    break;
                                }
                            }
                        }
                        for (int j = i - 1; j >= firstChild; j--) {
                            if(rts[j] > 0) {
                                // Shares the load in proportion to bearing surface. Example: load
                                // 500 over supports of 30 and 10 gives 375 and 125. With no
                                // support baseSum stays 0 and no share is computed.
                                aesOverweight[j] += (double)rts[j] / (double)baseSum * aeArea;
                                if (lastAddedDescendantIndex[j] == null) {
                                    lastAddedDescendantIndex[j] = new List<int>();
                                }
                                lastAddedDescendantIndex[j].Add(i);
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Any package may receive the item, the source included; the first in shuffled order that
        /// passes the checks and offers an insert area wins, and insertPackage is null when none
        /// does.
        /// </summary>
        protected override IAssignableElement GetNewLocationItem(Solution s, Package[] packages, IAssignableElement ae, Package removePackage, out Package insertPackage) {
            mRandom.RandomShuffle(packages);
            // When multi-order packaging is allowed, order is null, so only packages whose
            // GetSingleOrder returns null qualify; otherwise it must equal the item's order.
            Order order = ae.GetOrder(s).MultiOrderPackagingAllowed.Value ? null : ae.GetOrder(s);
            foreach (Package p in packages) {
                if (p.PackageType.PackageClass == ae.GetRequiredPacking(s) && p.GetIdleCapacity(s) >= ae.GetWeight(s) && p.GetSingleOrder(s) == order) {
                    List<int> rt;
                    // rt has one entry per area, and the entry for the chosen area is handed to
                    // GetLocation along with it.
                    List<Rectangle> rts = p.GetInsertArea(s, ae, out rt, false);
                    if(rts.Count > 0) {
                        insertPackage = p;
                        int idx = GetArea(rts);
                        IAssignableElement newAe = ae.Copy();
                        GetLocation(s, rts[idx], rt[idx], newAe, insertPackage);
                        return newAe;
                    }
                }
            }
            insertPackage = null;
            return null;
        }

        /// <summary>
        /// Yields 15 units, locationing 1 to 5 each with area choice 0, 1 and 2, with no
        /// locationing 0; input is not consulted.
        /// </summary>
        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input) {
            List<SolvingUnit<Solution, InputData>> ret = new List<SolvingUnit<Solution, InputData>>();
            ret.Add(new MoveOverweightFromAboveItemUnit(1, 0));
            ret.Add(new MoveOverweightFromAboveItemUnit(1, 1));
            ret.Add(new MoveOverweightFromAboveItemUnit(1, 2));
            ret.Add(new MoveOverweightFromAboveItemUnit(2, 0));
            ret.Add(new MoveOverweightFromAboveItemUnit(2, 1));
            ret.Add(new MoveOverweightFromAboveItemUnit(2, 2));
            ret.Add(new MoveOverweightFromAboveItemUnit(3, 0));
            ret.Add(new MoveOverweightFromAboveItemUnit(3, 1));
            ret.Add(new MoveOverweightFromAboveItemUnit(3, 2));
            ret.Add(new MoveOverweightFromAboveItemUnit(4, 0));
            ret.Add(new MoveOverweightFromAboveItemUnit(4, 1));
            ret.Add(new MoveOverweightFromAboveItemUnit(4, 2));
            ret.Add(new MoveOverweightFromAboveItemUnit(5, 0));
            ret.Add(new MoveOverweightFromAboveItemUnit(5, 1));
            ret.Add(new MoveOverweightFromAboveItemUnit(5, 2));
            return ret;
        }
    }
}
