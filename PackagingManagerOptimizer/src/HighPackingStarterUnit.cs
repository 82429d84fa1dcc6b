/*
 * Rebuilds the solution from scratch on each Work call: it clears it, constructs an initial
 * solution with first argument 0, and refreshes it with Update. After 20 calls the unit
 * inactivates itself. CreateParameterized yields two variants that differ only in the flag passed
 * as the third construction argument.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class HighPackingStarterUnit : SolvingUnit<Solution, InputData>
    {
        /// <summary>
        /// Counts finished Work calls for this instance only; each parameterized variant keeps its
        /// own count.
        /// </summary>
        int Count = 0;
        protected bool mImmediateDischargePriority;

        public HighPackingStarterUnit(bool immediateDischargePriority) : base(ParallelizationType.Parallel)
        {
            mImmediateDischargePriority = immediateDischargePriority;
        }

        public static bool IsRelevant(InputData input)
        {
            // Relevant only when the input's AddInitialSol flag is false.
            return !input.AddInitialSol;
        }

        public override bool Work(Solution s)
        {
            s.Clear();
            // Clearing first means each call starts from an empty solution instead of extending
            // the previous result.
            s.CreateInitialSolution(0, true, mImmediateDischargePriority);

            s.Update(false, false);

            Count++;
            if (Count == 20)
                Inactivate();

            return true;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>()
            {
                new HighPackingStarterUnit(true),
                new HighPackingStarterUnit(false)
            };
        }

        protected override string CreateName()
        {
            return base.CreateName() + (mImmediateDischargePriority ? "(ImmediateDischargeSeq)" : "");
        }
    }
}
