/*
 * Swaps two assigned elements whose length, width and height are identical. Pairs come from two
 * packages of the same package type, or also from within one package in the same-package variant.
 * GetAssignments searches in randomized order and returns the first matching pair. Work hands that
 * pair to the first package's SwitchEqualDimensionAssignments and then refreshes the solution. Two
 * assignments of the same item never form a pair here.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    class SwitchEqualDimensionsAssignmentsUnit : SolvingUnit<Solution, InputData>
    {
        Randomizer mRandom = new Randomizer();
        bool mSamePackageAllowed;

        protected SwitchEqualDimensionsAssignmentsUnit(bool samePackageAllowed) : base(ParallelizationType.Multiple)
        {
            mSamePackageAllowed = samePackageAllowed;
        }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new SwitchEqualDimensionsAssignmentsUnit(mSamePackageAllowed);
        }

        public override bool Work(Solution s)
        {
            // When no pair qualifies, the solution is left untouched and false is returned.
            if (!GetAssignments(s, out IAssignableElement ae1, out Package p1, out IAssignableElement ae2, out Package p2))
                return false;

            p1.SwitchEqualDimensionAssignments(ae1, ae2, p2, s);

            s.Update(false, false);

            return true;
        }

        protected virtual bool GetAssignments(Solution s, out IAssignableElement ae1, out Package p1, out IAssignableElement ae2, out Package p2)
        {
            // Shuffling the package array and each copy of the assignment list makes the first
            // match a random pair rather than always the same one.
            Package[] packages = s.GetPackageArray();

            mRandom.RandomShuffle(packages);

            for (int i = 0; i < packages.Length; ++i)
            {//for all packages

                p1 = packages[i];

                List<IAssignableElement> assignments = new List<IAssignableElement>(p1.Assignments);
                mRandom.RandomShuffle(assignments);

                for (int k = 0; k < assignments.Count; ++k)
                {//for each ae of p1
                    ae1 = assignments[k];
                    if (ae1 != null)
                    {
                        if (mSamePackageAllowed)
                        {
                            p2 = p1;
                            // Starting at k + 1 visits each unordered pair within a package once
                            // and never pairs an element with itself.
                            for (int j = k + 1; j < assignments.Count; ++j)
                            {//for each ae2 of p1
                                ae2 = assignments[j];

                                // The casts run only after both IsItem() calls return true. Pairs
                                // sharing an ItemIndex are skipped.
                                if (ae2 != null && !(ae1.IsItem() && ae2.IsItem() && ((ae1 as AssignedItem).ItemIndex == (ae2 as AssignedItem).ItemIndex)))
                                {//if not the same item in different orders
                                    // All three sizes are compared as reported for this solution.
                                    // For example, a 30x20x10 element matches another 30x20x10
                                    // element but not one reporting 20x30x10.
                                    if (ae1.GetLength(s) == ae2.GetLength(s) && ae1.GetWidth(s) == ae2.GetWidth(s) && ae1.GetHeight(s) == ae2.GetHeight(s))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }

                        // Only packages after i are tried as p2. A pair whose other package comes
                        // earlier in the shuffled order was already examined when that package was
                        // p1.
                        for (int j = i + 1; j < packages.Length; ++j)
                        {//for each p2, same type as p1

                            p2 = packages[j];

                            // Packages of different types are never paired.
                            if (p2.PackageType == p1.PackageType)
                            {                             

                                List<IAssignableElement> assignments2 = new List<IAssignableElement>(p2.Assignments);
                                mRandom.RandomShuffle(assignments2);

                                for (int l = 0; l < assignments2.Count; ++l)
                                {//for each ae of p2

                                    ae2 = assignments2[l];
                                    if (ae2 != null && !(ae1.IsItem() && ae2.IsItem() && ((ae1 as AssignedItem).ItemIndex == (ae2 as AssignedItem).ItemIndex)))
                                    {//if not the same item in different orders
                                        if (ae1.GetLength(s) == ae2.GetLength(s) && ae1.GetWidth(s) == ae2.GetWidth(s) && ae1.GetHeight(s) == ae2.GetHeight(s))
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Out parameters must be assigned on every path, so the failure path sets all four to
            // null.
            ae1 = null;
            ae2 = null;
            p1 = null;
            p2 = null;

            return false;
        }

        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>()
            {
                new SwitchEqualDimensionsAssignmentsUnit(true),
                new SwitchEqualDimensionsAssignmentsUnit(false)
            };
        }

        protected override string CreateName()
        {
            return base.CreateName() + (mSamePackageAllowed ? "(same package allowed)" : "");
        }
    }
}
