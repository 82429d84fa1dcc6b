using Synoro.Products.Common.Optimizer;

namespace Synoro.Products.PackagingManager.Optimizer
{
    /// <summary>
    /// Runs the packaging optimizer program on the files of one workbook.
    /// </summary>
    public class OptimizerWrapper : AbstractOptimizerWrapper
    {
        public OptimizerWrapper(DataFiles dataFiles, PlannerSettings settings) : base(dataFiles, settings)
        {
        }

        /// <summary>
        /// The optimizer reads the input file, writes the output file and runs for the settings'
        /// Runtime; a license check only asks for the license status.
        /// </summary>
        protected override string ComposeCommandLine()
        {
            if (mCheckLicenseOnly)
            {
                return "--licStatus";
            }
            var settings = (PlannerSettings)mPlannerSettings;
            var args = string.Format("--input \"{0}\" --output \"{1}\" --time {2}", DataFiles.InputFileName, DataFiles.OutputFileName, settings.Runtime);
            if (settings.AddInitialSol)
            {
                args += " --addInitialSolution";
            }
            return args;
        }
    }
}
