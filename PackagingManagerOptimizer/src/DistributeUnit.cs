/*
 * Moves the items of one chosen package into other packages so that the source can be removed or
 * repacked. Work asks the subclass for the source and checks that it may be removed. It then tries
 * existing packages of the same class in shuffled order, followed by new packages of types with
 * spare units. Placements are collected first and applied only at the end by DoChanges. With
 * distribute-all set, nothing changes unless every item found a place.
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
    public abstract class DistributeUnit : SolvingUnit<Solution, InputData>
    {
        protected Randomizer mRandom;
        protected int y;
		protected bool mCheckWeight;
		/// <summary>
		/// When set, Work commits only if every item of the source package was placed.
		/// </summary>
		protected bool mDistributeAll;

		protected DistributeUnit(bool checkWeight, bool distributeAll) : base(ParallelizationType.Parallel)
		{
			mCheckWeight = checkWeight;
			mDistributeAll = distributeAll;
			mRandom = new Randomizer();
		}

		protected abstract Package GetDistributePackage(Solution s);

		public override bool Work(Solution s)
		{
			Package p;
			List<IAssignableElement> itemsAbove = null;
			Guid[] pos;
			int count;
			List<IAssignableElement> assignments;
			List<Location> locations;
			List<Package> packages;
			List<int> indexList;

			p = GetDistributePackage(s);
			if (p == null)
				return false;

			if (!s.CanRemovePackage(p.Index, ref itemsAbove))
				return false;

			pos = GetGuidList(s, p);
			count = 0;
			assignments = GetAssignments(p, s);
			// The locations, packages and assignments lists stay aligned by index. Slot i holds
			// the new location and target package of item i and stays null while the item is
			// unplaced, so the lists are pre-filled with nulls.
			locations = new List<Location>(assignments.Count);
			packages = new List<Package>(assignments.Count);
			for (int i = 0; i < assignments.Count; i++) 
			{
				locations.Add(null);
				packages.Add(null);
			}
			indexList = new List<int>();
			// count tracks how many items have a place. indexList records the indices of placed
			// items in placement order, and DoChanges applies exactly those entries.
			CanInsertInExistingPackages(s, pos, p.PackageType.PackageClass, assignments, ref count, ref locations, ref packages, p.GetSingleOrder(s), ref indexList);

			// New packages are opened only for items that the existing packages could not take.
			if (count < assignments.Count)
				CanInsertInFreePackages(s, p.PackageType.PackageClass, assignments, ref count, ref locations, ref packages, ref indexList);

			if (mDistributeAll)
			{
				if (count == assignments.Count) 
				{
					DoChanges(s, assignments, locations, packages, indexList, p, itemsAbove, true);
					s.Update(false, false);
					return true;
				}
			}
			else 
			{
				// In partial mode the source package is kept when not all items fit, and it must
				// be repacked with its remaining items. If that repack fails, the move is
				// rejected.
				if (DoChanges(s, assignments, locations, packages, indexList, p, itemsAbove, (count == assignments.Count)))
				{
					s.Update(false, false);
					return true;
				}
			}

			return false;
		}

		protected virtual Guid[] GetGuidList(Solution s, Package p)
        {
			Guid[] pos;

			pos = s.Packages.Keys.Where(x => x != p.Index).ToArray();
			mRandom.RandomShuffle<Guid>(pos);

			return pos;
		}

		protected virtual List<IAssignableElement> GetAssignments(Package p, Solution s)
		{
			List<IAssignableElement> assignments;

			assignments = new List<IAssignableElement>(p.NrAssignments);
			for (int i  = 0; i < p.Assignments.Count; i++) 
			{
				IAssignableElement e;

				e = p.Assignments[i];
				if (e != null)
					assignments.Add(e);
			}

			return assignments;
		}

		protected virtual bool DoChanges(Solution s, List<IAssignableElement> assignments, List<Location> locations, List<Package> packages, List<int> indexList, Package rpackage, List<IAssignableElement> itemsAbove, bool removePackage)
		{
			if (removePackage)
			{
				// A package that still holds invisible assignments is emptied and kept instead of
				// being removed.
				if (rpackage.NrInvisibleAssignments == 0)
					s.RemovePackage(rpackage, itemsAbove);
				else
					rpackage.ClearAssignments(s);
			}
			else if (!ReorganizePackage(s, assignments, indexList, rpackage))
				return false;

			// Placements are applied only after the source was removed or repacked. Each item gets
			// its stored location before joining its target package.
			for (int i = 0; i < indexList.Count; i++)
			{
				int index;
				Package p;
				IAssignableElement a;

				index = indexList[i];
				p = packages[index];
				a = assignments[index];

				a.Location = locations[index];
				p.AddAssignment(a, s, false);
			}

			return true;
		}

		private bool ReorganizePackage(Solution s, List<IAssignableElement> assignments, List<int> removedIndexList, Package rpackage)
		{
			List<IAssignableElement> visibleAssignments;

			// Starts from all items and drops those being moved out. The rest go back into the
			// emptied package in random order.
			visibleAssignments = new List<IAssignableElement>(assignments);
			foreach (int index in removedIndexList)
			{
				IAssignableElement a;

				a = assignments[index];
				visibleAssignments.Remove(a);
			}

			rpackage.ClearAssignments(s);
			mRandom.RandomShuffle<IAssignableElement>(visibleAssignments);
			foreach (IAssignableElement a in visibleAssignments)
			{
				if (a != null)
				{
					Location l;

					// If a leftover item cannot be reinserted, the method returns false, and
					// DoChanges and Work then report no move.
					if (rpackage.CanInsertItem(a, out l, s, true, true, true))
					{
						a.Location = l;
						rpackage.AddAssignment(a, s, false);
					}
					else
						return false;
				}
			}

			return true;
		}

		private void CanInsertInExistingPackages(Solution s, Guid[] pos, PackageClass pc, List<IAssignableElement> assignments, ref int count, ref List<Location> locations, ref List<Package> packages, Order order, ref List<int> indexList)
		{
			foreach (Guid key in pos)
			{
				Package p;

				p = s.Packages[key];
				if (p != null && p.PackageType.PackageClass == pc)
				{
					// If the source package belongs to a single order, only packages of that same
					// order are tried. A null order allows any package of the class.
					if (order == null || p.GetSingleOrder(s) == order)
					{
						int nrItemsInserted;

						nrItemsInserted = p.CanInsertAnyItems(assignments, ref locations, ref indexList, s, mCheckWeight);
						if (nrItemsInserted > 0)
						{
							count += nrItemsInserted;
							// CanInsertAnyItems sets locations for the items it placed. Items that
							// have a location but no target package yet are the new ones, so they
							// are assigned to p until the returned number is used up.
							for (int i = 0; i < assignments.Count && nrItemsInserted > 0; i++)
							{
								if (locations[i] != null && packages[i] == null)
								{
									packages[i] = p;
									nrItemsInserted--;
								}
							}
						}

						if (count == assignments.Count)
							return;
					}
				}
			}
		}

		private void CanInsertInFreePackages(Solution s, PackageClass pc, List<IAssignableElement> assignments, ref int count, ref List<Location> locations, ref List<Package> packages, ref List<int> indexList)
		{
			List<PackageType> packagesToTry;
			List<int> freePackages;

			packagesToTry = new List<PackageType>();
			freePackages = new List<int>();
			// Collects each type of the source's class that has units left. For example, NrUnits 5
			// with 3 in use gives 2 free packages of that type.
			for (int i = 0; i < s.PackageCount.Length; i++)
			{
				PackageType p;

				p = s.Input.PackageTypes[i];
				if (p.PackageClass == pc)
				{
					int number;

					number = p.NrUnits - s.PackageCount[i];
					if (number > 0)
					{
						packagesToTry.Add(p);
						freePackages.Add(number);
					}
				}
			}

			while (packagesToTry.Count > 0 && count < assignments.Count)
			{
				int indexPackage;
				Package p;
				int nrItemsInserted;

				indexPackage = mRandom.Next(0, packagesToTry.Count);
				p = new Package(packagesToTry[indexPackage]);
				nrItemsInserted = p.CanInsertAnyItems(assignments, ref locations, ref indexList, s, mCheckWeight);
				if (nrItemsInserted > 0)
				{
					// The new package counts only if it can be added together with any outer
					// packing it requires. Otherwise its placements are rolled back.
					if (PackPackage(s, 0, p))
					{
						count += nrItemsInserted;
						for (int i = 0; i < assignments.Count && nrItemsInserted > 0; i++)
						{
							if (locations[i] != null && packages[i] == null)
							{
								packages[i] = p;
								nrItemsInserted--;
							}
						}

						freePackages[indexPackage]--;
					}
					else 
					{
						// The last nrItemsInserted entries, from position count on, are this
						// package's placements. Their locations are cleared and they are dropped
						// so that other packages can retry those items.
						for (int i = count; i < count + nrItemsInserted; i++)
						{
							locations[indexList[i]] = null;
						}
						indexList.RemoveRange(count, nrItemsInserted);
						nrItemsInserted = 0;
					}
				}

				// A type is dropped once it took no items or its spare units are used up.
				if (nrItemsInserted == 0 || freePackages[indexPackage] == 0)
				{
					packagesToTry.RemoveAt(indexPackage);
					freePackages.RemoveAt(indexPackage);
				}

				if (count == assignments.Count)
					return;
			}
		}

		/// <summary>
		/// Adds the package to the solution. While the newest package's type requires an outer
		/// packing class, it is wrapped in a random free type of that class whose sides fit, and
		/// the wrapper is then checked in turn.
		/// </summary>
		private bool PackPackage(Solution s, int weight, Package package)
		{
			List<Package> addedPackages;

			addedPackages = new List<Package>();
			addedPackages.Add(package);
			s.GetPackageArray();
			s.AddPackage(package);
			while (package.PackageType.RequiredPacking != null)
			{
				AssignedPackage a;
				List<PackageType> freePackWithRequiredPackClass;

				a = new AssignedPackage(package.Index);
				freePackWithRequiredPackClass = new List<PackageType>();
				for (int i = 0; i < s.PackageCount.Length; i++)
				{
					PackageType p;

					p = s.Input.PackageTypes[i];
					if (p.PackageClass == package.PackageType.RequiredPacking &&
						p.MaxWeight >= weight && 
						p.Length >= package.GetSide(a.GetXDirection(), false) && 
						p.Width >= package.GetSide(a.GetYDirection(), false) &&
						p.Height >= package.GetSide(a.GetZDirection(), false) &&
						p.NrUnits - s.PackageCount[i] > 0)
					{
						freePackWithRequiredPackClass.Add(p);
					}
				}

				if (freePackWithRequiredPackClass.Count == 0)
				{
					// If no outer type fits, every package added by this call is taken out again
					// and false is returned.
					for (int i = 0; i < addedPackages.Count; i++)
					{
						s.RemovePackage(addedPackages[i], null);
					}
					return false;
				}

				package = new Package(freePackWithRequiredPackClass[mRandom.Next(0, freePackWithRequiredPackClass.Count)]);
				package.AddAssignment(a, s, false);
				addedPackages.Add(package);
				s.AddPackage(package);
			}

			return true;
		}

		protected override string CreateName()
		{
			string name;

			name = base.CreateName();
			if (mCheckWeight)
				name += "(check weight)";

			return name;
		}
    }
}
