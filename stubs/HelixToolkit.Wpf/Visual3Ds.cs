// Stand-in for the HelixToolkit.Wpf mesh and line visuals (MeshElement3D, BoxVisual3D,
// ScreenSpaceVisual3D, LinesVisual3D), which are not served here. Written from what the package
// viewer (006) calls, on plain WPF 3-D.
using System;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// A visual whose model is the mesh from Tessellate with Material; it is rebuilt whenever a
    /// property changes. An invisible element has no model, so it is neither drawn nor hit.
    /// </summary>
    public abstract class MeshElement3D : ModelVisual3D
    {
        private Material mMaterial;
        private bool mVisible = true;

        public Material Material { get { return mMaterial; } set { mMaterial = value; UpdateModel(); } }

        public bool Visible { get { return mVisible; } set { mVisible = value; UpdateModel(); } }

        protected abstract MeshGeometry3D Tessellate();

        protected void UpdateModel()
        {
            Content = mVisible ? new GeometryModel3D(Tessellate(), mMaterial) : null;
        }
    }

    /// <summary>
    /// An axis-aligned box around Center: Length along X, Width along Y, Height along Z.
    /// </summary>
    public class BoxVisual3D : MeshElement3D
    {
        private Point3D mCenter;
        private double mLength = 1, mWidth = 1, mHeight = 1;

        public Point3D Center { get { return mCenter; } set { mCenter = value; UpdateModel(); } }
        public double Length { get { return mLength; } set { mLength = value; UpdateModel(); } }
        public double Width { get { return mWidth; } set { mWidth = value; UpdateModel(); } }
        public double Height { get { return mHeight; } set { mHeight = value; UpdateModel(); } }

        /// <summary>
        /// Six faces of four corners each, counter-clockwise seen from outside, in the order bottom
        /// (-Y), top (+Y), back (-Z), front (+Z), left (-X), right (+X). Each back and front face
        /// starts with an upright edge, so positions 0-3 and 4-7 are the bottom and top rims and
        /// positions 8-15 taken in pairs are the four upright edges (the viewer's wireframe reads
        /// them so).
        /// </summary>
        protected override MeshGeometry3D Tessellate()
        {
            double x0 = mCenter.X - mLength / 2, x1 = mCenter.X + mLength / 2;
            double y0 = mCenter.Y - mWidth / 2, y1 = mCenter.Y + mWidth / 2;
            double z0 = mCenter.Z - mHeight / 2, z1 = mCenter.Z + mHeight / 2;
            Point3D[] corners =
            {
                new Point3D(x0, y0, z0), new Point3D(x1, y0, z0), new Point3D(x1, y0, z1), new Point3D(x0, y0, z1),
                new Point3D(x0, y1, z1), new Point3D(x1, y1, z1), new Point3D(x1, y1, z0), new Point3D(x0, y1, z0),
                new Point3D(x0, y0, z0), new Point3D(x0, y1, z0), new Point3D(x1, y1, z0), new Point3D(x1, y0, z0),
                new Point3D(x1, y0, z1), new Point3D(x1, y1, z1), new Point3D(x0, y1, z1), new Point3D(x0, y0, z1),
                new Point3D(x0, y0, z0), new Point3D(x0, y0, z1), new Point3D(x0, y1, z1), new Point3D(x0, y1, z0),
                new Point3D(x1, y0, z0), new Point3D(x1, y1, z0), new Point3D(x1, y1, z1), new Point3D(x1, y0, z1),
            };
            MeshGeometry3D mesh = new MeshGeometry3D();
            foreach (Point3D p in corners)
                mesh.Positions.Add(p);
            for (int f = 0; f < 24; f += 4)
            {
                mesh.TriangleIndices.Add(f); mesh.TriangleIndices.Add(f + 1); mesh.TriangleIndices.Add(f + 2);
                mesh.TriangleIndices.Add(f); mesh.TriangleIndices.Add(f + 2); mesh.TriangleIndices.Add(f + 3);
            }
            return mesh;
        }
    }

    /// <summary>
    /// Lines given as Points, taken in pairs as segment ends, drawn in Color. The model is rebuilt
    /// when Color or Points change, including points added to the collection.
    /// </summary>
    public abstract class ScreenSpaceVisual3D : ModelVisual3D
    {
        private Color mColor = Colors.Black;
        private Point3DCollection mPoints;

        protected ScreenSpaceVisual3D()
        {
            Points = new Point3DCollection();
        }

        public Color Color { get { return mColor; } set { mColor = value; UpdateGeometry(); } }

        public Point3DCollection Points
        {
            get { return mPoints; }
            set
            {
                if (mPoints != null && !mPoints.IsFrozen)
                    mPoints.Changed -= Points_Changed;
                mPoints = value;
                if (mPoints != null && !mPoints.IsFrozen)
                    mPoints.Changed += Points_Changed;
                UpdateGeometry();
            }
        }

        private void Points_Changed(object sender, EventArgs e) { UpdateGeometry(); }

        protected abstract void UpdateGeometry();
    }

    /// <summary>
    /// Plain WPF 3-D has no screen-space lines, so each segment is drawn as a thin square beam whose
    /// side is Thickness times about one pixel of the viewer's default camera (2·tan 6°·10 ≈ 2.1
    /// units over some 700 pixels). The beams scale with the scene's transforms, unlike real
    /// screen-space lines.
    /// </summary>
    public class LinesVisual3D : ScreenSpaceVisual3D
    {
        private const double UnitsPerThickness = 0.003;
        private double mThickness = 1;

        public double Thickness { get { return mThickness; } set { mThickness = value; UpdateGeometry(); } }

        protected override void UpdateGeometry()
        {
            MeshGeometry3D mesh = new MeshGeometry3D();
            double half = mThickness * UnitsPerThickness / 2;
            for (int i = 0; Points != null && i + 1 < Points.Count; i += 2)
            {
                Point3D p = Points[i], q = Points[i + 1];
                Vector3D d = q - p;
                if (d.Length == 0)
                    continue;
                d.Normalize();
                // Two unit vectors across the segment span the beam's square cross-section.
                Vector3D u = Vector3D.CrossProduct(d, Math.Abs(d.Y) < 0.9 ? new Vector3D(0, 1, 0) : new Vector3D(1, 0, 0));
                u.Normalize();
                Vector3D v = Vector3D.CrossProduct(d, u);
                Vector3D[] offsets = { (u + v) * half, (u - v) * half, (-u - v) * half, (-u + v) * half };
                int start = mesh.Positions.Count;
                foreach (Vector3D o in offsets)
                {
                    mesh.Positions.Add(p + o);
                    mesh.Positions.Add(q + o);
                }
                for (int s = 0; s < 4; s++)
                {
                    int a = start + 2 * s, b = start + 2 * ((s + 1) % 4);
                    mesh.TriangleIndices.Add(a); mesh.TriangleIndices.Add(a + 1); mesh.TriangleIndices.Add(b + 1);
                    mesh.TriangleIndices.Add(a); mesh.TriangleIndices.Add(b + 1); mesh.TriangleIndices.Add(b);
                }
            }
            // Black diffuse plus the colour as emission shows the colour regardless of the lights;
            // the back material covers either winding.
            MaterialGroup material = new MaterialGroup();
            material.Children.Add(new DiffuseMaterial(Brushes.Black));
            material.Children.Add(new EmissiveMaterial(new SolidColorBrush(Color)));
            Content = new GeometryModel3D(mesh, material) { BackMaterial = material };
        }
    }
}
