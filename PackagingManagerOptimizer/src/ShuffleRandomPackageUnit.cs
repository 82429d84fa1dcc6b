/*
 * Shuffle unit that rebuilds a randomly drawn package with its items in random order. GetPackage
 * draws up to ten packages and takes the first one with at most 200 assignments. GetAssignments
 * returns the non-null items, shuffled. CreateParameterized makes twelve units, one for each
 * pairing of the corner, bold, timid and boldTimid modes with the three rectangle choice modes;
 * battery mode is not among them.
 */
namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    using System.Collections.Generic;
    using Synoro.Core;
    using Synoro.Products.PackagingManager.Model.Input;
    using InputData = Synoro.Products.PackagingManager.Model.Input.InputData;
    using Synoro.Products.PackagingManager.Model.Output;

    public class ShuffleRandomPackageUnit : ShufflePackageUnit
    {
        public ShuffleRandomPackageUnit(int loc, int area)
            :base(loc, area)
        {
        }

        /// <summary>
        /// The copy keeps both modes but gets its own new Randomizer from the field initializer.
        /// </summary>
        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new ShuffleRandomPackageUnit(this.mLocationing, this.mChooseArea);
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>()
            {
                new ShuffleRandomPackageUnit(corner, randomArea),
                new ShuffleRandomPackageUnit(corner, smallestArea),
                new ShuffleRandomPackageUnit(corner, largestArea),
                new ShuffleRandomPackageUnit(bold, randomArea),
                new ShuffleRandomPackageUnit(bold, smallestArea),
                new ShuffleRandomPackageUnit(bold, largestArea),
                new ShuffleRandomPackageUnit(timid, randomArea),
                new ShuffleRandomPackageUnit(timid, smallestArea),
                new ShuffleRandomPackageUnit(timid, largestArea),
                new ShuffleRandomPackageUnit(boldTimid, randomArea),
                new ShuffleRandomPackageUnit(boldTimid, smallestArea),
                new ShuffleRandomPackageUnit(boldTimid, largestArea),
            };
        }

        protected override Package GetPackage(Solution s)
        {
            Package[] arr = s.GetPackageArray(true);

            if (arr.Length == 0)
            {
                return null;
            }

            // Draws with replacement, so a package can come up more than once; if all ten draws
            // exceed 200 assignments, null makes Work return false.
            for (int i = 0; i < 10; i++)
            {
                Package t = arr[this.mRandom.Next(0, arr.Length)];

                if (t.NrAssignments <= 200)
                {
                    return t;
                }
            }

            return null;
        }

        protected override List<IAssignableElement> GetAssignments(Solution s, Package p)
        {
            List<IAssignableElement> assignments = new List<IAssignableElement>();

            for (int i = 0; i < p.Assignments.Count; i++)
            {
                IAssignableElement assignment = p.Assignments[i];

                // Null slots are skipped, so the returned list can be shorter than p.Assignments.
                if (p.Assignments[i] != null)
                {
                    assignments.Add(assignment);
                }
            }

            // The shuffle sets the order the base class tries to place items in.
            this.mRandom.RandomShuffle(assignments);
            return assignments;
        }
    }
}
