/*
 * Builds one box of the 3D view as a solid plus a matching line wireframe, and moves or stretches
 * both together for an exploded view. The constructor places the box from a corner position and
 * sizes, takes the wireframe points from the box's own tessellation, and gives both visuals an
 * empty Transform3DGroup. SetExplosion then puts one shared transform at the front of both groups,
 * removing the one it added before. Visibility is toggled directly or through an attached
 * FilterItem, and the wireframe can switch to a line set with three segments removed. Block1 is a
 * separate box built from a hand-written eight-corner mesh.
 */
namespace Synoro.Products.PackagingManager.PackageVisualization.UI
{
    using Data;
    using HelixToolkit.Wpf;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;
    public class Block
    {
        /// <summary>
        /// Per-axis explosion distance. It is divided by the package's MaxPackageLength before use.
        /// </summary>
        private Vector3D mExplosionVector;
        /// <summary>
        /// Whether WireFrame holds the open line set. It starts false, which matches the full set
        /// the constructor assigns.
        /// </summary>
        private bool Open;
        public Color FrameColor;
        /// <summary>
        /// The transform that SetExplosion() last inserted into both visuals' groups, kept so the
        /// next call can remove it before adding a new one.
        /// </summary>
        private Transform3D mExplosion;

        public GeometryBoxVisual3D Box { get; set; }

        public LinesVisual3D WireFrame { get; set; }

        public string ID { get; set; }

        public IFilterItem Parent { get; set; }

        public FilterItem FilterItem { get; set; }
        /// <summary>
        /// Changes one axis and rebuilds the transform at once, so the other axes keep their
        /// earlier values. A Direction other than X, Y or Z changes nothing but still rebuilds.
        /// </summary>
        public void SetExplosion(Direction dir, double val)
        {
            switch (dir)
            {
                case Direction.X: this.mExplosionVector.X = val; break;
                case Direction.Y: this.mExplosionVector.Y = val; break;
                case Direction.Z: this.mExplosionVector.Z = val; break;
            }
            SetExplosion();
        }
        public double GetExplosion(Direction dir)
        {
            switch (dir)
            {
                case Direction.X: return this.mExplosionVector.X;
                case Direction.Y: return this.mExplosionVector.Y;
                case Direction.Z: return this.mExplosionVector.Z;
                default: return 0;
            }
        }
        public bool IsVisible
        { get { return Box.Visible; } set { Box.Visible = value; } }

        public List<Block> SubBlocks { get; set; } = new List<Block>();

        /// <summary>
        /// position is the box's minimum corner, so the center lies half a size further along each
        /// axis. For example, position (0,0,0) with size (4,2,1) gives center (2,1,0.5). Size X, Y
        /// and Z become Length, Width and Height.
        /// </summary>
        public Block(string id, Size3D dimensions, Material material, Point3D position, double wireFrameThickness, Color frameColor, IFilterItem parent = null)
        {
            this.ID = id;
            this.Parent = parent;
            this.FrameColor = frameColor;

            this.Box = new GeometryBoxVisual3D
            {
                Material = material,
                Height = dimensions.Z,
                Width = dimensions.Y,
                Length = dimensions.X,
            };
            int mirror = 1;
            this.Box.Center = new Point3D(position.X + (dimensions.X / 2), (position.Y + (dimensions.Y / 2) * mirror), position.Z + (dimensions.Z / 2));
            // SetExplosion casts both Transforms to Transform3DGroup, so replacing either with
            // another transform type makes its Children access fail.
            this.Box.Transform = new Transform3DGroup();

            // The wireframe is taken from the box's tessellation here, so it matches the box's
            // size and center as built.
            this.WireFrame = new LinesVisual3D()
            {
                Color = frameColor,
                Points = this.Box.GetLines(),
                Thickness = wireFrameThickness,
                Transform = new Transform3DGroup(),
            };
        }
        /// <summary>
        /// Removes the previous explosion transform from both groups, then builds a new one from
        /// mExplosionVector. The same instance goes into both groups, so the box and its wireframe
        /// always move together.
        /// </summary>
        public void SetExplosion()
        {
            Transform3DGroup transform = this.Box.Transform as Transform3DGroup;
            Transform3DGroup transformWF = this.WireFrame.Transform as Transform3DGroup;
            if (this.mExplosion != null)
            {
                transform.Children.Remove(this.mExplosion);
                transformWF.Children.Remove(this.mExplosion);
            }

            IPackableItem ipi = this.Parent as IPackableItem;
            //Explosion only for items and inner packages!
            if (ipi is Item || (ipi as Package).IsInnerPackage)
            {
                // Items and inner packages are shifted by the vector divided by the enclosing
                // package's MaxPackageLength. For example, X = 200 with MaxPackageLength 1000
                // moves the box 0.2 along X.
                this.mExplosion = new TranslateTransform3D(mExplosionVector / ipi.Package.MaxPackageLength);
                // Finds the first non-null child, or the end if there is none, and inserts there.
                // With any child present this is index 0, so the explosion comes first in the
                // group's order.
                int pos = transform.Children.Count;
                for (int i = 0; i < transform.Children.Count; i++)
                {
                    if (transform.Children[i] != null)
                    {
                        pos = i;
                        break;
                    }
                }
                transform.Children.Insert(pos, this.mExplosion);

                // This searches the box's group again, which now starts with the new transform, so
                // the wireframe copy also goes in at index 0.
                pos = transform.Children.Count;
                for (int i = 0; i < transform.Children.Count; i++)
                {
                    if (transform.Children[i] != null)
                    {
                        pos = i;
                        break;
                    }
                }
                transformWF.Children.Insert(pos, this.mExplosion);
            }
            else
            {
                // Reached for a package that is not an inner package. It is stretched instead of
                // moved.
                Package p = Parent as Package;
                Vector3D tmp = mExplosionVector / p.MaxPackageLength;
                // Each axis scale is 1 plus the normalized distance over that box side. For
                // example, 0.2 over a Length of 0.5 gives 1.4, and a zero vector gives 1 on every
                // axis.
                tmp.X = tmp.X / Box.Length + 1;
                tmp.Y = tmp.Y / Box.Width + 1;
                tmp.Z = tmp.Z / Box.Height + 1;

                // The scale center is fixed at minus half the box size on each axis, not at
                // Box.Center.
                Point3D point = new Point3D(-(Box.Length / 2), -(Box.Width / 2), -(Box.Height / 2));
                this.mExplosion = new ScaleTransform3D(tmp, point);
                int pos = transform.Children.Count;
                for (int i = 0; i < transform.Children.Count; i++)
                {
                    if (transform.Children[i] != null)
                    {
                        pos = i;
                        break;
                    }
                }
                transform.Children.Insert(pos, this.mExplosion);

                pos = transform.Children.Count;
                for (int i = 0; i < transform.Children.Count; i++)
                {
                    if (transform.Children[i] != null)
                    {
                        pos = i;
                        break;
                    }
                }
                transformWF.Children.Insert(pos, this.mExplosion);
            }
        }
        /// <summary>
        /// Without a FilterItem, the box's own visibility flips. With one, the opposite state goes
        /// to the filter tree instead, and Box.Visible is not changed here.
        /// </summary>
        internal void ChangeVisibility()
        {
            if (this.FilterItem == null)
            {
                IsVisible = !IsVisible;
            }
            else
            {
                this.FilterItem.ChangeState(!this.IsVisible);
            }
            
        }
        /// <summary>
        /// Replaces the points only when the requested state differs from the current one, so
        /// repeated calls do nothing.
        /// </summary>
        internal void SetWireframe(bool open)
        {
            if (Open != open)
            {
                if (open)
                {
                    this.WireFrame.Points = Box.GetOpenLines();
                }
                else
                {
                    this.WireFrame.Points = Box.GetLines();
                }
                this.Open = open;
            }
        }

        /// <summary>
        /// Returns an empty string for any parent that is not an Item, including null. GetOrderInfo
        /// does the same.
        /// </summary>
        public string GetInfo()
        {
            if (Parent is Item itm) return itm.Info;
            return "";
        }
        public string GetOrderInfo(Package p)
        {
            if (Parent is Item itm) return itm.Order.Info(p);
            return "";
        }
    }

    /// <summary>
    /// Exposes BoxVisual3D's tessellated mesh and derives wireframe line lists from its vertex
    /// positions.
    /// </summary>
    public class GeometryBoxVisual3D : BoxVisual3D
    {
        public MeshGeometry3D TessellateBox()
        {
            return Tessellate();
        }
        /// <summary>
        /// LinesVisual3D draws each consecutive pair of points as one segment. The first eight
        /// positions form two quads: each vertex after a quad's first is added twice, and the quad
        /// closes back to its first vertex, giving 0,1,1,2,2,3,3,0. Later positions, excluding the
        /// last eight, are added once each and pair up in order.
        /// </summary>
        public Point3DCollection GetLines()
        {
            MeshGeometry3D tesslated = Tessellate();
            Point3DCollection points = new Point3DCollection();
            int counter = 0;
            for (int i = 0; i < tesslated.Positions.Count - 8; i++)
            {
                points.Add(tesslated.Positions[i]);
                if (i < 8)
                {
                    if (counter != 0) points.Add(tesslated.Positions[i]);
                    if (counter == 3)
                    {
                        points.Add(tesslated.Positions[i - 3]);
                        counter = -1;
                    }
                    counter++;
                }

            }
            return points;
        }
        /// <summary>
        /// Drops the segments at points 8–9, 10–11 and 20–21 of the GetLines list. Removing from
        /// the highest index down keeps the lower indices valid. The list needs at least 22 points.
        /// </summary>
        public Point3DCollection GetOpenLines()
        {
            Point3DCollection points = this.GetLines();
            points.RemoveAt(21);
            points.RemoveAt(20);
            points.RemoveAt(11);
            points.RemoveAt(10);
            points.RemoveAt(9);
            points.RemoveAt(8);
            return points;
        }
    }

    /// <summary>
    /// A box built from eight explicit corners, where X spans ±length, Y spans ±height and Z spans
    /// ±width. Each argument is therefore a half-extent, and the Y/Z order differs from Block. Each
    /// face gets two triangles over shared corners.
    /// </summary>
    public class Block1
    {
        public bool IsVisible { get; set; }

        public GeometryModel3D Geometry { get; set; }


        public LinesVisual3D WireFrame { get; set; }

        public Block1(double length, double width, double height, Material material, double posX = 0, double posY = 0, double posZ = 0)
        {
            MeshGeometry3D mesh3DModel = new MeshGeometry3D();

            mesh3DModel.Positions.Add(new Point3D(-length, -height, -width));
            mesh3DModel.Positions.Add(new Point3D(length, -height, -width));
            mesh3DModel.Positions.Add(new Point3D(length, height, -width));
            mesh3DModel.Positions.Add(new Point3D(-length, height, -width));
            mesh3DModel.Positions.Add(new Point3D(-length, -height, width));
            mesh3DModel.Positions.Add(new Point3D(length, -height, width));
            mesh3DModel.Positions.Add(new Point3D(length, height, width));
            mesh3DModel.Positions.Add(new Point3D(-length, height, width));
            mesh3DModel.TriangleIndices.Add(0);
            mesh3DModel.TriangleIndices.Add(1);
            mesh3DModel.TriangleIndices.Add(2);
            mesh3DModel.TriangleIndices.Add(2);
            mesh3DModel.TriangleIndices.Add(3);
            mesh3DModel.TriangleIndices.Add(0);
            mesh3DModel.TriangleIndices.Add(5);
            mesh3DModel.TriangleIndices.Add(4);
            mesh3DModel.TriangleIndices.Add(7);
            mesh3DModel.TriangleIndices.Add(7);
            mesh3DModel.TriangleIndices.Add(6);
            mesh3DModel.TriangleIndices.Add(5);
            mesh3DModel.TriangleIndices.Add(1);
            mesh3DModel.TriangleIndices.Add(5);
            mesh3DModel.TriangleIndices.Add(6);
            mesh3DModel.TriangleIndices.Add(6);
            mesh3DModel.TriangleIndices.Add(2);
            mesh3DModel.TriangleIndices.Add(1);
            mesh3DModel.TriangleIndices.Add(4);
            mesh3DModel.TriangleIndices.Add(0);
            mesh3DModel.TriangleIndices.Add(3);
            mesh3DModel.TriangleIndices.Add(3);
            mesh3DModel.TriangleIndices.Add(7);
            mesh3DModel.TriangleIndices.Add(4);
            mesh3DModel.TriangleIndices.Add(4);
            mesh3DModel.TriangleIndices.Add(5);
            mesh3DModel.TriangleIndices.Add(1);
            mesh3DModel.TriangleIndices.Add(1);
            mesh3DModel.TriangleIndices.Add(0);
            mesh3DModel.TriangleIndices.Add(4);
            mesh3DModel.TriangleIndices.Add(3);
            mesh3DModel.TriangleIndices.Add(2);
            mesh3DModel.TriangleIndices.Add(6);
            mesh3DModel.TriangleIndices.Add(6);
            mesh3DModel.TriangleIndices.Add(7);
            mesh3DModel.TriangleIndices.Add(3);
            this.Geometry = new GeometryModel3D(mesh3DModel, material);
            this.Geometry.Transform = new Transform3DGroup();
            (this.Geometry.Transform as Transform3DGroup).Children.Add(new TranslateTransform3D(posX, posZ, posY));
            this.IsVisible = true;
            this.WireFrame = new LinesVisual3D();
            WireFrame.Thickness = 5;

            // Builds 24 points for the 12 edges. Corners 0–3 form one face, corners 4–7 form the
            // opposite face, and the i < 4 branch adds the edges joining them. Traced, the pairs
            // are 0-4, 0-1, 1-5, 1-2, 2-6, 2-3, 3-7, 3-0, 4-5, 5-6, 6-7 and 7-4.
            for (int i = 0; i < mesh3DModel.Positions.Count; i++)
            {
                this.WireFrame.Points.Add(mesh3DModel.Positions[i]);
                if (i == 0 || i == 4) { }
                else
                    this.WireFrame.Points.Add(mesh3DModel.Positions[i]);
                if (i < 4)
                {
                    this.WireFrame.Points.Add(mesh3DModel.Positions[i + 4]);
                    this.WireFrame.Points.Add(mesh3DModel.Positions[i]);
                }
                if (i == 3 || i == 7) this.WireFrame.Points.Add(mesh3DModel.Positions[i - 3]);
            }
        }
    }
}
