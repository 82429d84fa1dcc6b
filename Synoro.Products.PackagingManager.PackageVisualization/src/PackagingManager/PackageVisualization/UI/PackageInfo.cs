/*
 * Holds the view state for one package's 3D view: block lists, filter items, packing order, zoom,
 * explode offset and fill direction. The constructor copies the package's maximum length, derives
 * a unit fill vector from its packing direction and starts with empty lists. Blocks refers to
 * another list rather than a copy, and SetShowErrors swaps which one.
 */
using HelixToolkit.Wpf;
using Synoro.Products.PackagingManager.PackageVisualization.Data;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Media3D;

namespace Synoro.Products.PackagingManager.PackageVisualization.UI
{
    public class PackageInfo
    {
        public List<Block> Blocks { get; set; }
        public List<Block> OuterBlocks { get; set; }
        public List<Block> AllBlocks { get; set; }
        public List<Block> ProperBlocks { get; set; }
        public List<FilterItem> FilterItems { get; set; }
        public Package Package { get; set; }
        public List<IPackableItem> PackingOrder { get; set; }
        public double MinBearingSurface { get; set; }
        public Point3D Explode { get; set; }
        public Vector3D[] FillVector { get; set; }
        public double MaxPackageLength { get; set; }
        public double Zoom { get; set; }
        public bool ShowErrors { get; set; }
        public bool IsPerspectiveView { get; set; }

        public PackageInfo( Package p, bool isPerspectiveView )
        {
            Package = p;
            MaxPackageLength = p.MaxPackageLength;

            FillVector  = new Vector3D[ 1 ];
            ResetFillVector();

            AllBlocks       = new List<Block>();
            OuterBlocks     = new List<Block>();
            ProperBlocks    = new List<Block>();

            // Blocks aliases ProperBlocks, so blocks later added to ProperBlocks show through
            // Blocks.
            Blocks      = ProperBlocks;
            FilterItems = new List<FilterItem>();

            PackingOrder = new List<IPackableItem>();
            Zoom = 50;
            IsPerspectiveView = isPerspectiveView;
        }

        public void ResetFillVector()
        {
            // Setting a component of an array element changes the stored Vector3D in place;
            // "Length" gives (1,0,0), "Height" (0,1,0), any other string (0,0,1).
            FillVector[0] = new Vector3D();

            if( Package.PackingDirection == "Length" )
                FillVector[0].X = 1;
            else if( Package.PackingDirection == "Height" )
                FillVector[0].Y = 1;
            else
                FillVector[0].Z = 1;
        }

        public string GetInfo()
        {
            // Last throws when AllBlocks is empty, so at least one block must exist first.
            return ((Data.Package)AllBlocks.Last().Parent).Info;
        }

        internal void SetShowErrors( bool value )
        {
            ShowErrors = value;
            // Only the reference changes; neither list is modified.
            Blocks = value ? AllBlocks : ProperBlocks;
        }
    }
}
