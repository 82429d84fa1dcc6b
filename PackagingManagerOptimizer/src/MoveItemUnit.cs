/*
 * Moves one assignable element to a new position as a single optimizer step. Work asks a subclass
 * for an item to take out (GetItem) and for a relocated copy (GetNewLocationItem). It then either
 * shifts the whole stack or removes the item and adds the copy, and finally updates the solution.
 * GetArea and GetLocation let subclasses turn a list of free rectangles into one concrete point,
 * driven by the two integer modes given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
	public abstract class MoveItemUnit : SolvingUnit<Solution, InputData>
	{
		/// <summary>
		/// Placement mode used by GetLocation: 1 low corner, 2 centre, 3 random corner, 4 random
		/// corner or centre, 5 corner with most side contact; any other value sets no location
		/// there.
		/// </summary>
		protected int mLocationing;
		/// <summary>
		/// Rectangle choice for GetArea: 0 random, 1 smallest area, 2 largest area.
		/// </summary>
		protected int mChooseArea;
		protected bool mVisible;
		protected bool mMoveStack;

		protected Randomizer mRandom = new Randomizer();

		protected MoveItemUnit()
			: base(ParallelizationType.Parallel)
		{ }

		protected MoveItemUnit(int loc, int area, bool visible = true, bool moveStack = false)
			: base(ParallelizationType.Exclusive)
		{
			mLocationing = loc;
			mChooseArea = area;
			mVisible = visible;
			mMoveStack = moveStack;
		}

		public override bool Work(Solution s)
		{
			Package[] packages = s.GetPackageArray(mVisible);
			if(packages.Length == 0)
				return false;

			IAssignableElement item = GetItem(s, packages, out var itemList, out var package);
			if (item == null)
				return false;


			IAssignableElement newItem = GetNewLocationItem(s, packages, item, package, out var newPackage);
			if (newItem == null)
				return false;


			// Check of es sich um die gleiche Position im gleichen Paket handelt, falls das nicht so ist, müssen die Berechnungen neu durchgeführt werden
			if (newPackage == package && item.Location.Equals(newItem.Location) && item.GetLength(s) == newItem.GetLength(s) && item.GetHeight(s) == newItem.GetHeight(s))
			{
				
				return false;
			}

			// The stack path needs the same package and level plus a non-empty item list;
			// everything shifts by the X/Y difference, e.g. moving from (10,5) to (30,5) shifts by
			// 20 in X.
			if(mMoveStack && newPackage == package && item.Location.Z == newItem.Location.Z && itemList != null && itemList.Count > 0 && newItem.Location.Z == item.Location.Z)
			{
				newPackage.MoveStack(s, item, itemList, newItem.Location.X - item.Location.X, newItem.Location.Y - item.Location.Y);
			}
			else
			{
				try
				{
					package.RemoveAssignment(item, s, itemList);
				}
				catch
				{
					return false;
				}

				newPackage.AddAssignment(newItem, s, false);
			}


			// Reached only after a real change; every earlier exit returns false without
			// recomputing the solution.
			s.Update(false, false);

			return true;
		}

		protected abstract IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package);
		protected abstract IAssignableElement GetNewLocationItem(Solution s, Package[] packages, IAssignableElement item, Package removePackage, out Package insertPackage);


		protected int GetArea(List<Rectangle> area)
		{
			if (mChooseArea == 0)
				return mRandom.Next(0, area.Count);


			int bestAreaIndex = 0;
			Rectangle bestArea = area[0];
			for (int i = 1; i < area.Count; i++)
			{
				Rectangle tmpArea = area[i];
				// && binds tighter than ||, so equal areas also win half the time; e.g. areas 40,
				// 20, 20 in mode 1 end at index 1 or 2.
				if (mChooseArea == 1 && bestArea.Area > tmpArea.Area || mChooseArea == 2 && bestArea.Area < tmpArea.Area || (bestArea.Area == tmpArea.Area && mRandom.Next(0, 2) == 0))
				{
					bestArea = tmpArea;
					bestAreaIndex = i;
				}
			}

			return bestAreaIndex;
		}

		protected void GetLocation(Solution s, Rectangle area, int z, IAssignableElement ae, Package insertPackage)
		{
			int locationing = -1;
			if (mLocationing == 3)
				locationing = mRandom.Next(0, 4);
			if (mLocationing == 4)
				locationing = mRandom.Next(0, 5);

			if (mLocationing == 1 || locationing == 0)
				ae.Location = new Location(area.X1, area.Y1, z);
			else if (mLocationing == 2 || locationing == 4)
				ae.Location = new Location((area.X1 + area.X2) / 2, (area.Y1 + area.Y2) / 2, z);
			else if (locationing == 1)
				ae.Location = new Location(area.X1, area.Y2, z);
			else if (locationing == 2)
				ae.Location = new Location(area.X2, area.Y1, z);
			else if (locationing == 3)
				ae.Location = new Location(area.X2, area.Y2, z);
			else if (mLocationing == 5)
			{
				// Full contact counts all four side faces, two long and two broad; an exact match
				// keeps that corner at once, otherwise the first corner with the highest contact
				// is applied.
				long maxContactArea = (ae.GetLongsideArea(s) + ae.GetBroadsideArea(s)) * 2;
				double maxContact = 0;
				int bestIndex = 0;

				Location[] locs = { new Location(area.X1, area.Y1, z), new Location(area.X1, area.Y2, z), new Location(area.X2, area.Y1, z), new Location(area.X2, area.Y2, z) };
				for (int i = 0; i < 4; i++)
				{
					ae.Location = locs[i];


					long laterlContactArea = insertPackage.GetLateralContactArea(s, ae);
					if (laterlContactArea == maxContactArea)
						return;

					if (laterlContactArea > maxContact)
					{
						maxContact = laterlContactArea;
						bestIndex = i;
					}
				}

				ae.Location = locs[bestIndex];
			}
		}
	
		protected override string CreateName()
		{
			// E.g. modes 3 and 1 with stacking append "(3,1, Stack)" to the base name.
			return base.CreateName() + "(" + mLocationing + "," + mChooseArea + (mMoveStack ? ", Stack)" : ")");
		}
	}
}
