using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
    /// <summary>
    /// Changes the package type of an overweight package.
    /// </summary>
    public class ChangeOverweightPackageTypeUnit : ChangePackageTypeUnit {
        /// <summary>
        /// Creates a ChangeOverweightPackageTypeUnit.
        /// </summary>
        /// <param name="keepPositions">Indicates whether the positions of the
        /// items should be kept when the package type changes.</param>
        public ChangeOverweightPackageTypeUnit(bool keepPositions)
        : base(keepPositions) {
        }
        /// <summary>
        /// Returns a fresh unit with the same keepPositions flag.
        /// </summary>
        public override SolvingUnit<Solution, InputData> Copy() {
            return new ChangeOverweightPackageTypeUnit(mKeepPositions);
        }
        protected override Package GetPackage(Solution s) {
            // With no overweight in the solution there is nothing to change, so no package is
            // returned.
            if (s.Overweight == 0) {
                return null;
            }
            Package[] pkTypes = s.GetPackageArray(true);
            if (pkTypes.Length == 0) {
                return null;
            }
            // Shuffling makes the choice random among all overweight packages instead of always
            // taking the first one.
            mRandom.RandomShuffle(pkTypes);
            foreach (Package pk in pkTypes) {
                // A negative idle capacity marks a package whose load exceeds its maximum weight.
                if (pk.GetIdleCapacity(s) < 0) {
                    return pk;
                }
            }
            return null;
        }
        /// <summary>
        /// Creates a list with parameterized solving units that inherit from
        /// ChangeOverweightPackageTypeUnit.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <returns>the parameterized units.</returns>
        public static List<SolvingUnit<Solution, InputData>>
        CreateParameterized(InputData input) {
            // One unit per positioning mode: keep positions and repack.
            return new List<SolvingUnit<Solution, InputData>>() {
                new ChangeOverweightPackageTypeUnit(true),
                new ChangeOverweightPackageTypeUnit(false)
            };
        }
    }
}
