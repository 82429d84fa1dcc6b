/*
 * Repairs positioning errors by reorienting one flagged item in place. Packages with errors are
 * visited in random order, and their flagged items are tried in random order too. GetItemsAbove
 * collects the items resting on a flagged item, directly or through each other, together with
 * their far extents. CanRotate then checks that the new footprint still reaches under that stack
 * and that any grown strip is free. The first accepted rotation updates the solution and returns
 * true.
 */
using System.Collections.Generic;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Synoro.Util;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits {
	public class RotateInvalidPositioningItemUnit : SolvingUnit<Solution, InputData> {
		private Randomizer mRandom = new Synoro.Util.Randomizer();

		public RotateInvalidPositioningItemUnit() : base(ParallelizationType.Parallel) { }

		public override SolvingUnit<Solution, InputData> Copy() {
			return new RotateInvalidPositioningItemUnit();
		}

		/// <summary>
		/// Worth scheduling only when some items are restricted in their positioning.
		/// </summary>
		public static bool IsRelevant(InputData input) {
			return !input.AllItemsAnyPositioning;
		}

		public override bool Work(Solution s) {
			if (s.Invalidity == 0)
				return false;

			var packages = s.GetPackageArray(true);
			if (packages.Length == 0)
				return false;
			mRandom.RandomShuffle(packages);

			foreach (var package in packages) {
				if (package.NrPositioningErrors == 0)
					continue;

				var itemsInvalidPositioning = GetInvalidPositioningItems(package);

				for (int j = 0; j < itemsInvalidPositioning.Count; j++) {
					var item = itemsInvalidPositioning[j];

					var itemsAbove = GetItemsAbove(s, package, item, out var overhangs, out var maxX, out var maxY, out var maxZ);

					if (!(!overhangs || item.GetHeight(s) == item.GetHeight(s))) continue;
					if (!(maxZ - item.GetHeight(s) + item.GetHeight(s) <= package.PackageType.Height)) continue;

					if (CanRotate(s, package, item, maxX, maxY, maxZ, item.GetLength(s), item.GetWidth(s))) {
						package.RotateItem(item, Direction.Length, Direction.Width, Direction.Height, itemsAbove, s);
						s.Update(false);
						return true;
					}

					if (item.GetAvailablePositioning(s) == PositioningType.Any && CanRotate(s, package, item, maxX, maxY, maxZ, item.GetWidth(s), item.GetLength(s))) {
						package.RotateItem(item, Direction.Width, Direction.Length, Direction.Height, itemsAbove, s);
						s.Update(false);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Scans the possibly sparse Assignments list and keeps the non-null items flagged with
		/// PositioningError, then shuffles them.
		/// </summary>
		private List<IAssignableElement> GetInvalidPositioningItems(Package p) {
			var list = new List<IAssignableElement>();
			for (int nrAssignments = 0, index = 0; index < p.Assignments.Count && nrAssignments < p.NrAssignments; index++) {
				var ai = p.Assignments[index];
				if (ai != null) {
					if (ai.PositioningError) {
						list.Add(ai);
					}
				}
			}

			mRandom.RandomShuffle(list);
			return list;
		}

		/// <summary>
		/// Treats (length, width) as the new footprint at the same origin, and returns true at once
		/// when neither side grows. A side that grows must still reach the far edge of the stack
		/// above. For example, X=10 with new length 30 and maxX=45 fails, because 40 &lt; 45.
		/// </summary>
		private bool CanRotate(Solution s, Package p, IAssignableElement ae, int maxX, int maxY, int maxZ, int length, int width) {
			bool lengthChange = false, widthChange = false;
			if (ae.GetLength(s) < length) {
				if (length + ae.Location.X < maxX)
					return false;
				lengthChange = true;
			}
			if (ae.GetWidth(s) < width) {
				if (width + ae.Location.Y < maxY)
					return false;
				widthChange = true;
			}
			if (!lengthChange && !widthChange)
				return true;

			FreeSpaceLayer freeSpaces = null;
			// Searches FreeSpaces for the layer at the item's Z. Meeting a lower layer first means
			// there is none, and the rotation is refused.
			for (int i = 0; i < p.FreeSpaces.Count; i++) {
				var sl = p.FreeSpaces[i];
				if (sl.Z == ae.Location.Z) {
					freeSpaces = sl;
					break;
				}
				if (sl.Z < ae.Location.Z)
					return false;
			}

			// Only the added strip is tested, starting at the item's old far edge, and it is
			// passed a height of 0.
			if (lengthChange && !freeSpaces.CanInsertItem(length - ae.GetLength(s), width, 0, new Location(ae.Location.X + ae.GetLength(s), ae.Location.Y, ae.Location.Z)))
				return false;
			if (widthChange && !freeSpaces.CanInsertItem(length, width - ae.GetWidth(s), 0, new Location(ae.Location.X, ae.Location.Y + ae.GetWidth(s), ae.Location.Z)))
				return false;

			return true;
		}

		public List<IAssignableElement> GetItemsAbove(Solution s, Package p, IAssignableElement item, out bool overhangs, out int maxX, out int maxY, out int maxZ) {
			maxZ = item.Location.Z;
			maxX = item.Location.X;
			maxY = item.Location.Y;

			var result = new List<IAssignableElement>();
			overhangs = false;

			int effZ = item.Location.Z + item.GetHeight(s);
			// When the item's top equals the Z of the first free-space layer, nothing is
			// collected.
			if (effZ == p.FreeSpaces[0].Z)
				return result;

			var aList = p.GetVerticalSortedAssignmentsFromTo(effZ, int.MaxValue, false);
			for (int i = 0; i < aList.Count; i++) {
				var b = aList[i];
				var bearing = b.GetBearingSurface(s, item);
				// An item with no contact on the base item may still rest on items already
				// collected, so its bearing on them is summed until it covers its full ground
				// area.
				if (bearing == 0) {
					for (int j = 0; j < result.Count; j++) {
						bearing += b.GetBearingSurface(s, result[j]);
						if (bearing == b.GetGroundArea(s)) {
							break;
						}
					}
				}
				if (bearing <= 0)
					continue;

				result.Add(b);
				int maxNewX = b.Location.X + b.GetLength(s);
				if (maxX < maxNewX)
					maxX = maxNewX;
				int maxNewY = b.Location.Y + b.GetWidth(s);
				if (maxY < maxNewY)
					maxY = maxNewY;
				int maxNewZ = b.Location.Z + b.GetHeight(s);
				if (maxZ < maxNewZ)
					maxZ = maxNewZ;
				// Partial support marks an overhang. For example, a ground area of 100 with only
				// 60 supported sets overhangs.
				if (bearing != b.GetGroundArea(s))
					overhangs = true;
			}
			return result;
		}
	}
}
