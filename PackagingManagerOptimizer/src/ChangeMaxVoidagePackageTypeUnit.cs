using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System.Collections.Generic;
using System.Linq;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
    /// <summary>
    /// Changes the package type of the package with the highest voidage.
    /// </summary>
    public class ChangeMaxVoidagePackageTypeUnit : ChangePackageTypeUnit {
        /// <summary>
        /// Creates a ChangeMaxVoidagePackageTypeUnit.
        /// </summary>
        /// <param name="keepPositions">Indicates whether the positions of the
        /// items should be kept when the package type changes.</param>
        public ChangeMaxVoidagePackageTypeUnit(bool keepPositions)
        : base(keepPositions) {
        }
        /// <summary>
        /// Returns a fresh unit with the same keepPositions flag.
        /// </summary>
        public override SolvingUnit<Solution, InputData> Copy() {
            return new ChangeMaxVoidagePackageTypeUnit(mKeepPositions);
        }
        /// <summary>
        /// Picks the package with the highest voidage; a later package with equal voidage replaces
        /// the current choice with probability one half.
        /// </summary>
        protected override Package GetPackage(Solution s) {
            Package[] pkTypes = s.GetPackageArray(true);
            if (pkTypes.Length == 0) {
                return null;
            }
            Package selected = null;
            foreach (Package pk in pkTypes) {
                // The null check makes the first package the starting candidate, so a non-empty
                // array always yields a package.
                if (selected == null || pk.Voidage > selected.Voidage ||
                    (pk.Voidage == selected.Voidage &&
                    mRandom.Next(0, 2) == 0)) {
                    selected = pk;
                }
            }
            return selected;
        }
        /// <summary>
        /// Creates a list with parameterized solving units that inherit from
        /// ChangeMaxVoidagePackageTypeUnit.
        /// </summary>
        /// <param name="input">The input data.</param>
        /// <returns>the parameterized units.</returns>
        public static List<SolvingUnit<Solution, InputData>>
        CreateParameterized(InputData input) {
            // One unit per positioning mode: keep positions and repack.
            return new List<SolvingUnit<Solution, InputData>>() {
                new ChangeMaxVoidagePackageTypeUnit(true),
                new ChangeMaxVoidagePackageTypeUnit(false)
            };
        }
    }
}
