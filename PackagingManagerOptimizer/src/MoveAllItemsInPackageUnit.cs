/*
 * Base class for units that shift every item of one package by the same offset. Work takes the
 * solution's package array and asks the subclass's GetPackage for a package and a shift. It
 * applies the shift with MoveAllItems, then updates the solution. Work returns false when there
 * are no packages or no package is chosen.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public abstract class MoveAllItemsInPackageUnit : SolvingUnit<Solution, InputData>
    {

        /// <summary>
        /// Implementations return null with zero shifts when nothing should move; Work relies on
        /// the null.
        /// </summary>
        protected abstract Package GetPackage(Solution s, Package[] packages, out int moveX, out int moveY);
        protected Randomizer mRandom = new Randomizer();
        #region Initialize

        protected MoveAllItemsInPackageUnit()
            : base(ParallelizationType.Parallel)
        {

        }

        #endregion Initialize

        #region SolvingUnit

        public override bool Work(Solution s)
        {
            Package[] packages = s.GetPackageArray(true);
            if (packages.Length == 0)
                return false;

            int moveX, moveY;
            Package package = GetPackage(s, packages, out moveX, out moveY);

            if (package == null)
                return false;

            package.MoveAllItems(moveX, moveY);
            // Runs only after a move was made, so a failed pick leaves the solution untouched.
            s.Update(false, false);

            return true;
        }

        #endregion SolvingUnit
    }
}
