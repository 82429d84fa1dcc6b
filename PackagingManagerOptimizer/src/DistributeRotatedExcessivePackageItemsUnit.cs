/*
 * Targets package types used more often than their available units. It picks an over-used type at
 * random, then a random package of that type with at most 200 assignments. It hands out copies of
 * that package's assignments, each given a random orientation its positioning type allows. Target
 * choice and applying the changes come from the base class, and CreateParameterized returns four
 * units, one per combination of checkWeight and distributeAll.
 */
using System.Collections.Generic;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Products.PackagingManager.Optimizer.SolvingUnits;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class DistributeRotatedExcessivePackageItemsUnit : DistributeUnit
    {
        public DistributeRotatedExcessivePackageItemsUnit(bool checkWeight, bool distributeAll) : base(checkWeight, distributeAll)
        {
        }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new DistributeRotatedExcessivePackageItemsUnit(mCheckWeight, mDistributeAll);
        }

        protected override Package GetDistributePackage(Solution s)
        {
            // With no excessive packages reported, the search below is skipped.
            if (s.NrExcessivePackages == 0)
            {
                return null;
            }

            // Shuffled indexes make the first over-used type found a random one rather than the
            // lowest index.
            int[] idxArray = new int[s.PackageCount.Length];
            for (int i = 0; i < idxArray.Length; i++)
            {
                idxArray[i] = i;
            }
            mRandom.RandomShuffle(idxArray);

            PackageType pt = null;
            foreach (int idx in idxArray)
            {
                // Example: PackageCount[idx] = 5 against NrUnits = 3 marks the type as over-used,
                // while 3 against 3 does not.
                if (s.PackageCount[idx] > s.Input.PackageTypes[idx].NrUnits)
                {
                    pt = s.Input.PackageTypes[idx];
                    break;
                }
            }
            
            // Reached when NrExcessivePackages is nonzero but no count exceeds its NrUnits.
            if (pt == null)
            {
                return null;
            }

            Package[] packageArray = s.GetPackageArray(true);
            // Shuffling and scanning the whole array checks every package, so null means no
            // package of this type has 200 or fewer assignments.
            mRandom.RandomShuffle(packageArray);
            foreach (Package p in packageArray)
            {
                if (p.PackageType == pt && p.NrAssignments <= 200)
                {
                    return p;
                }
            }

            return null;
        }

        protected override List<IAssignableElement> GetAssignments(Package p, Solution s)
        {
            List<IAssignableElement> assignments = new List<IAssignableElement>(p.NrAssignments);
            // Reshuffled before each use, so any order left over from an earlier item does not
            // matter.
            Direction[] pDir = {Direction.Length, Direction.Width, Direction.Height};
            for (int i = 0; i < p.Assignments.Count; i++)
            {
                if (p.Assignments[i] != null)
                {
                    IAssignableElement a = p.Assignments[i].Copy();
                    assignments.Add(a);
                    // No flag guards this, so every copied item gets a random orientation; a
                    // rotatable one is turned about the height axis half the time.
                    if (a.GetAvailablePositioning(s) == PositioningType.Rotatable)
                    {
                        if (mRandom.Next(0, 2) == 0)
                        {
                            a.Rotate(Direction.Height);
                        }
                    }
                    else if (a.GetAvailablePositioning(s) == PositioningType.Any)
                    {
                        mRandom.RandomShuffle(pDir);
                        a.SetPositioning(pDir);
                    }
                    else if (a.GetAvailablePositioning(s) == PositioningType.TiltableLight)
                    {
                        // Front = Vertical
                        mRandom.RandomShuffle(pDir);
                        // Example: the shuffle [Height, Width, Length] with a positive difference
                        // has Length last, so it swaps with index 1, giving [Height, Length,
                        // Width].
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
                new DistributeRotatedExcessivePackageItemsUnit(true, true),
                new DistributeRotatedExcessivePackageItemsUnit(false, true),
                new DistributeRotatedExcessivePackageItemsUnit(true, false),
                new DistributeRotatedExcessivePackageItemsUnit(false, false),
            };
            return list;
        }
    }
}
