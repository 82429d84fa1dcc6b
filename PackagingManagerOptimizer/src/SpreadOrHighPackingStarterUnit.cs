/*
 * Starter unit that clears the solution and builds a fresh initial solution on each call, then
 * switches itself off after twenty calls. The second argument to CreateInitialSolution is false
 * for the first eleven calls and true from the twelfth on. CreateParameterized makes two units,
 * one for each value of the flag, and the name shows which one is the immediate discharge variant.
 */
namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    using System.Collections.Generic;
    using Synoro.Core;
    using Synoro.Products.PackagingManager.Model.Input;
    using InputData = Synoro.Products.PackagingManager.Model.Input.InputData;
    using Synoro.Products.PackagingManager.Model.Output;

    public class SpreadOrHighPackingStarterUnit : SolvingUnit<Solution, InputData>
    {
        /// <summary>
        /// Per-instance call counter; it starts at zero and rises by one after each build.
        /// </summary>
        private int Count { get; set; } = 0;

        protected readonly bool mImmediateDischargePriority;

        public SpreadOrHighPackingStarterUnit(bool immediateDischargePriority)
            :base(ParallelizationType.Parallel)
        {
            this.mImmediateDischargePriority = immediateDischargePriority;
        }

        public static bool IsRelevant(InputData input)
        {
            return input.AddInitialSol == false;
        }

        public override bool Work(Solution s)
        {
            s.Clear();

            // Count > 10 is false while Count is 0 through 10, that is for calls one to eleven,
            // and true for calls twelve to twenty.
            s.CreateInitialSolution(3, this.Count > 10, false);

            s.Update(false, false);

            this.Count++;

            // The unit inactivates once the twentieth build is done, and Work still returns true
            // on that call.
            if (this.Count == 20)
            {
                this.Inactivate();
            }

            return true;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>() { new SpreadOrHighPackingStarterUnit(true), new SpreadOrHighPackingStarterUnit(false), };
        }

        protected override string CreateName()
        {
            // Only units made with the flag set get the suffix, so the two units have different
            // names.
            return base.CreateName() + (this.mImmediateDischargePriority ? "(ImmediateDischargeSeq)" : "");
        }
    }
}
