/*
 * Repacks two packages of the same class from scratch. Their assignments are copied and shuffled,
 * then fresh empty packages of the same types are filled in turn by CanInsertAnyItems. That call
 * records a location for each item and the order in which items were taken. Only when every item
 * is placed does DoChanges clear the real packages and refill them in that order, and a package
 * that received nothing is removed instead.
 */
using System;
using System.Collections.Generic;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
	public class ShuffleTwoPackagesUnit : SolvingUnit<Solution, InputData> {
		protected bool mCheckWeight;
		protected int mLocationing, mChooseArea;
		protected Randomizer mRandom = new Synoro.Util.Randomizer();

		protected ShuffleTwoPackagesUnit(int loc, int area, bool checkWeight = true) : base(ParallelizationType.Parallel) {
			mLocationing = loc;
			mChooseArea = area;
			mCheckWeight = checkWeight;
		}

		public override SolvingUnit<Solution, InputData> Copy() {
			return new ShuffleTwoPackagesUnit(mLocationing, mChooseArea, mCheckWeight);
		}

		public override bool Work(Solution s) {
			var packages = GetPackages(s);
			if (packages == null)
				return false;
			var oldSolutionValue = s.Value;
			var assignments = GetAssignments(s, packages);
			if (assignments == null || assignments.Count == 0)
				return false;

			var locations = new List<Location>(assignments.Count);
			for (int i = 0; i < assignments.Count; i++)
				locations.Add(null);
			var orderList = new List<int>(); // Gives the order of chosen locations via indexing into locations
			var numberList = new int[packages.Count]; // Tells how many items should be put in each of the packages
			int nrAssignedIn = 0;
			for (int i = 0; i < packages.Count; i++) {
				var p = new Package(packages[i].PackageType);
				numberList[i] = p.CanInsertAnyItems(assignments, ref locations, ref orderList, s, mCheckWeight);
				nrAssignedIn += numberList[i];
				// Once all items are placed, the remaining packages keep a count of 0, which
				// DoChanges treats as removal. For example, if all 10 items fit in the first
				// package, the second is left empty.
				if (nrAssignedIn == assignments.Count)
					break;
			}

			if (nrAssignedIn == assignments.Count && DoChanges(s, packages, assignments, locations, orderList, numberList)) {
				s.Update(false);
				return true;
			}
			return false;
		}

		/// <summary>
		/// orderList is read sequentially, so the first numberList[0] entries belong to the first
		/// package and the next ones to the second. A package with a count of zero is removed only
		/// if CanRemovePackage allows it; otherwise false is returned.
		/// </summary>
		private bool DoChanges(Solution s, List<Package> packages, List<IAssignableElement> assignments, List<Location> locations, List<int> orderList, int[] numberList) {
			int orderingIndex = 0;

			for (int i = 0; i < packages.Count; i++) {
				int nrPerPackage = numberList[i];
				if (nrPerPackage == 0) {
					List<IAssignableElement> otherAssignments = null;
					if (s.CanRemovePackage(packages[i].Index, ref otherAssignments))
						s.RemovePackage(packages[i]);
					else
						return false;
					continue;
				}

				var p = packages[i];
				p.Clear(s, true);
				for (int n = 0; n < nrPerPackage; n++) {
					int indexInArray = orderList[orderingIndex++];
					var copiedAssignment = assignments[indexInArray];
					copiedAssignment.Location = locations[indexInArray];
					p.AddAssignment(copiedAssignment, s, false);
				}
			}

			return true;
		}

		/// <summary>
		/// After shuffling, returns the first pair found with equal PackageClass, or null when
		/// there is no such pair.
		/// </summary>
		protected List<Package> GetPackages(Solution s) {
			var packages = s.GetPackageArray(true);
			if (packages.Length < 0)
				return null;
			mRandom.RandomShuffle(packages);

			for (int i = 0; i < packages.Length; i++) {
				var pcls = packages[i].PackageType.PackageClass;
				for (int j = i + 1; j < packages.Length; j++) {
					if (pcls == packages[j].PackageType.PackageClass)
						return new List<Package>() { packages[i], packages[j] };
				}
			}
			return null;
		}

		/// <summary>
		/// Collects copies of the non-null assignments of both packages in random order, so each
		/// call tries a random fill sequence.
		/// </summary>
		protected List<IAssignableElement> GetAssignments(Solution s, List<Package> packages) {
			var result = new List<IAssignableElement>();
			for (int i = 0; i < packages.Count; i++) {
				var p = packages[i];
				for (int j = 0; j < p.Assignments.Count; j++) {
					var a = p.Assignments[j];
					if (p.Assignments[j] != null) {
						result.Add(a.Copy());
					}
				}
			}
			mRandom.RandomShuffle(result);
			return result;
		}

		public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input) {
			var result = new List<SolvingUnit<Solution, InputData>>();
			return result;
		} 
	}
}
