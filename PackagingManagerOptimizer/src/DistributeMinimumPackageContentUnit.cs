/*
 * A DistributeUnit variant that picks the package to distribute as the non-null package with the
 * fewest assignments. The distributing itself is done by the base class, using the weight-check
 * and distribute-all flags passed through. Copy rebuilds a unit with the same two flags.
 * CreateParameterized builds one unit for each of the four flag combinations.
 */
using System.Collections.Generic;
using System.Linq;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class DistributeMinimumPackageContentUnit : DistributeUnit
    {

        #region Initialize

        public DistributeMinimumPackageContentUnit(bool checkWeight, bool distributeAll)
            : base(checkWeight, distributeAll)
        {
        }

        #endregion Initialize

        #region SolvingUnit

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new DistributeMinimumPackageContentUnit(this.mCheckWeight, this.mDistributeAll);
        }

        #endregion SolvingUnit

        #region DistributeUnit

        /// <summary>
        /// Returns null for an empty array, and also when every entry is null. Otherwise it returns
        /// the package with the smallest NrAssignments. For example, packages with 3, 0 and 5
        /// assignments give the one with 0. OrderBy is stable, so on a tie the package met first in
        /// array order wins.
        /// </summary>
        protected override Package GetDistributePackage(Solution s)
        {
            Package[] packages = s.GetPackageArray(true);
            if (packages.Length == 0)
                return null;

            return packages.ToList().Where(x => (x != null)).OrderBy(x => x.NrAssignments).FirstOrDefault();
        }

        #endregion DistributeUnit

        #region Parameterized

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>()
            {   new DistributeMinimumPackageContentUnit(true, true),
                new DistributeMinimumPackageContentUnit(false, true),
                new DistributeMinimumPackageContentUnit(true, false),
                new DistributeMinimumPackageContentUnit(false, false)};
        }

        #endregion Parameterized
    }

}
