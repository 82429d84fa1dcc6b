/*
 * Repairs an invalid solution by making one invisible item visible and clearing what overlaps it.
 * GetAssignment picks an invisible item that lies inside its package and is either on the floor or
 * fully supported. GetItemsToRemove collects the visible items that overlap it, plus everything
 * resting on those. After the swap, InsertFittingItems alternately retries invisible items and the
 * removed non-overlapping items until a round inserts nothing. Removed items that are still left
 * over become invisible assignments.
 */
using System;
using System.Collections.Generic;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
	public class SetInvisibleOverlappingItemVisibleUnit : SolvingUnit<Solution, InputData> {
		private Randomizer mRandom = new Synoro.Util.Randomizer();

		public SetInvisibleOverlappingItemVisibleUnit() : base(ParallelizationType.Parallel) { }

		public override SolvingUnit<Solution, InputData> Copy() {
			return new SetInvisibleOverlappingItemVisibleUnit();
		}

		public override bool Work(Solution s) {
			if (s.Invalidity == 0)
				return false;

			var packages = s.GetPackageArray(false);
			if (packages.Length == 0)
				return false;

			var item = GetAssignment(s, packages, out Package p);
			if (item == null)
				return false;

			// dontTry starts true for overlapping items, so only items that merely rested on them
			// are retried, and nrTry counts those.
			var itemsToRemove = GetItemsToRemove(s, item, p, out var dontTry, out int nrTry);

			// Removing items
			for (int i = itemsToRemove.Count - 1; i >= 0; i--)
				p.RemoveAssignment(itemsToRemove[i].Index, s);
			p.AddAssignment((IAssignableElement)item.Copy(), s, false);

			int highestTop = item.Location.Z + item.GetHeight(s);
			p.RemoveInvisibleAssignment(item.Index, s);

			var visibleItems = p.GetVerticalSortedAssignmentsFromTo(0, int.MaxValue, true);
			int countRemaining = visibleItems.Count;
			var readd = new List<bool>(countRemaining);
			for (int i = 0; i < countRemaining; i++)
				readd.Add(false);

			// The non-short-circuit | makes both passes run in each round. A round with no
			// insertion ends the loop, because nothing changed that could let another item fit.
			while (countRemaining + nrTry > 0) {
				bool successfulRun =
					InsertFittingItems(p, readd, ref countRemaining, visibleItems, ref highestTop, true, s)
					| InsertFittingItems(p, dontTry, ref nrTry, itemsToRemove, ref highestTop, false, s);

				if (!successfulRun)
					break;
			}


			// Entries set to null were reinserted. All the others, including every overlapping
			// item, go back as invisible copies.
			for (int i = itemsToRemove.Count - 1; i >= 0; i--) {
				var a = itemsToRemove[i];
				if (a == null)
					continue;
				p.AddInvisibleAssignment((IAssignableElement)a.Copy(), s);
			}

			s.Update(false);
			return true;
		}

		/// <summary>
		/// Walks the items in vertical order, skips flagged entries and stops at the first item
		/// starting above highestTop. An inserted copy sets its flag, lowers nrTry and raises
		/// highestTop, so later rounds can reach items stacked on it. Invisible sources are removed
		/// from the invisible list, and the others are nulled in place.
		/// </summary>
		private bool InsertFittingItems(Package p, List<bool> dontTry, ref int nrTry, List<IAssignableElement> items, ref int highestTop, bool invisibleItems, Solution s) {
			bool successfulRun = false;
			for (int j = 0; j < items.Count; j++) {
				var a = items[j];
				if (dontTry[j]) continue;
				if (a.Location.Z > highestTop)
					break;

				if (p.CanInsertItem(s, a)) {
					p.AddAssignment((IAssignableElement)a.Copy(), s, false);
					int top = a.Location.Z + a.GetHeight(s);
					if (highestTop < top)
						highestTop = top;
					successfulRun = true;
					dontTry[j] = true;
					nrTry--;
					if (invisibleItems)
						p.RemoveInvisibleAssignment(a.Index, s);
					else
						items[j] = null;
					if (nrTry == 0)
						break;
				}
			}
			return successfulRun;
		}

		/// <summary>
		/// Assignments arrive sorted by Z, so any item with a bearing surface on a collected item
		/// is gathered too, which pulls in whole stacks above an overlap. Items starting above the
		/// highest collected top are skipped.
		/// </summary>
		private List<IAssignableElement> GetItemsToRemove(Solution s, IAssignableElement ai, Package p, out List<bool> overlaps, out int nrTry) {
			var items = new List<IAssignableElement>();
			overlaps = new List<bool>();
			nrTry = 0;
			int highestTop = 0;

			var assignments = p.GetVerticalSortedAssignmentsFromTo(0, int.MaxValue, false);
			for (int i = 0; i < assignments.Count; i++) {
				var a = assignments[i];
				if (a != null && ai.Overlaps(s, a)) {
					items.Add(a);
					overlaps.Add(true);
					int top = a.Location.Z + a.GetHeight(s);
					if (highestTop < top)
						highestTop = top;
					continue;
				}

				if (a.Location.Z > highestTop)
					continue;
				for (int j = 0; j < items.Count; j++) {
					if (!a.HasBearingSurface(s, items[j]))
						continue;
					items.Add(a);
					overlaps.Add(false);
					nrTry++;
					int top = a.Location.Z + a.GetHeight(s);
					if (highestTop >= top)
						break;
					highestTop = top;
					break;
				}
			}

			return items;
		}


		private IAssignableElement GetAssignment(Solution s, Package[] packages, out Package package) {
			mRandom.RandomShuffle(packages);

			foreach (var p in packages) {
				if (p.NrInvisibleAssignments == 0)
					continue;

				var itemsInvisible = new IAssignableElement[p.NrInvisibleAssignments];
				for (int nrAssignments = 0, index = 0; index < p.InvisibleAssignments.Count && nrAssignments < p.NrInvisibleAssignments; index++) {
					var ai = p.InvisibleAssignments[index];
					if (ai != null) {
						itemsInvisible[nrAssignments++] = ai;
					}
				}

				mRandom.RandomShuffle(itemsInvisible);

				foreach (var ai in itemsInvisible) {
					if (ai.Location.X < 0 || ai.Location.Y < 0 || ai.Location.Z < 0 ||
					    ai.Location.X + ai.GetLength(s) > p.PackageType.Length ||
					    ai.Location.Y + ai.GetWidth(s) > p.PackageType.Width ||
					    ai.Location.Z + ai.GetHeight(s) > p.PackageType.Height) continue;
					if (ai.Location.Z == 0) {
						package = p;
						return ai;
					}

					// Bearing surfaces against the assignments are summed, and the item is
					// accepted only when the total equals its ground area exactly. For example, 40
					// and then 60 against an area of 100 is accepted.
					int bearingSurface = 0;
					for (int i = 0; i < p.Assignments.Count; i++) {
						var a = p.Assignments[i];
						if (a == null)
							continue;
						bearingSurface += ai.GetBearingSurface(s, a);
						if (bearingSurface != ai.GetGroundArea(s))
							continue;
						package = p;
						return ai;
					}
				}
			}

			package = null;
			return null;
		}
	}
}
