/*
 * Picks a package at random and hands its assignments to the base distribution logic as copies
 * with random orientations. Target choice and applying the changes come from the base class.
 * CreateParameterized returns four units, one per combination of checkWeight and distributeAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class DistributeRotatedRandomPackageItemsUnit : DistributeUnit
    {
        public DistributeRotatedRandomPackageItemsUnit(bool checkWeight, bool distributeAll) : base(checkWeight, distributeAll)
        {
        }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new DistributeRotatedRandomPackageItemsUnit(mCheckWeight, mDistributeAll);
        }

        protected override Package GetDistributePackage(Solution s)
        {
            Package[] packageArray = s.GetPackageArray(true);
            if (packageArray.Length == 0)
            {
                return null;
            }
            
            // At most 10 draws with replacement; a package with over 200 assignments is passed
            // over, so null can come back even when a smaller package exists.
            for (int i = 0; i < 10; i++)
            {
                Package rp = packageArray[mRandom.Next(0, packageArray.Length)];
                if (rp.NrAssignments <= 200)
                {
                    return rp;
                }
            }
            return null;
        }

        protected override List<IAssignableElement> GetAssignments(Package p, Solution s)
        {
            // Capacity counts all slots including nulls, but only non-null ones are copied, so the
            // result may be shorter than p.Assignments.
            List<IAssignableElement> assignments = new List<IAssignableElement>(p.Assignments.Count);
            Direction[] pDir = {Direction.Length, Direction.Width, Direction.Height};
            for (int i = 0; i < p.Assignments.Count; i++)
            {
                if (p.Assignments[i] != null)
                {
                    // Only the copy is reoriented, so the package's own assignments are left
                    // unchanged here.
                    IAssignableElement a = p.Assignments[i].Copy();
                    assignments.Add(a);
                    if (a.GetAvailablePositioning(s) == PositioningType.Rotatable)
                    {
                        // A coin flip, so half the rotatable items are turned about the height
                        // axis and the rest keep their orientation.
                        if (mRandom.Next(0, 2) == 0)
                        {
                            a.Rotate(Direction.Height);
                        }
                    }
                    else if (a.GetAvailablePositioning(s) == PositioningType.Any)
                    {
                        // With Any positioning every axis order is allowed, so the shuffled pDir
                        // is used as is.
                        mRandom.RandomShuffle(pDir);
                        a.SetPositioning(pDir);
                    }
                    else if (a.GetAvailablePositioning(s) == PositioningType.TiltableLight)
                    {
                        // Front = Vertical
                        mRandom.RandomShuffle(pDir);
                        // The sign decides which of Length or Width may not be put last, and zero
                        // keeps the shuffle. Example: [Length, Height, Width] with a negative
                        // difference has Width last, so it moves to index 1, giving [Length,
                        // Width, Height].
                        int networkDirection = a.GetOriginalSide(s, Direction.Length) - a.GetOriginalSide(s, Direction.Width);
                        if (networkDirection != 0)
                        {
                            Direction notOriginalDirection = networkDirection > 0 ? Direction.Length : Direction.Width;
                            if (pDir[2] == notOriginalDirection)
                            {
                                pDir[2] = pDir[1];
                                pDir[1] = notOriginalDirection;
                            }
                        }

                        a.SetPositioning(pDir);
                    }
                }
            }

            return assignments;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            List<SolvingUnit<Solution, InputData>> list;
            list = new List<SolvingUnit<Solution, InputData>>
            {
                new DistributeRotatedRandomPackageItemsUnit(true, true),
                new DistributeRotatedRandomPackageItemsUnit(false, true),
                new DistributeRotatedRandomPackageItemsUnit(true, false),
                new DistributeRotatedRandomPackageItemsUnit(false, false),
            };
            return list;
        }
    }
}
