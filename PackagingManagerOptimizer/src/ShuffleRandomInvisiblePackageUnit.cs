/*
 * Repacks a random package together with its invisible assignments, and only while the solution
 * has nonzero invalidity. GetAssignments merges visible and invisible items, and DoChanges
 * rebuilds the package so that items that got a location become visible assignments, while items
 * left without a location are stored as invisible.
 */
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Optimizer.SolvingUnits;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{

    public class ShuffleRandomInvisiblePackageUnit : ShufflePackageUnit
    {
        public ShuffleRandomInvisiblePackageUnit(int loc, int area) : base(loc, area) { }

        public override Synoro.Core.SolvingUnit<Solution, InputData> Copy()
        {
            return new ShuffleRandomInvisiblePackageUnit(mLocationing, mChooseArea);
        }

        protected override Package GetPackage(Solution s)
        {
            // With zero invalidity no package is returned, so the unit does nothing.
            if(s.Invalidity == 0) return null; //improves performance a lot if no really invalid
            Package[] packages = s.GetPackageArray(false);
            if (packages.Length == 0) return null;
            // Up to 10 random draws with replacement; packages with more than 200 assignments are
            // skipped, and null is returned if every draw hits one.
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
            // Visible items come first, then invisible ones; the shuffle below erases that order.
            AddItems(assignments, p.Assignments);
            AddItems(assignments, p.InvisibleAssignments);
            mRandom.RandomShuffle<IAssignableElement>(assignments);
            return assignments;
        }

        private static void AddItems(List<IAssignableElement> res, List<IAssignableElement> assignments)
        {
            for (int i = 0; i < assignments.Count; i++)
            {
                IAssignableElement item = assignments[i];
                if (assignments[i] == null) continue;
                res.Add(item);
            }
        }

        /// <summary>
        /// assignments and locations are indexed in parallel; orderList gives the sequence in which
        /// placed items are re-added.
        /// </summary>
        protected override void DoChanges(Solution s, Package p, List<IAssignableElement> assignments,
            List<Location> locations, List<int> orderList)
        {
            p.Clear(s, false);
            for (int i = 0; i < orderList.Count; i++)
            {
                IAssignableElement ae = assignments[orderList[i]];
                // A previously invisible item is taken off the invisible list before it is added
                // as visible, so it is not held in both.
                if (ae.Invisible) p.RemoveInvisibleAssignment(ae.Index, s);
                ae.Location = locations[orderList[i]];
                p.AddAssignment(ae, s, false);
            }
            // Any item left with a null location becomes invisible; items that were already
            // invisible are not added a second time.
            for (int j = 0; j < assignments.Count; j++)
            {
                if (locations[j] == null) {
                    IAssignableElement ae = assignments[j];
                    if (!ae.Invisible) p.AddInvisibleAssignment(ae, s);
                }
            }
        }

        /// <summary>
        /// Builds 12 units: loc 1 to 4 combined with area 0 to 2.
        /// </summary>
        public static List<Synoro.Core.SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<Synoro.Core.SolvingUnit<Solution, InputData>>() {
                new ShuffleRandomInvisiblePackageUnit(1,0), new ShuffleRandomInvisiblePackageUnit(1,1),
                new ShuffleRandomInvisiblePackageUnit(1,2), new ShuffleRandomInvisiblePackageUnit(2,0),
                new ShuffleRandomInvisiblePackageUnit(2,1), new ShuffleRandomInvisiblePackageUnit(2,2),
                new ShuffleRandomInvisiblePackageUnit(3,0), new ShuffleRandomInvisiblePackageUnit(3,1),
                new ShuffleRandomInvisiblePackageUnit(3,2), new ShuffleRandomInvisiblePackageUnit(4,0),
                new ShuffleRandomInvisiblePackageUnit(4,1), new ShuffleRandomInvisiblePackageUnit(4,2),
            };
        }
    }

}
