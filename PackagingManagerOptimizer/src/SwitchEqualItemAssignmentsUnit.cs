/*
 * Exchanges the orders of two assignments of the same item that currently sit in different orders.
 * It searches within one package in the same-package variant, and always across packages of the
 * same type. Packages and element copies are shuffled, the first match wins, SwitchOrders is
 * called on that pair, and the solution is refreshed.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    class SwitchEqualItemAssignmentsUnit : SolvingUnit<Solution, InputData>
    {
        Randomizer mRandom = new Randomizer();
        bool mSamePackageAllowed;

        protected SwitchEqualItemAssignmentsUnit(bool samePackageAllowed) : base(ParallelizationType.Multiple)
        {
            mSamePackageAllowed = samePackageAllowed;
        }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new SwitchEqualItemAssignmentsUnit(mSamePackageAllowed);
        }

        public override bool Work(Solution s)
        {
            // When no such pair exists, nothing changes and false is returned, for example when
            // every item appears in only one order.
            if (!GetAssignments(s, out AssignedItem ai1, out Package p1, out AssignedItem ai2, out Package p2))
                return false;

            // SwitchOrders is called on the pair's first element; which element comes first
            // depends only on the shuffled search order.
            ai1.SwitchOrders(ai2);

            s.Update(false, false);

            return true;
        }

        protected virtual bool GetAssignments(Solution s, out AssignedItem ai1, out Package p1, out AssignedItem ai2, out Package p2)
        {
            Package[] packages = s.GetPackageArray();

            // Random shuffles of the packages and of each assignment copy vary which qualifying
            // pair is found first.
            mRandom.RandomShuffle(packages);

            for (int i = 0; i < packages.Length; ++i)
            {//for all packages

                p1 = packages[i];

                List<IAssignableElement> assignments = new List<IAssignableElement>(p1.Assignments);
                mRandom.RandomShuffle(assignments);

                for (int k = 0; k < assignments.Count; ++k)
                {//for each ae of p1
                    IAssignableElement ae1 = assignments[k];
                    if (ae1 != null)
                    {
                        if (mSamePackageAllowed)
                        {
                            p2 = p1;
                            // j > k keeps each pair within one package to a single visit and
                            // excludes self-pairs.
                            for (int j = k + 1; j < assignments.Count; ++j)
                            {//for each ae2 of p1
                                IAssignableElement ae2 = assignments[j];

                                // The && chain stops before the casts unless both elements are
                                // items. A pair qualifies only with equal ItemIndex and different
                                // GetOrder results, for example item 7 in order 1 and item 7 in
                                // order 2.
                                if (ae2 != null && ae1.IsItem() && ae2.IsItem() && (ae1 as AssignedItem).ItemIndex == (ae2 as AssignedItem).ItemIndex &&
                                    ae1.GetOrder(s) != ae2.GetOrder(s))
                                {//if the same item in different orders
                                    ai1 = ae1 as AssignedItem;
                                    ai2 = ae2 as AssignedItem;

                                    return true;
                                }
                            }
                        }

                        // Packages earlier in the shuffled array are not revisited as p2, since
                        // those pairs were covered when they were p1.
                        for (int j = i + 1; j < packages.Length; ++j)
                        {//for each p2, same type as p1

                            p2 = packages[j];

                            // Cross-package pairs are limited to packages of the same PackageType.
                            if (p2.PackageType == p1.PackageType)
                            {

                                List<IAssignableElement> assignments2 = new List<IAssignableElement>(p2.Assignments);
                                mRandom.RandomShuffle(assignments2);

                                for (int l = 0; l < assignments2.Count; ++l)
                                {//for each ae of p2

                                    IAssignableElement ae2 = assignments2[l];
                                    if (ae2 != null && ae1.IsItem() && ae2.IsItem() && (ae1 as AssignedItem).ItemIndex == (ae2 as AssignedItem).ItemIndex &&
                                        ae1.GetOrder(s) != ae2.GetOrder(s))
                                    {//if the same item in different orders
                                        ai1 = ae1 as AssignedItem;
                                        ai2 = ae2 as AssignedItem;

                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Every out value is set to null on failure, as C# definite assignment requires.
            ai1 = null;
            ai2 = null;
            p1 = null;
            p2 = null;

            return false;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>()
            {
                new SwitchEqualItemAssignmentsUnit(true),
                new SwitchEqualItemAssignmentsUnit(false)
            };
        }

        protected override string CreateName()
        {
            return base.CreateName() + (mSamePackageAllowed ? "(same package allowed)" : "");
        }
    }
}
