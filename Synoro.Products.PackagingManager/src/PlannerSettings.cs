/*
 * Settings for the packaging planner: it adds one flag to the shared planner settings, gives a
 * fixed program identifier and the optimizer's path, and can copy another instance.
 */
using System.IO;

namespace Synoro.Products.PackagingManager
{
    public class PlannerSettings : Common.AbstractPlannerSettings
    {
        public bool AddInitialSol { get; set; } = false;

        protected override string GetProgramGUID()
        {
            return "{45D6C8C5-4CCA-47B6-ADA1-FEE93927C874}";

        }

        public override string GetOptimizerExe()
        {
            // The path is built under the assembly directory, giving "<assembly
            // dir>\Optimizer\PackagingManagerOptimizer.exe".
            return Path.Combine(GetAssemblyDirectory(), "Optimizer", "PackagingManagerOptimizer.exe");
        }
        protected override void SetDefaults()
        {
            AddInitialSol = false;
        }


        public PlannerSettings()
        {

        }

        public PlannerSettings(PlannerSettings other) : base(other)
        {
            // With a null source, AddInitialSol keeps its false initializer.
            if (other != null)
            {
                this.AddInitialSol = other.AddInitialSol;
            }
        }

    }
}
