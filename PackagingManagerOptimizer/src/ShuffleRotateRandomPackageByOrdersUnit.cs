/*
 * Rebuilds the packing of one randomly drawn package of a solution, with random ordering and
 * orientation inside the discharge-priority groups. GetPackage draws the package. GetAssignments
 * returns its assignments sorted by their order's DischargePriority and randomly re-orients each
 * one. GetArea picks the free rectangle furthest back along the package's packing direction. All
 * randomness comes from the inherited mRandom.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class ShuffleRotateRandomPackageByOrdersUnit : ShufflePackageUnit
    {
        public ShuffleRotateRandomPackageByOrdersUnit() : base(1, 1)
        {
        }

        /// <summary>
        /// Relevant whenever the input does not hold exactly one order, so an empty order array
        /// also counts as relevant.
        /// </summary>
        public static bool IsRelevant(InputData input)
        {
            return input.Orders.Length != 1;
        }

        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new ShuffleRotateRandomPackageByOrdersUnit();
        }

        protected override Package GetPackage(Solution s)
        {
            var pArray = s.GetPackageArray(true);
            if (pArray.Length == 0)
            {
                return null;
            }
            // Makes up to ten draws with replacement and skips packages with more than 200
            // assignments; if all ten draws hit such packages, null is returned even when a
            // smaller package exists.
            for (var i = 0; i < 10; i++)
            {
                var p = pArray[mRandom.Next(0, pArray.Length)];
                if (p.NrAssignments <= 200)
                {
                    return p;
                }
            }
            return null;
        }

        protected override List<IAssignableElement> GetAssignments(Solution s, Package p)
        {
            var orders = new List<Order>(p.VisibleOrders);
            mRandom.RandomShuffle(orders);
            var i = 0;
            while (i < orders.Count - 1)
            {
                var o = orders[i];
                if (o.DischargePriority > orders[i + 1].DischargePriority)
                {
                    orders.RemoveAt(i);
                    orders.Add(o);
                }
                else
                {
                    i++;
                }
            }
            var assignments = new List<IAssignableElement>(p.Assignments.Count);
            // The same array is reshuffled in place for each Any or TiltableLight assignment.
            var posArray = new Direction[] {Direction.Length, Direction.Width, Direction.Height};
            for (int k = 0; k < p.Assignments.Count; k++)
            {
                if (p.Assignments[k] != null)
                {
                    var a = p.Assignments[k];
                    var j = 0;
                    // Insertion places a before the first earlier entry with equal or higher
                    // priority, so the list ends ascending and equal priorities come out in
                    // reverse index order. Example: priorities 2, 1, 2 at k = 0..2 give [2], then
                    // [1, 2], then the second 2 stops at the first 2, giving [1, 2b, 2a]. Null
                    // slots are skipped.
                    while (j < assignments.Count && a.GetOrder(s).DischargePriority > assignments[j].GetOrder(s).DischargePriority)
                    {
                        j++;
                    }
                    assignments.Insert(j, a);
                    switch (a.GetAvailablePositioning(s, null))
                    {
                        case PositioningType.Rotatable:
                            // A Rotatable assignment is rotated about Height with a one in two
                            // chance.
                            if (mRandom.Next(0, 2) == 0)
                            {
                                a.Rotate(Direction.Height);
                            }
                            break;
                        case PositioningType.Any:
                            mRandom.RandomShuffle(posArray);
                            a.SetPositioning(posArray);
                            break;
                        case PositioningType.TiltableLight:
                            mRandom.RandomShuffle(posArray);
                            // When length and width differ, the longer of the two must not be left
                            // in the last slot and is swapped with the middle one. Example: Length
                            // 5 and Width 3 give a difference of 2, so longerDir is Length, and
                            // [Width, Height, Length] becomes [Width, Length, Height]. Equal sides
                            // keep the plain shuffle.
                            var sideDifference = a.GetOriginalSide(s, Direction.Length) - a.GetOriginalSide(s, Direction.Width);
                            if (sideDifference != 0)
                            {
                                var longerDir = sideDifference > 0 ? Direction.Length : Direction.Width;
                                if (posArray[2] == longerDir)
                                {
                                    posArray[2] = posArray[1];
                                    posArray[1] = longerDir;
                                }
                            }
                            a.SetPositioning(posArray);
                            break;
                    }
                }
            }
            return assignments;
        }

        protected override int GetArea(List<Rectangle> area, List<int> zList, Package p)
        {
            // Returns the index of the rectangle with the smallest Y1 when packing along Width and
            // the smallest X1 otherwise, and on ties the earliest index wins. An empty list fails
            // at area[0].
            var n = 0;
            var r = area[0];
            if (p.PackageType.PackingDirection == Direction.Width)
            {
                for (var i = 1; i < area.Count; i++)
                {
                    var r2 = area[i];
                    if (r.Y1 > r2.Y1)
                    {
                        r = r2;
                        n = i;
                    }
                }
            }
            else
            {
                for (var i = 1; i < area.Count; i++)
                {
                    var r2 = area[i];
                    if (r.X1 > r2.X1)
                    {
                        r = r2;
                        n = i;
                    }
                }
            }
            return n;
        }
    }
}
