/*
 * Handles a package's invisible assignments rather than its placed ones. While the solution is
 * invalid it picks a random package and copies its invisible assignments, giving each a random
 * allowed orientation if mRotate is set. It orders the candidate package keys with the source
 * package first. DoChanges then rebuilds the source's invisible list from items left without a
 * target, and adds the others to their target packages at the chosen locations.
 * CreateParameterized builds one unit for each of the eight combinations of the three flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class DistributeInvisibleItemsUnit : DistributeUnit
    {
        /// <summary>
        /// When true, GetAssignments gives each copied invisible item a random orientation that its
        /// positioning type allows.
        /// </summary>
        protected bool mRotate;

        public DistributeInvisibleItemsUnit(bool checkWeight, bool distributeAll, bool rotate) : base(checkWeight, distributeAll)
        {
            mRotate = rotate;
        }

        public override SolvingUnit<Solution,InputData> Copy()
        {
            return new DistributeInvisibleItemsUnit(mCheckWeight, mDistributeAll, mRotate);
        }

        protected override Package GetDistributePackage(Solution s)
        {
            // A solution with zero invalidity has nothing to fix, so no source package is chosen.
            if (s.Invalidity == 0)
            {
                return null;
            }

            Package[] packageArray = s.GetPackageArray(false);
            if (packageArray.Length == 0)
            {
                return null;
            }
            
            // Up to 10 draws with replacement, skipping packages with more than 200 invisible
            // assignments, so null can come back even when a smaller package exists.
            for (int i = 0; i < 10; i++)
            {
                Package rp = packageArray[mRandom.Next(0, packageArray.Length)];
                if (rp.NrInvisibleAssignments <= 200)
                {
                    return rp;
                }
            }
            return null;
        }

        protected override List<IAssignableElement> GetAssignments(Package p, Solution s)
        {
            List<IAssignableElement> assignments = new List<IAssignableElement>(p.NrInvisibleAssignments);
            Direction[] pDir = {Direction.Length, Direction.Width, Direction.Height};
            for (int i = 0; i < p.InvisibleAssignments.Count; i++)
            {
                if (p.InvisibleAssignments[i] != null)
                {
                    // Works on copies, so p.InvisibleAssignments stays untouched until DoChanges
                    // clears it; null slots are skipped, so result indexes may not match source
                    // indexes.
                    IAssignableElement a = p.InvisibleAssignments[i].Copy();
                    assignments.Add(a);
                    if (mRotate)
                    {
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
                            // The sign picks which of Length or Width must not end up last in
                            // pDir; a zero difference keeps the shuffled order.
                            int networkDirection = a.GetOriginalSide(s, Direction.Length) - a.GetOriginalSide(s, Direction.Width);
                            if (networkDirection != 0)
                            {
                                Direction notOriginalDirection = networkDirection > 0 ? Direction.Length : Direction.Width;
                                // Example: the shuffle gives [Width, Height, Length] with a
                                // positive difference, so Length trades places with Width's
                                // neighbour at index 1, giving [Width, Length, Height].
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
            }

            return assignments;
        }

        protected override Guid[] GetGuidList(Solution s, Package p)
        {
            Guid[] keys = s.Packages.Keys.ToArray();
            // Random key order with the source package's key then swapped into slot 0, for example
            // [A, P, B] becomes [P, A, B]; if p.Index is absent the order stays fully random.
            mRandom.RandomShuffle(keys);
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] == p.Index)
                {
                    keys[i] = keys[0];
                    keys[0] = p.Index;
                }
            }
            return keys;
        }

        protected override bool DoChanges(Solution s, List<IAssignableElement> assignments, List<Location> locations, 
            List<Package> packages, List<int> orderList, Package rPackage, List<IAssignableElement> itemsAbove, bool removePackage)
        {
            // assignments, locations and packages are parallel lists sharing one index, where a
            // null in packages means that item got no target; the source's invisible list is
            // rebuilt from scratch, so items not re-added here drop out of it.
            rPackage.ClearInvisibleAssignments(s);
            for (int j = 0; j < assignments.Count; j++)
            {
                if (packages[j] == null)
                {
                    rPackage.AddInvisibleAssignment(assignments[j], s);
                }
            }

            // orderList holds indexes into those parallel lists, in the order the items are
            // placed.
            for (int j = 0; j < orderList.Count; j++)
            {
                int index = orderList[j];
                Package p = packages[index];
                if (p == null)
                {
                    rPackage.AddInvisibleAssignment(assignments[index], s);
                    continue;
                }

                // A target package not yet in the solution is registered before its first
                // assignment is added.
                if (s.GetPackage(p.Index) == null)
                {
                    s.AddPackage(p);
                }
                IAssignableElement a = assignments[index];
                a.Location = locations[index];
                p.AddAssignment(a, s, false);
            }
            return true;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            List<SolvingUnit<Solution, InputData>> list;
            // Eight units, one per combination of checkWeight, distributeAll and rotate.
            list = new List<SolvingUnit<Solution, InputData>>
            {
                new DistributeInvisibleItemsUnit(true, false, false),
                new DistributeInvisibleItemsUnit(false, false, false),
                new DistributeInvisibleItemsUnit(true, true, false),
                new DistributeInvisibleItemsUnit(false, true, false),
                new DistributeInvisibleItemsUnit(true, false, true),
                new DistributeInvisibleItemsUnit(false, false, true),
                new DistributeInvisibleItemsUnit(true, true, true),
                new DistributeInvisibleItemsUnit(false, true, true),
            };
            return list;
        }
    }
}
