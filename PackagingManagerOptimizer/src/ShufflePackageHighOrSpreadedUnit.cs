/*
 * Repacks one random package after first turning its tiltable items to suit the package type: when
 * PackSpreaded is set, items are laid flat, and otherwise they are stood up. GetPackage picks the
 * package, GetAssignments returns its non-null items rotated and shuffled, and GetArea limits the
 * base area choice to the trailing run of equal z values (spread) or the leading run (not spread).
 * CreateParameterized builds the unit variants.
 */
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Products.PackagingManager.Optimizer.SolvingUnits;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class ShufflePackageHighOrSpreadedUnit : ShufflePackageUnit
    {
        public ShufflePackageHighOrSpreadedUnit(int loc, int area) : base(loc, area) { }

        public override Synoro.Core.SolvingUnit<Solution, InputData> Copy()
        {
            return new ShufflePackageHighOrSpreadedUnit(mLocationing, mChooseArea);
        }

        protected override Package GetPackage(Solution s)
        {
            Package[] packages = s.GetPackageArray(true);
            if (packages.Length == 0) return null;
            // Up to 10 draws with replacement; packages with more than 200 assignments are
            // skipped, so null is returned if every draw hits one of them.
            for (int i = 0; i < 10; i++)
            {
                Package p = packages[mRandom.Next(0, packages.Length)];
                if (p.NrAssignments > 200) continue; //too expensive if more than 200
                return p;
            }
            //no re-packaging possible
            return null;
        }

        protected override List<IAssignableElement> GetAssignments(Solution s, Package p)
        {
            List<IAssignableElement> assignments = new List<IAssignableElement>();
            bool spread = p.PackageType.PackSpreaded.Value;
            for (int i = 0; i < p.Assignments.Count; i++)
            {
                IAssignableElement item = p.Assignments[i];
                if (p.Assignments[i] == null) continue;
                // Only items with positioning Any or TiltableLight are rotated; all others are
                // added unchanged.
                if (item.GetAvailablePositioning(s, null) == PositioningType.Any 
                    || item.GetAvailablePositioning(s, null) == PositioningType.TiltableLight)
                {
                    // GetRotateItem returns the same object it is given, rotated or not.
                    item = GetRotateItem(spread, item, s);
                }
                assignments.Add(item);
            }
            // The shuffle randomizes the order in which items are offered for placement.
            mRandom.RandomShuffle<IAssignableElement>(assignments);
            return assignments;
        }


        /// <summary>
        /// Spread mode swaps the smaller horizontal side with the height when that side is lower
        /// than the height, so the item lies flatter: l=10, w=4, h=6 becomes 10,6,4, and the height
        /// is now 4. Non-spread mode raises the height instead.
        /// </summary>
        private static IAssignableElement GetRotateItem(bool spread, IAssignableElement ae, Solution s)
        {
            if (spread)
            {
                if (ae.GetWidth(s) <= ae.GetLength(s))
                { // rotate w->l
                    if (ae.GetWidth(s) < ae.GetHeight(s))
                    {//rotated turn l,w,h -> l,h,w
                        ae.Rotate(Direction.Length);
                        return ae;
                    }
                }
                else
                { //rotate l-> -w
                    if (ae.GetLength(s) < ae.GetHeight(s))
                    { // rotated turn w,l,h -> h,l,w
                        ae.Rotate(Direction.Width);
                        return ae;
                    }
                }
            }
            else
            {
                // For Any, the larger horizontal side goes up if it exceeds the height: l=4, w=10,
                // h=6 becomes 4,6,10. For TiltableLight the other horizontal side is used.
                if (ae.GetWidth(s) >= ae.GetLength(s))
                { // rotate w->l
                    if (ae.GetAvailablePositioning(s, null) == PositioningType.Any)
                    {
                        if (ae.GetWidth(s) > ae.GetHeight(s))
                        { // rotated turn l,w,h -> l,h,w
                            ae.Rotate(Direction.Length);
                            return ae;
                        }
                    }
                    else
                    {
                        if (ae.GetLength(s) > ae.GetHeight(s))
                        { // rotated turn w,l,h -> h,l,w
                            ae.Rotate(Direction.Width);
                            return ae;
                        }
                    }
                }
                else
                { //rotate l-> -w
                    if (ae.GetAvailablePositioning(s, null) == PositioningType.Any)
                    {
                        if (ae.GetLength(s) > ae.GetHeight(s))
                        { // rotated turn w,l,h -> h,l,w
                            ae.Rotate(Direction.Width);
                            return ae;
                        }
                    }
                    else
                    {
                        if (ae.GetWidth(s) > ae.GetHeight(s))
                        { //rotated turn l,w,h -> l,h,w
                            ae.Rotate(Direction.Length);
                            return ae;
                        }
                    }
                }
            }
            // If no condition holds, the item keeps its current orientation.
            return ae;
        }

        /// <summary>
        /// zList must hold at least one entry. area is narrowed to one run of equal z values, while
        /// base.GetArea still receives the full zList.
        /// </summary>
        protected override int GetArea(List<Rectangle> area, List<int> zList, Package p)
        {
            if (p.PackageType.PackSpreaded.Value)
            {
                // Walks back from the last entry while z equals the last z. For [0,0,5,5,5] it
                // stops at index 1, takes areas 2..4, and adds 2 back to the base's index.
                int startchanged = zList.Count - 2;
                int testlevel = zList[zList.Count - 1];
                while ((startchanged >= 0) && (zList[startchanged] == testlevel)) startchanged--;
                return startchanged + 1 +
                    base.GetArea(area.GetRange(startchanged + 1, zList.Count - 1 - startchanged), zList, p);
            }
            else
            {
                // Counts the leading entries equal to zList[0]: for [0,0,5], i ends at 2 and only
                // areas 0 and 1 are offered.
                int i = 1;
                int testlevel = zList[0];
                while ((i < zList.Count) && (zList[i] == testlevel)) i++;
                return base.GetArea(area.GetRange(0, i), zList, p);
            }
        }

        /// <summary>
        /// Builds 12 units: loc 1 to 4 combined with area 0 to 2.
        /// </summary>
        public static List<Synoro.Core.SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<Synoro.Core.SolvingUnit<Solution, InputData>>() {
                new ShufflePackageHighOrSpreadedUnit(1,0), new ShufflePackageHighOrSpreadedUnit(1,1),
                new ShufflePackageHighOrSpreadedUnit(1,2), new ShufflePackageHighOrSpreadedUnit(2,0),
                new ShufflePackageHighOrSpreadedUnit(2,1), new ShufflePackageHighOrSpreadedUnit(2,2),
                new ShufflePackageHighOrSpreadedUnit(3,0), new ShufflePackageHighOrSpreadedUnit(3,1),
                new ShufflePackageHighOrSpreadedUnit(3,2), new ShufflePackageHighOrSpreadedUnit(4,0),
                new ShufflePackageHighOrSpreadedUnit(4,1), new ShufflePackageHighOrSpreadedUnit(4,2),
            };
        }
    
    }
}
