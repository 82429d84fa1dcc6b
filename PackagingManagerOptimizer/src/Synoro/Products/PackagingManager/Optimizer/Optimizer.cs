/*
 * Packaging optimizer on the Synoro.Core framework. It deserializes InputData from InputSource and
 * builds the initial Solution from that input. It also holds the output file name and the
 * add-initial-solution flag, which command-line callbacks set. Exceptions thrown by solving units
 * are ignored.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Products.PackagingManager.Optimizer.SolvingUnits;
using Synoro.Util;

namespace Synoro.Products.PackagingManager.Optimizer
{
    public class Optimizer : Synoro.Core.Optimizer<Solution, InputData>
    {
        /// <summary>
        /// Copied into the input both when it is created and when the initial solution is built, so
        /// it must be set before either step runs to take effect.
        /// </summary>
        private bool mAddInitialSolution = false;
        private bool mMultiLevelPackagingAllowed;

        public Optimizer(bool multiPackAllowed)
        {
            mMultiLevelPackagingAllowed = multiPackAllowed;

            this.IgnoreSolvingUnitExceptions = true;
        }

        protected override InputData CreateInputData()
        {
            try
            {
                // Any exception while reading or deserializing turns into a null input instead of
                // propagating.
                InputData input = InputData.Deserialize(this.InputSource);
                input.AddInitialSol = mAddInitialSolution;
                return input;
            }
            catch
            {
                return null;
            }
        }

        protected override Solution CreateInitialSolution()
        {
            // When multi-level packaging is off, any package type with RequiredPacking set makes
            // the initial solution null.
            if (!mMultiLevelPackagingAllowed)
            {
                foreach (PackageType pt in Input.PackageTypes)
                {
                    if (pt.RequiredPacking != null)
                        return null;
                }
            }

            Input.AddInitialSol = mAddInitialSolution;
            return new Solution(Input);
        }

        public override bool HasInvalidSolutions()
        {
            // also return areas with not complete assignments => will sit in invalid solution vessel
            return true;
        }

        public string OutputFile { get; set; }
        public void SetOutputFile(string value)
        {
            this.OutputFile = value;
        }

        public void AddInitialSolution(bool value)
        {
            this.mAddInitialSolution = value;
        }

        internal void ReadInitialSolution(string value)
        {
        }
    }
}
