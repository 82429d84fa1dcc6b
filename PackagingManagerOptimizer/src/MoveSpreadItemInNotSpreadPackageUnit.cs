/*
 * Moves an uncovered item to a new spot inside its own package, for packages not packed spread.
 * GetItem shuffles the packages and picks a random uncovered item from the first eligible one.
 * GetNewLocationItem tries the orientations from GetDirectionCombinations through
 * GetInsertLocation, passing the item's own footprint as an extra obstacle. In mode 0 it uses the
 * point found directly. Otherwise it gathers candidate rectangles with GetInsertArea and lets the
 * base class choose the rectangle and the point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Synoro.Core;
using Synoro.Products.PackagingManager.Model;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;
using Location = Synoro.Products.PackagingManager.Model.Output.Location;

namespace Synoro.Products.PackagingManager.Optimizer.SolvingUnits
{
	public class MoveSpreadItemInNotSpreadPackageUnit : MoveItemUnit
	{
		public MoveSpreadItemInNotSpreadPackageUnit(int loc, int area)
			: base(loc, area, true)
		{
		}

		public override SolvingUnit<Solution, InputData> Copy()
		{
			// The copy keeps both modes; visibility is true and stacking false, as this class's
			// constructor always sets them.
			return new MoveSpreadItemInNotSpreadPackageUnit(mLocationing, mChooseArea);
		}


		public static bool IsRelevant(InputData input)
		{
			// The unit is only useful when the input has packages that are not packed spread.
			return input.ExistNotSpreadPackages;
		}



		protected override IAssignableElement GetItem(Solution s, Package[] packages, out List<IAssignableElement> itemsAbove, out Package package)
		{
			itemsAbove = null;
			package = null;

			// Shuffles in place, so the first eligible package searched varies from call to call.
			mRandom.RandomShuffle(packages);

			var spreadItems = new List<IAssignableElement>();
			foreach (Package p in packages)
			{
				if(p.PackageType.PackSpreaded.Value)
					continue;

				int minZ = int.MaxValue;
				List<IAssignableElement> itemList = p.GetVerticalSortedAssignmentsFromTo(0, int.MaxValue, false);
				// Walks the list from its end, collecting items with nothing on top and stopping
				// once an item's Z exceeds that of the last one collected.
				for (int i = itemList.Count - 1; i >= 0; i--)
				{
					IAssignableElement ae = itemList[i];

					int z = ae.Location.Z;
					if (z > minZ) break;

					if (ae.NrItemsAbove == 0)
					{
						minZ = z;
						spreadItems.Add(ae);
					}
				}

				// The first package with any candidate ends the search; itemsAbove stays null, so
				// Work never takes its stack path for this unit.
				if (spreadItems.Count > 0)
				{
					package = p;
					return spreadItems[mRandom.Next(0, spreadItems.Count)];
				}
			}
			return null;
		}

		protected override IAssignableElement GetNewLocationItem(Solution s, Package[] packages, IAssignableElement ae, Package removePackage, out Package insertPackage)
		{
			insertPackage = removePackage;
			IAssignableElement newItem = null;


			List<Rectangle> addObstacle = new List<Rectangle>();
			addObstacle.Add(new Rectangle(ae.Location.X, ae.Location.Y, ae.Location.X + ae.GetLength(s), ae.Location.Y + ae.GetWidth(s)));


			List<Direction[]> directions = GetDirectionCombinations(s, ae);

			Location[] insertLocations = new Location[directions.Count];
			int minZ = -1;
			int indexMinZ = -1;
			for (int i = 0; i < directions.Count; i++)
			{
				Location insertLocation = GetInsertLocation(s, ae.GetOriginalSide(s, directions[i][0]), ae.GetOriginalSide(s, directions[i][1]), ae.GetOriginalSide(s, directions[i][2]), insertPackage, ae, addObstacle);
				insertLocations[i] = insertLocation;


				if (insertLocation != null)
				{
					// The first hit is always kept and a hit above the floor replaces one at Z 0;
					// otherwise a coin flip decides, but a floor hit never replaces one already
					// held above the floor.
					if (minZ == -1 || 
						(minZ == 0 && insertLocation.Z > 0) || 
						((minZ <= 0 || insertLocation.Z != 0) && 
						mRandom.Next(0, 2) == 0))
					{
						minZ = insertLocation.Z;
						indexMinZ = i;
					}

	
					long originalArea = ae.GetOriginalArea(s, directions[i][2]);
					// The search goes on only while the next orientation's area is not larger;
					// e.g. areas 600, 600, 400 are all tried, but 400 followed by 600 stops after
					// 400.
					if (i + 1 == directions.Count || ae.GetOriginalArea(s, directions[i + 1][2]) > originalArea)
						break;
				}
			}

			if (indexMinZ == -1)
				return null;

			// Mode 0 takes the searched point as is, since GetLocation has no case for it.
			if (mLocationing == 0)
			{
				newItem = ae.Copy();
				newItem.Location = insertLocations[indexMinZ];
				newItem.SetPositioning(directions[indexMinZ]);
				return newItem;
			}


			List<int> z_list = new List<int>();
			// area and z_list are parallel, so the index GetArea picks also selects the layer Z.
			List<Rectangle> area = GetInsertArea(s, ae.GetOriginalSide(s, directions[indexMinZ][0]), ae.GetOriginalSide(s, directions[indexMinZ][1]), ae.GetOriginalSide(s, directions[indexMinZ][2]),
				insertPackage, out z_list, ae, addObstacle);
			if (area.Count > 0)
			{
				int i = GetArea(area);
				newItem = ae.Copy();
				GetLocation(s, area[i], z_list[i], newItem, insertPackage);
				newItem.SetPositioning(directions[indexMinZ]);
				return newItem;
			}

			return null;
		}

		public Location GetInsertLocation(Solution s, int length, int width, int height, Package p, IAssignableElement removeItem, List<Rectangle> addObstacle)
		{
			int maxLayerIndex;
			// A part no taller than the removed item skips the last free-space layer.
			if (height <= removeItem.GetHeight(s))
				maxLayerIndex = p.FreeSpaces.Count - 1;
			else
				maxLayerIndex = p.FreeSpaces.Count;

			for (int layerIndex = 0; layerIndex < maxLayerIndex; layerIndex++)
			{
				FreeSpaceLayer fsLayer = p.FreeSpaces[layerIndex];

				List<Rectangle> obstacle = fsLayer.OccupiedOrEmpty;
				// Layers at the item's base and at its top receive its footprint, in GetObstacles'
				// third and second argument respectively.
				if (fsLayer.Z == removeItem.Location.Z)
					fsLayer.GetObstacles(ref obstacle, null, addObstacle);
				else if (fsLayer.Z == removeItem.Location.Z + removeItem.GetHeight(s))
					fsLayer.GetObstacles(ref obstacle, addObstacle, null);

				Location newLocationItem;
				// The first layer in list order that fits wins.
				if (fsLayer.CanInsertItem(length, width, height, removeItem.AllowsStacking(s).Value, out newLocationItem, obstacle))
				{
					return newLocationItem;
				}
			}

			return null;
		}


		private List<Rectangle> GetInsertArea(Solution s, int length, int width, int height, Package p, out List<int> zList, IAssignableElement removeItem, List<Rectangle> addObstacle)
		{
			List<Rectangle> retArea = new List<Rectangle>();
			zList = new List<int>();

			for (int layerIndex = 0; layerIndex < p.FreeSpaces.Count; layerIndex++)
			{
				// The last layer is examined only when no earlier layer gave an area.
				if (layerIndex == p.FreeSpaces.Count - 1 && retArea.Count > 0)
					break;

				FreeSpaceLayer fsLayer = p.FreeSpaces[layerIndex];
				// Layers above the floor are skipped for items that do not allow stacking.
				if (fsLayer.Z > 0 && !removeItem.AllowsStacking(s).Value)
					continue;

				List<Rectangle> obstacle = fsLayer.OccupiedOrEmpty;
				if (fsLayer.Z == removeItem.Location.Z)
					fsLayer.GetObstacles(ref obstacle, null, addObstacle);
				else if (fsLayer.Z == removeItem.Location.Z + removeItem.GetHeight(s))
					fsLayer.GetObstacles(ref obstacle, addObstacle, null);


				List<Rectangle> newArea = fsLayer.GetInsertArea(length, width, height, obstacle);
				retArea.AddRange(newArea);
				// Pads zList with this layer's Z, e.g. two rectangles at Z 0 then one at Z 50 give
				// [0, 0, 50].
				while (zList.Count < retArea.Count)
					zList.Add(fsLayer.Z);
			}

			return retArea;
		}

		private List<Direction[]> GetDirectionCombinations(Solution s, IAssignableElement ae)
		{
			List<Direction[]> list = new List<Direction[]>();

			// Each triple is read in GetNewLocationItem as the sides used for length, width and
			// height, in that order.
			Direction[] originalDirection = { Direction.Height, Direction.Width, Direction.Length };
			list.Add(originalDirection);


			// Fix and cubes get only the current orientation, and Rotatable stops
			// after the turn that swaps length and width.
			if (ae.GetAvailablePositioning(s, null) == PositioningType.Fix ||
			    (ae.GetLength(s) == ae.GetWidth(s) && ae.GetLength(s) == ae.GetHeight(s)))
				return list;

			if (ae.GetLength(s) != ae.GetWidth(s))
			{
				Direction[] d1 = { Direction.Width, Direction.Height, Direction.Length };
				list.Add(d1);
			}

			if (ae.GetAvailablePositioning(s, null) == PositioningType.Rotatable)
				return list;

			// Under TiltableLight the length-to-height turns are left out when length exceeds
			// width, and the height-to-width turns when width exceeds length.
			bool noLengthhWidth = ae.GetAvailablePositioning(s, null) != PositioningType.TiltableLight || !(ae.GetLength(s) > ae.GetWidth(s));
			bool noHeightWidth = ae.GetAvailablePositioning(s, null) != PositioningType.TiltableLight || !(ae.GetWidth(s) > ae.GetLength(s));

			if (noLengthhWidth && ae.GetLength(s) != ae.GetHeight(s))
			{
				Direction[] d1 = { Direction.Length, Direction.Width, Direction.Height };
				int index = 0;
				// The length-height turn goes to the front unless the long side's area exceeds the
				// ground area; then it and its companion go to the end.
				if (ae.GetLongsideArea(s) > ae.GetGroundArea(s))
					index = list.Count;
				list.Insert(index, d1);

				if (ae.GetHeight(s) != ae.GetWidth(s))
				{
					Direction[] d2 = { Direction.Width, Direction.Length, Direction.Height };
					list.Insert(index + 1, d2);
				}
			}

			if (noHeightWidth && ae.GetLength(s) != ae.GetWidth(s) && ae.GetHeight(s) != ae.GetWidth(s))
			{
				Direction[] d2 = { Direction.Height, Direction.Length, Direction.Width };
				int index = 0;
				// The height-width turn is placed after every entry whose third-direction area is
				// smaller than the broadside area.
				while (index < list.Count && ae.GetBroadsideArea(s) > ae.GetArea(s, list[index][2]))
					++index;
				list.Insert(index, d2);

				if (ae.GetLength(s) != ae.GetHeight(s))
				{
					Direction[] d3 = { Direction.Length, Direction.Height, Direction.Width };
					list.Insert(index+1, d3);
				}
			}

			return list;
		}

		public static List<SolvingUnit<Solution, InputData>> CreateParameterized(InputData input)
		{
			// Mode 0 ignores the area rule, so it appears once; modes 1 to 5 each pair with all
			// three area rules, 16 units in total.
			return new List<SolvingUnit<Solution, InputData>>
			{
				new MoveSpreadItemInNotSpreadPackageUnit(0, 0),
				new MoveSpreadItemInNotSpreadPackageUnit(1, 0),
				new MoveSpreadItemInNotSpreadPackageUnit(1, 1),
				new MoveSpreadItemInNotSpreadPackageUnit(1, 2),
				new MoveSpreadItemInNotSpreadPackageUnit(2, 0),
				new MoveSpreadItemInNotSpreadPackageUnit(2, 1),
				new MoveSpreadItemInNotSpreadPackageUnit(2, 2),
				new MoveSpreadItemInNotSpreadPackageUnit(3, 0),
				new MoveSpreadItemInNotSpreadPackageUnit(3, 1),
				new MoveSpreadItemInNotSpreadPackageUnit(3, 2),
				new MoveSpreadItemInNotSpreadPackageUnit(4, 0),
				new MoveSpreadItemInNotSpreadPackageUnit(4, 1),
				new MoveSpreadItemInNotSpreadPackageUnit(4, 2),
				new MoveSpreadItemInNotSpreadPackageUnit(5, 0),
				new MoveSpreadItemInNotSpreadPackageUnit(5, 1),
				new MoveSpreadItemInNotSpreadPackageUnit(5, 2),
			};
		}
	}
}
