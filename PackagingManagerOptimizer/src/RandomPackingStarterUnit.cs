/*
 * Restarts the solution on each Work call with an initial construction whose first argument is 2,
 * refreshes it with Update, and inactivates the unit after 20 calls. The second construction
 * argument turns on only after more than ten calls have run.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class RandomPackingStarterUnit : SolvingUnit<Solution, InputData>
    {
        int Count = 0;
        protected bool mImmediateDischargePriority;

        public RandomPackingStarterUnit(bool immediateDischargePriority) : base(ParallelizationType.Parallel)
        {
            mImmediateDischargePriority = immediateDischargePriority;
        }

        public static bool IsRelevant(InputData input)
        {
            return !input.AddInitialSol;
        }

        public override bool Work(Solution s)
        {
            s.Clear();
            // Count > 10 passes false on the first eleven calls (Count 0 through 10) and true on
            // calls twelve through twenty.
            s.CreateInitialSolution(2, Count > 10, false);

            s.Update(false, false);

            Count++;
            // Inactivate runs exactly once, right after the twentieth call, because Count is never
            // reset.
            if (Count == 20)
                Inactivate();

            return true;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>()
            {
                new RandomPackingStarterUnit(true),
                new RandomPackingStarterUnit(false)
            };
        }

        protected override string CreateName()
        {
            return base.CreateName() + (mImmediateDischargePriority ? "(ImmediateDischargeSeq)" : "");
        }
    }
}
