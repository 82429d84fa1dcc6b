/*
 * Repairs an invalid solution by moving one invisible item straight down, at the same X and Y, to
 * a free-space layer where it fits, and making it a visible assignment. Invisible items above it
 * that now fit are made visible as well. Packages and their items are tried in random order, and
 * the first successful move updates the solution and returns true.
 */
using System;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
	public class MoveInvisibleFlyingItemUnit : SolvingUnit<Solution, InputData> {
		private Randomizer mRandom = new Synoro.Util.Randomizer();

		public MoveInvisibleFlyingItemUnit() : base(ParallelizationType.Parallel) { }

		public override SolvingUnit<Solution, InputData> Copy() {
			return new MoveInvisibleFlyingItemUnit();
		}

		public override bool Work(Solution s) {
			if (s.Invalidity == 0)
				return false;

			var packages = s.GetPackageArray(false);
			if (packages.Length == 0)
				return false;
			mRandom.RandomShuffle(packages);

			foreach (var p in packages) {
				// InvisibleAssignments can hold null gaps, so its non-null entries are packed into
				// an array sized by NrInvisibleAssignments.
				var itemsInvisible = new IAssignableElement[p.NrInvisibleAssignments];
				for (int nrAssignments = 0, index = 0; index < p.InvisibleAssignments.Count && nrAssignments < p.NrInvisibleAssignments; index++) {
					var ai = p.InvisibleAssignments[index];
					if (ai != null) {
						itemsInvisible[nrAssignments++] = ai;
					}
				}

				mRandom.RandomShuffle(itemsInvisible);

				foreach (var ai in itemsInvisible) {
					var location = new Location(ai.Location.X, ai.Location.Y, 0);
					// FreeSpaces is walked from its end, and the walk stops at the first layer
					// whose Z is not below the item's current Z, so the item only ever moves
					// downward.
					for (int i = p.FreeSpaces.Count - 1; i >= 0; i--) {
						var fi = p.FreeSpaces[i];
						if (fi.Z >= ai.Location.Z)
							break;
						location.Z = fi.Z;
						if (!fi.CanInsertItem(ai.GetLength(s), ai.GetWidth(s), ai.GetHeight(s), location))
							continue;
						p.RemoveInvisibleAssignment(ai.Index, s);
						ai.Location = location;
						p.AddAssignment(ai, s, false);

						var itemsOnTopOfAi =
							p.GetVerticalSortedAssignmentsFromTo(location.Z + ai.GetHeight(s),
								int.MaxValue, true);
						// highestTop is the top of the stack rebuilt so far, and an item starting
						// above it ends the scan. Example: an item dropped to Z=10 with height 20
						// gives 30. An item at Z=30 with height 15 fits and raises it to 45. An
						// item at Z=60 stops the scan.
						int highestTop = location.Z + ai.GetHeight(s);

						for (int j = 0; j < itemsOnTopOfAi.Count; j++) {
							var aj = itemsOnTopOfAi[j];
							if (aj.Location.Z > highestTop)
								break;
							if (p.CanInsertItem(s, aj)) {
								int aiTop = aj.Location.Z + aj.GetHeight(s);
								if (highestTop < aiTop)
									highestTop = aiTop;
								p.RemoveInvisibleAssignment(aj.Index, s);
								p.AddAssignment(aj, s, false);
							}
						}

						s.Update(false);
						return true;
					}
				}
			}

			return false;
		}
	}
}
