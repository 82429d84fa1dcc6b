/*
 * Turns a packing optimizer output into view-side ResultData: overall costs, the orders, and an
 * entry for every output package holding its placed items and inner packages at absolute 3D
 * positions. Convert walks the output packages and hands each assignment to SetAssignment.
 * SetAssignment builds the placed element, maps its model location onto view axes and recurses
 * into inner packages, so their contents are offset by the inner package's position. The static
 * unique-item map is replaced at the start of every Convert and filled by SetAssignment, so two
 * conversions running at once would share it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

using Synoro.Products.PackagingManager.PackageVisualization.UI;

namespace Synoro.Products.PackagingManager.PackageVisualization.Data
{
	public class DataConverter
    {
        /// <summary>
        /// Maps each distinct assigned item element to a running number, using the dictionary's key
        /// equality; Convert replaces it before any SetAssignment call, which reads and grows it.
        /// </summary>
        private static Dictionary<IAssignableElement, int> mUniqueItems = null;

		public static ResultData Convert(Model.Output.Output output, string hullName)
        {
            // Recreated on every call so unique item numbers restart at 0 for each conversion.
            mUniqueItems = new Dictionary<IAssignableElement, int>();

            ResultData converted = new ResultData();
            // Hull is set on the ResultData type itself, not on the converted instance, so it
            // holds the name from the latest call.
            ResultData.Hull = hullName;

            // OutputValues is read by position: 0 packaging, 1 handling, 2 voidage, 3 idle
            // capacity, 4 overall costs; fewer than five entries throws.
            converted.OverallPackagingCosts = output.OutputValues[0];
            converted.OverallHandlingCosts = output.OutputValues[1];
            converted.OverallVoidageCosts = output.OutputValues[2];
            converted.OverallIdleCapacityCosts = output.OutputValues[3];
            converted.OverallCosts = output.OutputValues[4];

            converted.MinRelativeBearingSurface = output.Input.Configuration.MinRelativeBearingSurface;

            // SetAssignment indexes converted.Orders by position with order indices taken from the
            // output, so this list must keep the input order.
            foreach (Model.Input.Order order in output.Input.Orders)
            {
                converted.Orders.Add(new Order { ID = order.ID, Index = order.Index, DischargePriority = order.DischargePriority, MultiOrderPackagingAllowed = order.MultiOrderPackagingAllowed });
            }

            var counter = 0;
            var fillRates = 0.0;
            foreach (OutputPackage p in output.Packages)
            {
                // Inner packages also get an entry here, besides appearing in their parent's
                // Items. Index is the position in this list; EnclosingPackageId is empty when
                // EnclosingPackageIndex is -1 and otherwise the ID of the output package at that
                // position.
                Package package = new Package
                {
                    ID = p.ID,
                    EnclosingPackageId = p.EnclosingPackageIndex == -1 ? "" : output.Packages[p.EnclosingPackageIndex].ID,
                    PackageTypeId = p.PackageType.ID,
                    RequiredPacking = p.PackageType.PackageClass.Name,
                    Index = counter++,
                    CostsPerUnit = p.PackageType.CostsPerUnit,
                    HandlingCosts = p.HandlingCosts,
                    Length = p.PackageType.Length,
                    Width = p.PackageType.Width,
                    Height = p.PackageType.Height,
                    Weight = p.Weight,
                    PackageWeight = p.PackageType.Weight,
                    MaxWeight = p.PackageType.MaxWeight,
                    Description = p.PackageType.Description,
                    Voidage = p.Voidage,
                    IdleCapacity = p.IdleCapacity,
                    NrOrders = p.Orders.Count()
            };

                // Fill rate is the filled share of the volume: a 10x10x10 package with voidage 250
                // adds (1000 - 250) / 1000 = 0.75.
                var packageVolume = package.Length * package.Height * package.Width;
                fillRates += (packageVolume - package.Voidage) / packageVolume;

                // A packing direction other than these three leaves PackingDirection unset.
                switch (p.PackageType.PackingDirection)
                {
                    case Model.Input.Direction.Length:
                        package.PackingDirection = "Length";
                        break;
                    case Model.Input.Direction.Width:
                        package.PackingDirection = "Width";
                        break;
                    case Model.Input.Direction.Height:
                        package.PackingDirection = "Height";
                        break;
                }

                // Visible assignments are added first, then invisible ones, each with any nested
                // contents recursed into.
                foreach (IAssignableElement ae in p.Assignments)
                {
                    SetAssignment(output, converted, package, ae);
                }
                foreach (IAssignableElement ae in p.InvisibleAssignments)
                {
                    SetAssignment(output, converted, package, ae);
                }

                converted.Packages.Add(package);
            }

            // Averages the per-package fill rates, giving 0 when there are no packages instead of
            // dividing by zero.
            converted.AvgFillRate = output.Packages.Count > 0 ? fillRates / output.Packages.Count : 0.0;

            return converted;
        }

        /// <summary>
        /// Builds one placed element, an input item or an inner package, adds it to package.Items
        /// and, for an inner package, recurses with its position as the new parent. parentPosition
        /// defaults to the origin for top-level contents.
        /// </summary>
        private static void SetAssignment(Model.Output.Output output, ResultData data, Package package, IAssignableElement ae, Point3D parentPosition = new Point3D())
        {
            IPackableItem item = null;

            // newItemIndex is the position in output.Packages of the package whose Index matches
            // this element, -1 with newItem null when none matches; only the package branch uses
            // them.
            var newItemIndex = output.Packages.FindIndex(x => x.Index == ae.GetIndex());
            var newItem = newItemIndex == -1 ? null : output.Packages.First(x => x.Index == ae.GetIndex());

            Model.Input.Direction[] positioning = ae.GetPositioning();

            if (ae.IsItem())
            {
                Model.Input.Item itemData = output.Input.Items[((AssignedItem)ae).ItemIndex];

                int smallestIndex;
                // A new element gets the next free number (the current count), a repeat reuses its
                // stored one: elements A, B, A get 0, 1, 0.
                if (!mUniqueItems.Keys.Contains(ae))
                {
                    smallestIndex = mUniqueItems.Count;
                    mUniqueItems[ae] = smallestIndex;
                }
                else
                {
                    smallestIndex = mUniqueItems[ae];
                }

                item = new Item
                {
                    ItemId = itemData.ID,
                    ItemIndex = itemData.Index,
                    UniqueItemIndex = smallestIndex,
                    OuterDimensions = new Size3D(itemData.Length, itemData.Width, itemData.Height),
                    Order = data.Orders[((AssignedItem)ae).Order],
                };

                SetAssignedItemProperties(item, itemData, positioning);
            }
            else
            {
                // Size, weight, costs and areas come from the assignment; ID and outer dimensions
                // from the matched output package. Its order is that package's first order, or
                // null when it has none.
                OutputAssignedPackage op = (OutputAssignedPackage)ae;
                item = new Package
                {
                    ItemId = newItem.ID,
                    ItemIndex = newItemIndex,
                    OuterDimensions = new Size3D(newItem.PackageType.Length, newItem.PackageType.Width, newItem.PackageType.Height),
                    IsInnerPackage = true,
                    Order = newItem.Orders.Count() > 0 ? data.Orders[newItem.Orders.First().Index] : null,
                    HandlingCosts = op.HandlingCosts,
                    Length = op.Length,
                    Width = op.Width,
                    Height = op.Height,
                    GroundArea = op.GroundArea,
                    LongsideArea = op.LongsideArea,
                    BroadsideArea = op.BroadsideArea,
                    Weight = op.Weight
                };

                SetAssignedPackageProperties(item, newItem.PackageType, parentPosition);
            }

            // Entries 1 and 2 are swapped while mapping: {Length, Width, Height} becomes {X, Y,
            // Z}, and {Width, Length, Height} becomes {Z, Y, X}.
            item.Positioning = new[] {
                GetUIDirection(positioning[0]),
                GetUIDirection(positioning[2]),
                GetUIDirection(positioning[1])
            };

            item.Package = package;

            item.Invisible = ae.Invisible;

            var xPosition = 0.0;

            // Reflected packages mirror the X offset: with a package side of 100, an item side of
            // 20 and a location of 10, the item starts at 100 - 20 - 10 = 70. The item's side is
            // read after Positioning and Package are set above.
            if (package.ReflectAssignments())
            {
                xPosition = package.GetBlockSide(UI.Direction.X) - item.GetBlockSide(UI.Direction.X) - GetPosition(ae.Location, package.GetDirection(UI.Direction.X));
            }
            else
            {
                xPosition = GetPosition(ae.Location, package.GetDirection(UI.Direction.X));
            }

            var xDir = package.GetDirection(UI.Direction.X);

            // Each view axis takes the location component that the package's mapping of that axis
            // selects through GetPosition, plus the parent's position.
            item.Position = new Point3D(
                    parentPosition.X + xPosition,
                    parentPosition.Y + GetPosition(ae.Location, package.GetDirection(UI.Direction.Y)),
                    parentPosition.Z + GetPosition(ae.Location, package.GetDirection(UI.Direction.Z)));

            package.Items.Add(item);

            // Contents of an inner package go into that package's own Items, placed relative to
            // its absolute position, so each nesting level adds its offset.
            if (item is Package)
            {
                foreach (IAssignableElement ae2 in newItem.Assignments)
                {
                    SetAssignment(output, data, item as Package, ae2, item.Position);
                }
                foreach (IAssignableElement ae2 in newItem.InvisibleAssignments)
                {
                    SetAssignment(output, data, item as Package, ae2, item.Position);
                }
            }
        }

        /// <summary>
        /// Side lengths and face areas follow the positioning order: Length is the side along
        /// positioning[0], Width along [1], Height along [2], and the areas are taken for the same
        /// three directions.
        /// </summary>
        private static void SetAssignedItemProperties(IPackableItem item, Model.Input.Item data, Model.Input.Direction[] positioning)
        {
            item.HandlingCosts = data.HandlingCosts;
            item.Length = data.GetSide(positioning[0], false);
            item.Width = data.GetSide(positioning[1], false);
            item.Height = data.GetSide(positioning[2], false);
            item.BroadsideArea = data.GetArea(positioning[0]);
            item.LongsideArea = data.GetArea(positioning[1]);
            item.GroundArea = data.GetArea(positioning[2]);
            item.Weight = data.Weight;
            item.AllowsStackingAbove = data.AllowsStackingAbove;
            item.Description = data.Description;
            // An item without a required packing class gets a fixed text instead of a class name.
            item.RequiredPacking = data.RequiredPacking == null ? "NO PACKING REQUIRED!" : data.RequiredPacking.Name;
            // A positioning type other than these four leaves AvailablePositioning unchanged.
            switch (data.AvailablePositioning)
            {
                case PositioningType.Fix:
                    item.AvailablePositioning = "Fix";
                    break;
                case PositioningType.Rotatable:
                    item.AvailablePositioning = "Rotatable";
                    break;
                case PositioningType.Any:
                    item.AvailablePositioning = "Any";
                    break;
                case PositioningType.TiltableLight:
                    item.AvailablePositioning = "Tiltable Light";
                    break;
            }
        }

        /// <summary>
        /// Copies only package-type attributes; dimensions, weight, costs and areas were already
        /// set from the assignment in SetAssignment.
        /// </summary>
        private static void SetAssignedPackageProperties(IPackableItem item, PackageType data, Point3D parentPosition)
        {
            item.AllowsStackingAbove = data.AllowsStackingAbove;
            item.Description = data.Description;
            item.RequiredPacking = data.RequiredPacking == null ? "NO PACKING REQUIRED!" : data.RequiredPacking.Name;
            switch (data.AvailablePositioning)
            {
                case PositioningType.Fix:
                    item.AvailablePositioning = "Fix";
                    break;
                case PositioningType.Rotatable:
                    item.AvailablePositioning = "Rotatable";
                    break;
                case PositioningType.Any:
                    item.AvailablePositioning = "Any";
                    break;
                case PositioningType.TiltableLight:
                    item.AvailablePositioning = "Tiltable Light";
                    break;
            }
        }

        /// <summary>
        /// Model Length is view X and model Width is view Z. Model Height and any other value map to
        /// view Y.
        /// </summary>
        private static UI.Direction GetUIDirection(Model.Input.Direction dir)
        {
            switch (dir)
            {
                case Model.Input.Direction.Length:
                    return UI.Direction.X;
                case Model.Input.Direction.Width:
                    return UI.Direction.Z;
            }
            return UI.Direction.Y;
        }

        /// <summary>
        /// Picks the Location component lying along a view axis: X reads loc.X, Z reads loc.Y and
        /// anything else loc.Z, matching GetUIDirection where model Width becomes view Z.
        /// </summary>
        private static double GetPosition(Location loc, UI.Direction dir)
        {
            switch(dir)
            {
                case UI.Direction.X:
                    return loc.X;
                case UI.Direction.Z:
                    return loc.Y;
                default:
                    return loc.Z;
            }
        }
    }
}
