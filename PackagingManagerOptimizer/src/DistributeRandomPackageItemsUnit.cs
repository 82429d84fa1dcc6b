/*
 * Distributes the items of a randomly picked package, and overrides only the choice of that source
 * package, so copying the assignments and choosing targets come from the base class.
 * CreateParameterized returns four units, covering every combination of checkWeight and
 * distributeAll.
 */
using System.Collections.Generic;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class DistributeRandomPackageItemsUnit : DistributeUnit
    {
        public DistributeRandomPackageItemsUnit(bool checkWeight, bool distributeAll) : base(checkWeight, distributeAll)
        {
        }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new DistributeRandomPackageItemsUnit(mCheckWeight, mDistributeAll);
        }

        protected override Package GetDistributePackage(Solution s)
        {
            Package[] packageArray = s.GetPackageArray(true);
            if (packageArray.Length == 0)
            {
                return null;
            }
            
            // Up to 10 random draws with replacement; a package holding more than 200 assignments
            // is passed over, and null is returned if every draw lands on one.
            for (int i = 0; i < 10; i++)
            {
                Package rp = packageArray[mRandom.Next(0, packageArray.Length)];
                if (rp.NrAssignments <= 200)
                {
                    return rp;
                }
            }
            return null;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            List<SolvingUnit<Solution, InputData>> list;
            list = new List<SolvingUnit<Solution, InputData>>
            {
                new DistributeRandomPackageItemsUnit(true, true),
                new DistributeRandomPackageItemsUnit(false, true),
                new DistributeRandomPackageItemsUnit(true, false),
                new DistributeRandomPackageItemsUnit(false, false),
            };
            return list;
        }
    }
}
