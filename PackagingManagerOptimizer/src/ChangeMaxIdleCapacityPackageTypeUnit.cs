using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
    /// <summary>
    /// Changes the package type of the package with the highest idle capacity.
    /// </summary>
    public class ChangeMaxIdleCapacityPackageTypeUnit : ChangePackageTypeUnit {
        /// <summary>
        /// Creates a ChangeMaxIdleCapacityPackageTypeUnit.
        /// </summary>
        /// <param name="keepPositions">Indicates whether the positions of the
        /// items should be kept when the package type changes.</param>
        public ChangeMaxIdleCapacityPackageTypeUnit(bool keepPositions)
        : base(keepPositions) {
        }
        /// <summary>
        /// Returns a fresh unit with the same keepPositions flag.
        /// </summary>
        public override SolvingUnit<Solution, InputData> Copy() {
            return new ChangeMaxIdleCapacityPackageTypeUnit(mKeepPositions);
        }
        /// <summary>
        /// Picks the package with the most idle capacity; an equal later package replaces the
        /// current choice with probability one half.
        /// </summary>
        protected override Package GetPackage(Solution s) {
            Package[] pkTypes = s.GetPackageArray(true);
            if (pkTypes.Length == 0) {
                return null;
            }
            Package selected = null;
            foreach (Package pk in pkTypes) {
                if (selected == null ||
                    pk.GetIdleCapacity(s) > selected.GetIdleCapacity(s) ||
                    (pk.GetIdleCapacity(s) == selected.GetIdleCapacity(s) &&
                    mRandom.Next(0, 2) == 0)) {
                    selected = pk;
                }
            }
            return selected;
        }
        /// <summary>
        /// Creates a list with parameterized solving units that inherit from
        /// ChangeMaxIdleCapacityPackageTypeUnit.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <returns>the parameterized units.</returns>
        public static List<SolvingUnit<Solution, InputData>>
        CreateParameterized(InputData input) {
            // One unit per positioning mode: keep positions and repack.
            return new List<SolvingUnit<Solution, InputData>>() {
                new ChangeMaxIdleCapacityPackageTypeUnit(true),
                new ChangeMaxIdleCapacityPackageTypeUnit(false)
            };
        }
    }
}
