/*
 * Package box that can be outermost or nested inside another package. The outermost package sets
 * the scale (its longest side) and is centred on the origin. Inner packages take scale, centre and
 * position from the outermost one and remap axes through their own Positioning. Contained items
 * and inner packages are held in Items.
 */
using Synoro.Products.PackagingManager.PackageVisualization.Data;
using Synoro.Products.PackagingManager.PackageVisualization.UI;
using HelixToolkit.Wpf;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System;

namespace Synoro.Products.PackagingManager.PackageVisualization.Data
{
    public class Package: IPackableItem
    {
        public List<IPackableItem> Items { get; set; } = new List<IPackableItem>();

        public string PackageTypeId { get; set; }
        public int Index { get; set; }
        public string EnclosingPackageId { get; set; }
        public int CostsPerUnit { get; set; }
        public int PackageWeight { get; set; }
        public int MaxWeight { get; set; }
        public long Voidage { get; set; }
        public int IdleCapacity { get; set; }

        private double mMaxPackageLength = 0d;
        /// <summary>
        /// Cached after the first non-zero result. An inner package recurses to its Package, so
        /// every box under one outer package shares that package's longest side; 600, 400, 300
        /// gives 600.
        /// </summary>
        public double MaxPackageLength
        {
            get
            {
                if (mMaxPackageLength == 0)
                {
                    if (this.IsInnerPackage)
                    {
                        this.mMaxPackageLength = this.Package.MaxPackageLength;

                    }
                    else
                    {
                        this.mMaxPackageLength = Math.Max(Math.Max(this.Length, this.Width), this.Height);
                    }
                }
                return mMaxPackageLength;
            }
        }

        /// <summary>
        /// Walks up to the outermost package and returns its Center.
        /// </summary>
        public Point3D PackageCenter
        {
            get
            {
                if (this.IsInnerPackage)
                {
                    return Package.PackageCenter;
                }
                return Center;
            }
        }

        public string PackingDirection { get; set; }
        /// <summary>
        /// Formatted once and cached. Costs, sizes, weights, voidage and idle capacity are divided
        /// by 100.
        /// </summary>
        public string Info
        {
            get
            {
                if (string.IsNullOrEmpty(mInfo))
                {
                    mInfo =
                        String.Format(
"{0}, Costs: {1} \nPackage type: {12}{10} \nPackage class: {11} \nLength: {2}, Width: {3}, Height: {4} \nWeight: {5}, Max weight: {6} \nVoidage: {7} \nIdle capacity: {8}\nPacking direction: {9}",
    ID, CostsPerUnit / 100.0, this.Length / 100.0, this.Width / 100.0, this.Height / 100.0, this.Weight / 100.0, this.MaxWeight / 100.0, this.Voidage / 100.0,
        this.IdleCapacity / 100.0, PackingDirection, String.IsNullOrWhiteSpace(Description) ? "" : ", " + Description, RequiredPacking, PackageTypeId);
                }
                return mInfo;
            }
        }
        public int NrOrders { get; set; }
        public bool IsInnerPackage { get; set; }

        protected override double GetWireFrameThickness()
        { return 4; }
        protected override Color GetWireFrameColor(bool isInvalid) { return Colors.Black; }
        /// <summary>
        /// For an inner package the axis is remapped through this package's Positioning, and
        /// GetDirectionForItem first asks the enclosing package. Remaps therefore compose up the
        /// chain, while an outer package returns the axis unchanged.
        /// </summary>
        public Direction GetDirection(Direction dir)
        {
            if (IsInnerPackage)
            {
                return GetDirectionForItem(dir);
            }
             return dir;
        }
        public Point3D GetOuterPosition()
        {
            if (this.IsInnerPackage)
            {
                return Package.GetOuterPosition();
            }
            return GetPackagePosition();
        }
        /// <summary>
        /// True only for an inner package whose Positioning swaps exactly two axes: (X,Z,Y),
        /// (Z,Y,X) or (Y,X,Z). The identity, the two cyclic orders (Y,Z,X) and (Z,X,Y), and outer
        /// packages give false.
        /// </summary>
        public bool ReflectAssignments()
        {
            if (this.IsInnerPackage)
            {
                if (Positioning[0] == Direction.X)
                {

                    return Positioning[1] == Direction.Z;
                }
                if (Positioning[1] == Direction.Y)
                {

                    return Positioning[0] == Direction.Z;
                }
                if (Positioning[2] == Direction.Z)
                {

                    return Positioning[0] == Direction.Y;
                }
            }
            return false;
        }
        /// <summary>
        /// Negated, scaled centre. Length 600, Height 300, Width 400 with factor 600 gives (-0.5,
        /// -0.25, -0.333). diff is 0 and changes nothing.
        /// </summary>
        private Point3D GetPackagePosition()
        {
            double factor = MaxPackageLength;
            int diff = 0;
            return new Point3D
            {
                X = -Center.X / factor - diff,
                Y = -Center.Y / factor - diff,
                Z = -Center.Z / factor - diff
            };
        }
        protected override Point3D GetRelativePosition()
        {
            if (IsInnerPackage)
            {
                return GetRelativePositionForItem();

            }
            return GetPackagePosition();
        }
        /// <summary>
        /// An outer package is enlarged by 0.001 * Length / factor on each side. With Length equal
        /// to the factor, diff is 0.001 and the width becomes 1.002.
        /// </summary>
        protected override Size3D GetDimensions()
        {
            if (IsInnerPackage)
            {
                return base.GetDimensionsForItem();
            }
            double factor = MaxPackageLength;
            double diff = 0.001 * Length / factor;
            double w = Length / factor + 2 * diff;
            double l = Width / factor + 2 * diff;
            double h = Height / factor + 2 * diff;
            return new Size3D(w, h, l);
        }
    }
}
