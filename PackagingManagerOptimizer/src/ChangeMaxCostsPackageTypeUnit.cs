using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
    /// <summary>
    /// Changes the package type of the package with the highest costs.
    /// </summary>
    public class ChangeMaxCostsPackageTypeUnit : ChangePackageTypeUnit {
        /// <summary>
        /// Creates a ChangeMaxCostsPackageTypeUnit.
        /// </summary>
        /// <param name="keepPositions">Indicates whether the positions of the
        /// items should be kept when the package type changes.</param>
        public ChangeMaxCostsPackageTypeUnit(bool keepPositions)
        : base(keepPositions) {
        }
        /// <summary>
        /// Returns a fresh unit with the same keepPositions flag; the Randomizer is not shared with
        /// the copy.
        /// </summary>
        public override SolvingUnit<Solution, InputData> Copy() {
            return new ChangeMaxCostsPackageTypeUnit(mKeepPositions);
        }
        /// <summary>
        /// Picks the package with the highest costs; ties are broken by a coin flip, so a later
        /// equal package replaces the current one with probability one half.
        /// </summary>
        protected override Package GetPackage(Solution s) {
            Package[] packages = s.GetPackageArray(true);
            if (packages.Length == 0) {
                return null;
            }
            Package selected = null;
            // Starting at 0 means packages with zero or negative costs are never chosen, and null
            // is returned if no package has positive costs.
            double max = 0;
            foreach (Package p in packages) {
                double costs = p.GetCosts(s);
                if (costs > max ||
                    (costs == max && mRandom.Next(0, 2) == 0)) {
                    selected = p;
                    max = costs;
                }
            }
            return selected;
        }
        /// <summary>
        /// Creates a list with parameterized solving units that inherit from
        /// ChangeMaxCostsPackageTypeUnit.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <returns>the parameterized units.</returns>
        public static List<SolvingUnit<Solution, InputData>>
        CreateParameterized(InputData input) {
            // One unit per positioning mode: keep positions and repack.
            return new List<SolvingUnit<Solution, InputData>>() {
                new ChangeMaxCostsPackageTypeUnit(true),
                new ChangeMaxCostsPackageTypeUnit(false)
            };
        }
    }
}
