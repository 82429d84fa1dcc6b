/*
 * Abstract base for anything drawn as a box inside a package: items and nested packages. It builds
 * one 3D Block lazily from abstract hooks for size, position and wireframe style, and keeps its
 * material in step with the Color brush. Positions and sizes are divided by the enclosing
 * package's MaxPackageLength and offset by the outermost package's position, so every box under
 * one outer package shares a single scale. Axis lookups go through Package.GetDirection, which
 * remaps axes for rotated inner packages.
 */
using Synoro.Products.PackagingManager.PackageVisualization.Data;
using Synoro.Products.PackagingManager.PackageVisualization.UI;
using HelixToolkit.Wpf;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using Package = Synoro.Products.PackagingManager.PackageVisualization.Data.Package;

namespace Synoro.Products.PackagingManager.PackageVisualization.Data
{
    public abstract class IPackableItem : IFilterItem
    {
        protected Block mBlock;
        protected string mInfo;
        public string ID { get; set; }
        public string ItemId { get; set; }
        public int ItemIndex { get; set; }
        public bool Invisible { get; set; }
        public int HandlingCosts { get; set; }
        public long GroundArea { get; set; }
        public long BroadsideArea { get; set; }
        public long LongsideArea { get; set; }
        public double Length { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public Direction[] Positioning { get; set; }
        public Point3D Position { get; set; }
        public Size3D OuterDimensions { get; set; }
        public int Weight { get; set; }
        public bool? AllowsStackingAbove { get; set; }
        public string AvailablePositioning { get; set; }
        public System.Windows.Media.SolidColorBrush Color { get; set; }
        public string Description { get; set; }
        private Point3D mCenter;
        /// <summary>
        /// Cached on first read with Length on X, Height on Y and Width on Z; Length 400, Height
        /// 200, Width 300 gives (200, 100, 150). The cache test is X == 0, so a zero Length
        /// recomputes on every read, and later size changes are ignored once X is non-zero.
        /// </summary>
        public Point3D Center { get { if (mCenter.X == 0) { mCenter = new Point3D(Length / 2, Height / 2, Width / 2); } return mCenter; } }
        public Package Package { get; set; }
        public Order Order { get; set; }
        public string RequiredPacking { get; set; }
        /// <summary>
        /// If the block already exists, its material is rebuilt so the new colour shows at once;
        /// otherwise GetBlock picks up the brush when it first builds the block.
        /// </summary>
        public override void SetBrush(SolidColorBrush brush)
        {
            Color = brush;
            if (mBlock != null)
                mBlock.Box.Material = GetMaterial();
        }
        /// <summary>
        /// A diffuse layer plus an emissive layer of the same brush; the emissive part adds the
        /// colour regardless of scene lighting.
        /// </summary>
        private MaterialGroup GetMaterial()
        {
            MaterialGroup mg = new MaterialGroup();
            DiffuseMaterial dm = new DiffuseMaterial(Color);
            mg.Children.Add(dm);
            EmissiveMaterial em = new EmissiveMaterial(Color);
            mg.Children.Add(em);
            return mg;
        }
        /// <summary>
        /// Both getter and setter go through GetBlock, so reading or writing this builds the block
        /// if it does not exist yet.
        /// </summary>
        public override bool IsEnabled { get { return GetBlock().IsVisible; } set { GetBlock().IsVisible = value; base.IsEnabled = value; } }

        protected abstract double GetWireFrameThickness();
        protected abstract Color GetWireFrameColor(bool isInvalid);
        protected abstract Point3D GetRelativePosition ();
        protected abstract Size3D GetDimensions();
        /// <summary>
        /// The block is built only once, so the wireframe colour is fixed by the invalid flag of
        /// the first call. Any non-null fi replaces the block's FilterItem on every call.
        /// </summary>
        public override Block GetBlock(FilterItem fi = null, bool invalid = false)
        {
            if (mBlock == null)
                mBlock = new Block(this.ID, GetDimensions(), GetMaterial(), GetRelativePosition(), GetWireFrameThickness(), GetWireFrameColor(invalid), this);
            if (fi != null)
                mBlock.FilterItem = fi;
            return mBlock;

        }
        /// <summary>
        /// Requires Package to be set. With MaxPackageLength 1000, Position.X 250 and outer
        /// position X -0.5, the result X is 250 / 1000 - 0.5 = -0.25.
        /// </summary>
        protected Point3D GetRelativePositionForItem()
        {
            double factor = Package.MaxPackageLength;
            var packagePos = Package.GetOuterPosition();
            return new Point3D
            {
                X = GetPosition(Direction.X) / factor + packagePos.X,
                Y = GetPosition(Direction.Y) / factor + packagePos.Y,
                Z = GetPosition(Direction.Z) / factor + packagePos.Z
            };
        }
        /// <summary>
        /// Each axis side comes from GetBlockSide, so rotations of the enclosing packages are
        /// applied before scaling. Size3D takes X, Y, Z sizes, which is why the Z side is passed
        /// last.
        /// </summary>
        protected Size3D GetDimensionsForItem()
        {
            double factor = Package.MaxPackageLength;
            double w = GetBlockSide(Direction.X) / factor;
            double h = GetBlockSide(Direction.Y) / factor;
            double l = GetBlockSide(Direction.Z) / factor;
            return new Size3D(w, h, l);
        }
        public double GetPosition(Direction dir)
        {
            switch (dir)
            {
                case Direction.X:
                    return Position.X;
                case Direction.Y:
                    return Position.Y;
                case Direction.Z:
                    return Position.Z;
            }
            // Reached only for values outside the three defined members.
            return 0;
        }

        /// <summary>
        /// The direction returned by the package selects an index into Positioning: X gives 0, Y
        /// gives 1, and anything else gives 2. Positioning needs at least three entries.
        /// </summary>
        public Direction GetDirectionForItem(Direction dir)
        {
            switch (Package.GetDirection(dir))
            {
                case Direction.X:
                    return Positioning[0];
                case Direction.Y:
                    return Positioning[1];
            }
            return Positioning[2];
        }
        /// <summary>
        /// Without a package the axis is used unchanged. X maps to Length, Z to Width and every
        /// other value to Height.
        /// </summary>
        public double GetBlockSide(Direction d)
        {
            var direction = (Package != null) ? Package.GetDirection(d) : d;
            switch (direction)
            {
                case Direction.X:
                    return Length;
                case Direction.Z:
                    return Width;
            }
            return Height; // Direction.Y
        }
    }
}
