/*
 * Picks the source package for the base class's distribute step. The source is a package whose
 * type is used more often than its unit limit allows, so emptying it can bring that type back
 * within the limit.
 */
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class DistributeExcessivePackageItemsUnit : DistributeUnit
	{
		public DistributeExcessivePackageItemsUnit (bool checkWeight, bool distributeAll) : base(checkWeight, distributeAll) { }

		public override Core.SolvingUnit<Solution, InputData> Copy()
		{
			return new DistributeExcessivePackageItemsUnit(mCheckWeight, mDistributeAll);
		}

		public static bool IsRelevant(InputData input)
		{
			return input.ExistsPackageLimit;
		}

		protected override Package GetDistributePackage(Solution s)
		{
			if (s.NrExcessivePackages == 0)
				return null;

			int[] indexes;
			PackageType pt;
			Package[] packages;

			// The index order is shuffled so that a different over-limit type may be chosen on
			// each call. For example, counts {3,1} against limits {2,5} make only type 0 eligible.
			indexes = new int[s.PackageCount.Length];
			for (int i = 0; i < indexes.Length; i++)
			{
				indexes[i] = i;
			}
			mRandom.RandomShuffle<int>(indexes);

			pt = null;
			foreach (int it in indexes)
			{
				if (s.PackageCount[it] > s.Input.PackageTypes[it].NrUnits)
				{
					pt = s.Input.PackageTypes[it];
					break;
				}
			}

			if (pt == null)
				return null;

			packages = s.GetPackageArray(true);
			mRandom.RandomShuffle<Package>(packages);
			// The first package of the chosen type, in shuffled order, that has at most 200
			// assignments is returned. If no package qualifies, the result is null.
			foreach (Package p in packages)
			{
				if (p.PackageType == pt && p.NrAssignments <= 200)
					return p;
			}

			return null;
		}

		public static System.Collections.Generic.List<Core.SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
		{
			return new List<Core.SolvingUnit<Solution, InputData>> { new DistributeExcessivePackageItemsUnit(true, false), new DistributeExcessivePackageItemsUnit(false, false), new DistributeExcessivePackageItemsUnit(true, true), new DistributeExcessivePackageItemsUnit(false, true) };
		}
	}
}
