/*
 * Packable leaf box that supplies the item-specific wireframe style and delegates position and
 * size to the shared scaling in IPackableItem. It also builds a multi-line description text for
 * display.
 */
using Synoro.Products.PackagingManager.PackageVisualization.Data;
using Synoro.Products.PackagingManager.PackageVisualization.UI;
using HelixToolkit.Wpf;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System;

namespace Synoro.Products.PackagingManager.PackageVisualization.Data
{
    public class Item : IPackableItem
    {
        public int UniqueItemIndex { get; set; }
        /// <summary>
        /// Formatted once and cached in mInfo. Money, sizes, weight and position are divided by
        /// 100. The rotated flag compares OuterDimensions X, Y, Z with Length, Width, Height. A
        /// null AllowsStackingAbove makes Value throw.
        /// </summary>
        public string Info
        {
            get
            {
                if (string.IsNullOrEmpty(mInfo))
                {
                    mInfo = String.Format(
    "{0}, Costs: {1} \nItem: {14}{12} \nPackage class: {13} \nLength: {2}, Width: {3}, Height: {4} \nWeight: {5} \nis {6}stackable \nPositioning: {7} \nis {11}rotated \nPosition: {8}/{9}/{10}",
    ID, HandlingCosts / 100.0, OuterDimensions.X / 100.0, OuterDimensions.Y / 100.0, OuterDimensions.Z / 100.0, Weight / 100.0,
            AllowsStackingAbove.Value ? "" : "not ", AvailablePositioning, Position.X / 100.0, Position.Y / 100.0, Position.Z / 100.0,
            (OuterDimensions.X == Length && OuterDimensions.Y == Width && OuterDimensions.Z == Height) ? "not " : "",
            String.IsNullOrWhiteSpace(Description) ? "" : ", " + Description,
            RequiredPacking, ItemId);
                }
                return mInfo;
            }
        }
        /// <summary>
        /// Thinner than the 4 used by packages.
        /// </summary>
        protected override double GetWireFrameThickness() { return 2; }
        /// <summary>
        /// Red marks an item built with invalid set; the colour is fixed when the block is first
        /// built.
        /// </summary>
        protected override Color GetWireFrameColor(bool isInvalid) { return (isInvalid ? Colors.Red : Colors.Black); }
        protected override Point3D GetRelativePosition() {
            return base.GetRelativePositionForItem();
        }
        protected override Size3D GetDimensions()
        {
            return base.GetDimensionsForItem();
        }
    }
}
