/*
 * Overrides the package choice and element preparation of ShufflePackageUnit. It draws a random
 * package holding at most 200 assignments, randomly reorients each non-null element within the
 * positioning that element allows, and returns the elements in random order. CreateParameterized
 * builds thirteen variants over the two constructor settings.
 */
using Synoro.Core;
using Synoro.Util;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class ShuffleRotateRandomPackageUnit : ShufflePackageUnit
    {
        public ShuffleRotateRandomPackageUnit(int loc, int area) : base(loc, area)
        {
        }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new ShuffleRotateRandomPackageUnit(mLocationing, mChooseArea);
        }

        protected override Package GetPackage(Solution s)
        {
            List<Package> packages = s.GetPackageArray(true).ToList();

            if (packages.Count() == 0)
                return null;

            // Draws up to ten times, with replacement. If all ten draws miss, the result is null
            // even when a suitable package exists, and it is always null when every package has
            // more than 200 assignments.
            for (int i = 0; i < 10; ++i)
            {
                Package p = packages[mRandom.Next(0, packages.Count())];

                if (p.NrAssignments <= 200)
                    return p;
            }

            return null;
        }

        protected override List<IAssignableElement> GetAssignments(Solution s, Package p)
        {
            // Null slots are skipped, so the list can end up shorter than the capacity reserved
            // here.
            List<IAssignableElement> assignments = new List<IAssignableElement>(p.Assignments.Count);

            // One permutation array is reused for every element and reshuffled in place before
            // each SetPositioning call.
            Direction[] positioning = new Direction[3] { Direction.Width, Direction.Height, Direction.Length };

            for (int i = 0; i < p.Assignments.Count; ++i)
            {
                if (p.Assignments[i] != null)
                {
                    IAssignableElement ae = p.Assignments[i];
                    assignments.Add(ae);
                    if (ae.GetAvailablePositioning(s, null) == PositioningType.Rotatable)
                    {
                        // Rotatable elements are rotated about the length direction with
                        // probability one half; elements of any other positioning type keep their
                        // orientation.
                        if (mRandom.Next(0, 2) == 0)
                        {
                            ae.Rotate(Direction.Length);
                        }
                    }
                    else if (ae.GetAvailablePositioning(s, null) == PositioningType.Any)
                    {
                        mRandom.RandomShuffle(positioning);
                        ae.SetPositioning(positioning);
                    }
                    else if (ae.GetAvailablePositioning(s, null) == PositioningType.TiltableLight)
                    {
                        mRandom.RandomShuffle(positioning);
                        // For TiltableLight elements, the larger of the original width and height
                        // must not end up in the last slot. For example, width 40 and height 30
                        // give diff 10, so Width is switchable, and a shuffle of [Length, Height,
                        // Width] becomes [Length, Width, Height]. With equal sides, any
                        // permutation is kept.
                        int diff = ae.GetOriginalSide(s, Direction.Width) - ae.GetOriginalSide(s, Direction.Height);
                        if (diff != 0)
                        {
                            Direction switchableDir = diff > 0 ? Direction.Width : Direction.Height;

                            if (positioning[2] == switchableDir)
                            {
                                Direction tmp = positioning[1];
                                positioning[1] = switchableDir;
                                positioning[2] = tmp;
                            }
                        }

                        ae.SetPositioning(positioning);
                    }
                }
            }

            // Reordering the list afterwards randomizes the order in which elements are returned,
            // independently of their orientations.
            mRandom.RandomShuffle(assignments);

            return assignments;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            // Location 0 appears only with area 0, while locations 1 to 4 each pair with areas 0,
            // 1 and 2, giving thirteen units.
            return new List<SolvingUnit<Solution, InputData>>()
            {
                new ShuffleRotateRandomPackageUnit(0, 0),
                new ShuffleRotateRandomPackageUnit(1, 0),
                new ShuffleRotateRandomPackageUnit(1, 1),
                new ShuffleRotateRandomPackageUnit(1, 2),
                new ShuffleRotateRandomPackageUnit(2, 0),
                new ShuffleRotateRandomPackageUnit(2, 1),
                new ShuffleRotateRandomPackageUnit(2, 2),
                new ShuffleRotateRandomPackageUnit(3, 0),
                new ShuffleRotateRandomPackageUnit(3, 1),
                new ShuffleRotateRandomPackageUnit(3, 2),
                new ShuffleRotateRandomPackageUnit(4, 0),
                new ShuffleRotateRandomPackageUnit(4, 1),
                new ShuffleRotateRandomPackageUnit(4, 2),
            };
        }
    }
}
