using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
    /// <summary>
    /// Changes the package type of a random package.
    /// </summary>
    public class ChangeRandomPackageTypeUnit : ChangePackageTypeUnit {
        /// <summary>
        /// Creates a ChangeRandomPackageTypeUnit.
        /// </summary>
        /// <param name="keepPositions">Indicates whether the positions of the
        /// items should be kept when the package type changes.</param>
        public ChangeRandomPackageTypeUnit(bool keepPositions)
        : base(keepPositions) {
        }
        public override SolvingUnit<Solution, InputData> Copy() {
            return new ChangeRandomPackageTypeUnit(mKeepPositions);
        }
        /// <summary>
        /// Picks one package uniformly at random; null only when there are none.
        /// </summary>
        protected override Package GetPackage(Solution s) {
            Package[] pkTypes = s.GetPackageArray(true);
            if (pkTypes.Length == 0) {
                return null;
            }
            return pkTypes[mRandom.Next(0, pkTypes.Length)];
        }
        /// <summary>
        /// Creates a list with parameterized solving units that inherit from
        /// ChangeRandomPackageTypeUnit.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <returns>the parameterized units.</returns>
        public static List<SolvingUnit<Solution, InputData>>
        CreateParameterized(InputData input) {
            // One unit per positioning mode: keep positions and repack.
            return new List<SolvingUnit<Solution, InputData>>() {
                new ChangeRandomPackageTypeUnit(true),
                new ChangeRandomPackageTypeUnit(false)
            };
        }
    }
}
