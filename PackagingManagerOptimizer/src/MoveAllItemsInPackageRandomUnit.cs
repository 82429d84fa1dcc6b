/*
 * Picks a random package that has assignments and a random shift for all its items. The shift
 * keeps the assignment bounding box within the package type's length and width. The base class
 * Work applies the move. The unit counts as relevant whenever the number of package types is not
 * exactly one.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class MoveAllItemsInPackageRandomUnit : MoveAllItemsInPackageUnit
    {

        #region Initialize

        public MoveAllItemsInPackageRandomUnit()
            : base()
        {
        }

        #endregion Initialize

        #region SolvingUnit

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new MoveAllItemsInPackageRandomUnit();
        }

        #endregion SolvingUnit

        #region MoveInStackSolvingUnit

        public static bool IsRelevant(InputData input)
        {
            return input.PackageTypes.Length != 1;
        }

        protected override Package GetPackage(Solution s, Package[] packages, out int moveX, out int moveY)
        {
            // At most twenty random draws are made. Packages may repeat, so null can come back
            // even when movable packages exist.
            for (int i = 0; i < 20; i++)
            {
                Package p = packages[mRandom.Next(0, packages.Length)];
                if (p.NrAssignments != 0)
                {
                    int xMin, xMax, yMin, yMax;

                    p.GetAssignmentBounds(s, out xMin, out xMax, out yMin, out yMax);

                    // The lower end -xMin moves the box to the left edge. For example, xMin 10,
                    // xMax 90 and Length 100 give the range Next(-10, 11).
                    moveX = mRandom.Next(-(xMin), ((int)p.PackageType.Length) - xMax + 1);
                    moveY = mRandom.Next(-(yMin), ((int)p.PackageType.Width) - yMax + 1);

                    // A draw of zero on both axes changes nothing, so it counts as a failed try.
                    if (moveX != 0 || moveY != 0)
                        return p;
                }
            }

            moveX = 0;
            moveY = 0;
            return null;
        }

        #endregion MoveInStackSolvingUnit
    }
}
