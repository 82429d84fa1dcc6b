/*
 * Picks a package whose items are not where its package type wants them, and works out one shift
 * for all its items. For centered package types, the shift moves the main stress point toward the
 * package center. For other types, it pushes the assignment bounding box to the origin corner. The
 * base class Work applies the shift. The unit counts as relevant only when the number of package
 * types is not exactly one and ImportanceItemAllocation is positive.
 */
using System;
using System.Linq;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class MoveAllItemsInBadAllocationPackageUnit : MoveAllItemsInPackageUnit
    {

        #region Initialize

        public MoveAllItemsInBadAllocationPackageUnit()
            : base()
        {
        }

        #endregion Initialize

        #region SolvingUnit

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new MoveAllItemsInBadAllocationPackageUnit();
        }

        #endregion SolvingUnit

        #region MoveInStackSolvingUnit

        public static bool IsRelevant(InputData input)
        {
            return input.PackageTypes.Length != 1 && input.ImportanceItemAllocation > 0;
        }

        protected override Package GetPackage(Solution s, Package[] packages, out int moveX, out int moveY)
        {
            // Shuffles the caller's array in place, so when several packages qualify, a random one
            // is returned: the first that qualifies in shuffled order.
            mRandom.RandomShuffle(packages);

            for (int i = 0; i < packages.Count(); i++)
            {
                Package p = packages[i];
                if (p.NrAssignments != 0)
                {
                    int xMin, xMax, yMin, yMax;

                    p.GetAssignmentBounds(s, out xMin, out xMax, out yMin, out yMax);

                    if (p.PackageType.PackCentered.Value)
                    {
                        // only move if optimum is not at center of package
                        if (xMin != 0 || yMin != 0 || xMax != p.PackageType.Length || yMax != p.PackageType.Width)
                        {
                            // Shift that would put the main stress point on the package center.
                            // For example, with Length 100, Width 60 and main stress at (40, 20),
                            // this gives moveX = 10 and moveY = 10.
                            Point mainStress = p.GetMainStress(s);

                            moveX = p.PackageType.Length / 2 - mainStress.X;
                            moveY = p.PackageType.Width / 2 - mainStress.Y;

                            // Clamps the shift so the bounding box stays inside 0..Length and
                            // 0..Width. A positive shift is capped by the room on the far side,
                            // and a negative one by -xMin. For example, moveX 10 with xMax 95 and
                            // Length 100 becomes 5.
                            moveX = moveX >= 0 ? Math.Min(moveX, p.PackageType.Length - xMax) : Math.Max(moveX, -xMin);
                            moveY = moveY >= 0 ? Math.Min(moveY, p.PackageType.Width - yMax) : Math.Max(moveY, -yMin);

                            // If clamping leaves no movement, this package is skipped and the loop
                            // goes on to the next one.
                            if (moveX != 0 || moveY != 0)
                                return p;
                        }
                    }
                    else
                    {
                        // A box already touching the origin on both axes needs no move. Otherwise
                        // it is shifted back by its minimum, e.g. xMin 4 and yMin 0 give moveX -4
                        // and moveY 0.
                        if (xMin != 0 || yMin != 0)
                        {
                            moveX = -(xMin);
                            moveY = -(yMin);
                            return p;
                        }
                    }
                }
            }

            // No package qualified; the out values are zeroed and null tells Work to report no
            // change.
            moveX = 0;
            moveY = 0;
            return null;
        }

        #endregion MoveInStackSolvingUnit
    }
}
