/*
 * Tries to reduce orders that are split across packages by moving items of one order between two
 * packages of the same class. Work shuffles the packages and takes the first one with visible
 * orders, picking a random order from it. It then searches the remaining packages of the same
 * class for that order. It stops at the first pair where at least one item moved.
 */
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
    public class JoinSameOrderItemsUnit : Core.SolvingUnit<Solution, InputData>
    {
		private bool mCheckWeight;
		private Randomizer mRandom = new Randomizer();

		public JoinSameOrderItemsUnit(bool checkWeight) : base(ParallelizationType.Parallel)
		{
			mCheckWeight = checkWeight;
		}

		public override Core.SolvingUnit<Solution, InputData> Copy()
		{
			return new JoinSameOrderItemsUnit(mCheckWeight);
		}

		public static bool IsRelevant(InputData input)
		{
			// Returns false only when there is exactly one order. Zero or several orders count as
			// relevant.
			return input.Orders.Length == 1 ? false : true;
		}

		public override bool Work(Solution s)
		{
			Package[] packages;
			Package p1;
			Order o;

			if (s.NrSplitOrders == 0)
				return false;

			packages = s.GetPackageArray(true);
			mRandom.RandomShuffle<Package>(packages);
			p1 = null;
			o = null;
			for (int i = 0; i < packages.Length; i++)
			{
				Package p;
				SortedSet<Order> orders;

				p = packages[i];
				orders = p.VisibleOrders;
				if (p1 == null)
				{
					if (orders.Count > 0)
					{
						p1 = p;
						o = orders.ElementAt(mRandom.Next(0, orders.Count));
					}
				}
				else if (p.PackageType.PackageClass == p1.PackageType.PackageClass)
				{
					foreach (Order order in orders)
					{
						if (o == order && JoinSameOrderItems(s, o, p1, p))
						{
							s.Update(false, false);
							return true;
						}
					}
				}
			}

			return false;
		}

		private bool JoinSameOrderItems(Solution s, Order o, Package p1, Package p2)
		{
			bool moved;
			int count;
			int count2;
			Package originPackage;
			Package destinationPackage;


			moved = false;
			count = 0;
			for (int i = 0; i < p1.Assignments.Count; i++)
			{
				IAssignableElement e;

				e = p1.Assignments[i];
				if (e != null && e.GetOrder(s) == o)
					count++;
			}

			count2 = 0;
			for (int i = 0; i < p2.Assignments.Count; i++)
			{
				IAssignableElement e;

				e = p2.Assignments[i];
				if (e != null && e.GetOrder(s) == o)
					count2++;
			}

			// Items move from the package holding fewer items of the order into the one holding
			// more. For example, 2 against 5 moves items out of p1, and a tie moves p2's items
			// into p1.
			originPackage = count < count2 ? p1 : p2;
			destinationPackage = count < count2 ? p2 : p1;

			for (int i = originPackage.Assignments.Count - 1; i >= 0; i--)
			{
				IAssignableElement e;

				e = originPackage.Assignments[i];
				if (e != null && e.GetOrder(s) == o)
				{
					List<IAssignableElement> itemsAbove = null;
					Location loc;

					// Each item moves only if it can leave its package and fits in the
					// destination. The fourth insertion argument is chosen at random for each
					// item.
					if (originPackage.CanRemoveItem(e, ref itemsAbove, s) && destinationPackage.CanInsertItem(e, out loc, s, mRandom.Next(0, 2) == 0, mCheckWeight, false))
					{
						originPackage.RemoveAssignment(e.Index, s, itemsAbove);
						e.Location = loc;
						destinationPackage.AddAssignment(e, s, false);
						moved = true;
					}
				}
			}

			// True when at least one item moved, even if others stayed behind.
			return moved;
		}

		public static List<Core.SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
		{
			return new List<Core.SolvingUnit<Solution, InputData>> { new JoinSameOrderItemsUnit(true), new JoinSameOrderItemsUnit(false) };
		}
	}
}
