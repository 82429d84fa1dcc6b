using System;
using System.Collections.Generic;
using System.Linq;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    /// <summary>
    /// Tries to rearrange items such that no invalid "items above" assignments exist anymore.
    /// Looks for an item with items above or stack level errors. That item can either be moved to another location in the same package
    /// or to another location in another package.
    /// </summary>
    public class MoveInvalidItemAboveUnit : MoveItemUnit
    {
        /// <summary>
        /// The two flags passed to the base are the same as for the package-class and positioning
        /// units. The invisible-item unit passes false for the first flag.
        /// </summary>
        public MoveInvalidItemAboveUnit(int loc, int area) : base(loc, area, true, false) { }

        /// <summary>
        /// The copy keeps only the locationing and area-choice parameters. Any other state is
        /// rebuilt fresh.
        /// </summary>
        public override SolvingUnit<Solution, InputData> Copy()
        {
            return new MoveInvalidItemAboveUnit(mLocationing, mChooseArea);
        }

        protected override IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package)
        {
            itemsAbove = null;
            package = null;
            // Returns early when the solution has neither error count set, so no package is
            // scanned.
            if (s.NrItemsAboveErrors == 0 && s.NrStackLevelErrors == 0)
            {
                // no items above error found
                return null;
            }

            // search an item that is causing an "items above" assignment error.
            // the item can be inside the package or on top of the package. 
            mRandom.RandomShuffle(packages);
            bool discriminateDischargePriorities = !s.Input.Configuration.AllowDifferentDischargePriorityStacking;
            foreach (Package p in packages)
            {
                if (p.NrItemsAboveErrors > 0 || p.NrStackLevelErrors > 0)
                {
                    // The walk below runs top-down over this list. A null entry is skipped and
                    // gets no graph node.
                    List<IAssignableElement> verticalSortedAssignments = p.GetVerticalSortedAssignmentsFromTo(0, int.MaxValue, false);

                    // Dependence graph, where graph[j] holds the items that rest on item j
                    List<int>[] graph = new List<int>[verticalSortedAssignments.Count];
                    // iterate from the top, such that dependencies are going downwards
                    for (int i = verticalSortedAssignments.Count - 1; i >= 0; i--)
                    {
                        IAssignableElement ai = verticalSortedAssignments[i];
                        if (ai == null)
                        {
                            continue;
                        }

                        // When an item has an error, the walk follows graph edges upward from it
                        // to an item that has nothing resting on it. That item is returned, so it
                        // can be lifted off without disturbing others.
                        if (ai.GetMaxNrItemsAbove(s) > ai.NrItemsAbove ||
                            ai.GetMaxStackLevel(s) > ai.NrStackLevels ||
                            (discriminateDischargePriorities && ai.GetMaxDischargePriority(s) != ai.GetMaxDischargePriority(s)))
                        {
                            // if ai causes an "items above" assignment error or stack level error 
                            // return the source of the error
                            int e = i;
                            // An item that has an error but nothing recorded above it gives
                            // graph[i] == null here, and is returned itself.
                            while (graph[e] != null)
                            {
                                int j = mRandom.Next(0, graph[e].Count);
                                e = graph[e][j];
                            }
                            package = p;
                            return verticalSortedAssignments[e];
                        }
                        // Tries to remove one of the items resting on ai, in index order. The
                        // first one CanRemoveItem accepts is returned, and itemsAbove is filled as
                        // a side effect.
                        if (discriminateDischargePriorities && graph[i] != null)
                        {
                            ai.GetMaxDischargePriority(s);

                            for(int j = 0; j < graph[i].Count; j++)
                            { 
                                    if (p.CanRemoveItem(verticalSortedAssignments[graph[i][j]], ref itemsAbove, s))
                                {
                                    package = p;
                                    return verticalSortedAssignments[graph[i][j]];
                                }
                            }
                        }
                        // Items with Z == 0 stand on the floor, so they get no supporter edges.
                        if (ai.Location.Z != 0)
                        {
                            // create lists of areas supporting ai
                            int[] areas = new int[i];
                            // Sums bearing surfaces from the next item below downward. It stops
                            // once the whole ground area of ai is covered. Example: ground area
                            // 12, with supports of 8 and 4 found at j=5 and j=3, stops at j=3.
                            int area = 0;
                            // If full coverage is never reached, nullIndex stays 0 and every
                            // supporter found down to index 0 gets an edge.
                            int nullIndex = 0;
                            for (int j = i - 1; j >= 0; j--)
                            {
                                int a = ai.GetBearingSurface(s, verticalSortedAssignments[j]);
                                if (a > 0)
                                {
                                    area += a;
                                    areas[j] = a;
                                    if (area == ai.GetGroundArea(s))
                                    {
                                        nullIndex = j;
                                        break;
                                    }
                                }
                            }
                            // Adds an edge j -> i for every supporter found. graph[j] is created
                            // lazily, so a null entry means nothing rests on j.
                            for (int j = i - 1; j >= nullIndex; j--)
                            {
                                if (areas[j] > 0)
                                {
                                    if (graph[j] == null)
                                    {
                                        graph[j] = new List<int>();
                                    }
                                    graph[j].Add(i);
                                }
                            }
                        }
                    }
                }
            }

            // No package had a removable error source.
            return null;
        }

        protected override IAssignableElement GetNewLocationItem(Solution s, Package[] packages, IAssignableElement ae, Package removePackage, out Package insertPackage)
        {
            // search a new location for the item
            mRandom.RandomShuffle(packages);
            // A null order means the item may share packages with any order. Otherwise the target
            // must hold only this item's order.
            Order order = ae.GetOrder(s).MultiOrderPackagingAllowed.Value ? null : ae.GetOrder(s);
            foreach (Package p in packages)
            {
                if (p.PackageType.PackageClass == ae.GetRequiredPacking(s) &&
                    p.GetIdleCapacity(s) >= ae.GetWeight(s) &&
                    p.GetSingleOrder(s) == order)
                {
                    // zList is parallel to possibleArea and gives the insert height for each
                    // rectangle.
                    List<Rectangle> possibleArea = p.GetInsertArea(s, ae, out List<int> zList, false);
                    if (possibleArea.Count > 0)
                    {
                        insertPackage = p;
                        int a = GetArea(possibleArea);
                        // A copy is placed and returned. The original element keeps its old
                        // location until the base applies the move.
                        IAssignableElement newAe = ae.Copy();
                        GetLocation(s, possibleArea[a], zList[a], newAe, insertPackage);
                        return newAe;
                    }
                }
            }
            insertPackage = null;
            return null;
        }


        /// <summary>
        /// Builds 15 variants: every pairing of locationing 1-5 with area choice 0-2.
        /// </summary>
        public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
        {
            return new List<SolvingUnit<Solution, InputData>>()
            {
                new MoveInvalidItemAboveUnit(1, 0), new MoveInvalidItemAboveUnit(1, 1), new MoveInvalidItemAboveUnit(1, 2),
                new MoveInvalidItemAboveUnit(2, 0), new MoveInvalidItemAboveUnit(2, 1), new MoveInvalidItemAboveUnit(2, 2),
                new MoveInvalidItemAboveUnit(3, 0), new MoveInvalidItemAboveUnit(3, 1), new MoveInvalidItemAboveUnit(3, 2),
                new MoveInvalidItemAboveUnit(4, 0), new MoveInvalidItemAboveUnit(4, 1), new MoveInvalidItemAboveUnit(4, 2),
                new MoveInvalidItemAboveUnit(5, 0), new MoveInvalidItemAboveUnit(5, 1), new MoveInvalidItemAboveUnit(5, 2)
            };
        }
    }
}
