/*
 * Shuffle unit for solutions that are still invalid: it rebuilds a randomly drawn package after
 * giving items flagged with a positioning error a fresh orientation. GetPackage returns nothing
 * while Invalidity is zero, and otherwise draws as the random shuffle unit does. GetAssignments
 * resets flagged items, may turn them about the height axis, and shuffles all non-null items.
 * CreateParameterized makes thirteen units: battery with random rectangles, plus each pairing of
 * the four other modes with the three rectangle choice modes.
 */
namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    using System.Collections.Generic;
    using Synoro.Core;
    using Synoro.Products.PackagingManager.Model.Input;
    using InputData = Synoro.Products.PackagingManager.Model.Input.InputData;
    using Synoro.Products.PackagingManager.Model.Output;

    public class ShuffleRotatePositioningErrorPackageUnit : ShufflePackageUnit
    {
        public ShuffleRotatePositioningErrorPackageUnit(int loc, int area)
            :base(loc, area)
        {
        }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new ShuffleRotatePositioningErrorPackageUnit(this.mLocationing, this.mChooseArea);
        }

        /// <summary>
        /// The unit is only relevant when at least one item is limited in how it may be positioned.
        /// </summary>
        public static bool IsRelevant(InputData input)
        {
            return input.AllItemsAnyPositioning == false;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>()
            {
                new ShuffleRotatePositioningErrorPackageUnit(battery, randomArea),
                new ShuffleRotatePositioningErrorPackageUnit(corner, randomArea),
                new ShuffleRotatePositioningErrorPackageUnit(corner, smallestArea),
                new ShuffleRotatePositioningErrorPackageUnit(corner, largestArea),
                new ShuffleRotatePositioningErrorPackageUnit(bold, randomArea),
                new ShuffleRotatePositioningErrorPackageUnit(bold, smallestArea),
                new ShuffleRotatePositioningErrorPackageUnit(bold, largestArea),
                new ShuffleRotatePositioningErrorPackageUnit(timid, randomArea),
                new ShuffleRotatePositioningErrorPackageUnit(timid, smallestArea),
                new ShuffleRotatePositioningErrorPackageUnit(timid, largestArea),
                new ShuffleRotatePositioningErrorPackageUnit(boldTimid, randomArea),
                new ShuffleRotatePositioningErrorPackageUnit(boldTimid, smallestArea),
                new ShuffleRotatePositioningErrorPackageUnit(boldTimid, largestArea),
            };
        }

        protected override Package GetPackage(Solution s)
        {
            // A solution with zero invalidity gets no work, so Work returns false at once.
            if (s.Invalidity == 0)
            {
                return null;
            }

            Package[] arr = s.GetPackageArray(true);

            if (arr.Length == 0)
            {
                return null;
            }

            // Up to ten random draws with replacement; a package with more than 200 assignments is
            // never returned.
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
            // Capacity is set to the slot count, which includes null slots that are skipped below.
            List<IAssignableElement> assignments = new List<IAssignableElement>(p.Assignments.Count);

            Direction[] directions = new Direction[] { Direction.Length, Direction.Width, Direction.Height };

            for (int i = 0; i < p.Assignments.Count; i++)
            {
                IAssignableElement assignment = p.Assignments[i];

                if (p.Assignments[i] != null)
                {
                    // Only flagged items have their orientation changed; every other item keeps
                    // its current one.
                    if (assignment.PositioningError == true)
                    {
                        // Resets orientation to the item's own length, width and height before any rotation.
                        assignment.SetPositioning(directions);

                        // Items that allow any positioning are additionally rotated about the height
                        // axis with probability one half, giving both orientations a chance.
                        if (assignment.GetAvailablePositioning(s, null) == PositioningType.Any && this.mRandom.Next(0, 2) == 0)
                        {
                            assignment.Rotate(Direction.Height);
                        }
                    }

                    // Flagged and unflagged items alike go into the list, so the whole package is
                    // placed again.
                    assignments.Add(assignment);
                }
            }

            // Shuffling after the orientation changes gives a random placement order for the base
            // class loop.
            this.mRandom.RandomShuffle(assignments);

            return assignments;
        }
    }
}
