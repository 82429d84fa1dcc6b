/*
 * Shows packing results as an interactive 3D scene in a WPF viewport, one package at a time.
 * Assigning Data builds a PackageInfo for each package, with its filter tree and block lists, then
 * colours the items, selects the first package and draws its blocks. CbTemplates' selected index
 * and PackageNumber both index the Packages array, and every package switch goes through that
 * combo box. Mouse and button handlers rotate, pan and zoom by appending transforms to each
 * block's box and wireframe Transform3DGroup, which Reset later replaces to return to the plain
 * layout. A packing simulation derives a loading order that respects the minimum bearing surface
 * and animates items into the package one by one, while the explode sliders spread items apart
 * along each axis.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

using HelixToolkit.Wpf;
using Synoro.Products.PackagingManager.Model;
using Synoro.Products.PackagingManager.PackageVisualization.Data;

using Synoro.Products.Common.Util;
using Synoro.Products.Common.UI;


namespace Synoro.Products.PackagingManager.PackageVisualization.UI
{
    /// <summary>
    /// Interaction logic for PackageCtrl.xaml
    /// </summary>
    public partial class PackageCtrl : UserControl
    {
        /// <summary>
        /// True between a mouse press on the grid and its release or the pointer leaving; MouseMove
        /// only rotates or pans while it is set.
        /// </summary>
        private bool mDown;
        /// <summary>
        /// Last pointer position in view-plane coordinates from GetActualPosition; MouseMove
        /// subtracts it to get per-event drag deltas and then replaces it.
        /// </summary>
        private Point mLastPos;
        /// <summary>
        /// Visible height of the view plane at the camera distance, computed once in the
        /// constructor; GetActualPosition scales pointer positions by it.
        /// </summary>
        private double mImageLength;
        /// <summary>
        /// Set by any drag step so MouseUp can tell a drag from a click; only a press and release
        /// without movement selects a block.
        /// </summary>
        private bool mMouseMoved;

        /// <summary>
        /// Block currently highlighted by a click; Select thickens its wireframe by 2 and takes
        /// exactly that amount off again when the selection moves.
        /// </summary>
        private Block mSelected;

        /// <summary>
        /// Index into Packages and into the CbTemplates list for the package on display; both
        /// arrays are filled in the same order.
        /// </summary>
        private int PackageNumber;
        /// <summary>
        /// IDs of all packages, parallel to Packages; it is the combo box source, and
        /// SwitchToPackage_Click searches it to map a package ID to an index.
        /// </summary>
        private string[] PackageNames;
        /// <summary>
        /// Drag offset passed to Rotate as both dx and dy to give the initial tilted view after
        /// loading, resetting or stopping a simulation. With dx = dy = -0.1, Rotate finds a drag
        /// angle of 5π/4 and an axis at 7π/4, and turns by 2·√0.02 ≈ 0.28 rad, about 16.2°.
        /// </summary>
        private double View = -0.1;

        private List<TranslateTransform3D> TranslateTransformation;
        /// <summary>
        /// Semi-transparent green brush (opacity 0.2 from the constructor) given to every package
        /// hull and to its Hull filter entry.
        /// </summary>
        public SolidColorBrush Brush { get; set; }
        /// <summary>
        /// Wireframe colour of the selected block; the block's own FrameColor is restored when the
        /// selection moves elsewhere.
        /// </summary>
        private Color colorSelected = Color.FromRgb(0, 161, 67);
        /// <summary>
        /// Palette for Colorize; keys beyond its 27 brushes wrap around by modulo, so the 28th
        /// distinct order or item type reuses the first colour.
        /// </summary>
        private List<Brush> mAvailableColors = new List<Brush>()
        {
            Brushes.Aqua,
            Brushes.Orange,
            Brushes.Blue,
            Brushes.BlueViolet,
            Brushes.Brown,

            Brushes.Chartreuse,
            Brushes.Crimson,
            Brushes.DarkCyan,
            Brushes.DarkBlue,
            Brushes.DarkMagenta,
            Brushes.DarkGreen,
            Brushes.DarkOrange,
            Brushes.SlateBlue,
            Brushes.DarkOrchid,
            Brushes.DarkRed,
            Brushes.OrangeRed,
            Brushes.DarkViolet,
            Brushes.DeepPink,
            Brushes.DodgerBlue,
            Brushes.Fuchsia,
            Brushes.Green,
            Brushes.Indigo,
            Brushes.Maroon,
            Brushes.Magenta,
            Brushes.SeaGreen,
            Brushes.MidnightBlue,
            Brushes.SpringGreen
        };

        /// <summary>
        /// True while a clicked item block is pinned in the statistics grid; hovering then no
        /// longer replaces or hides those statistics.
        /// </summary>
        private bool mIsItemSelected;

        /// <summary>
        /// Multiplier on the package fill vector that gives the start offset of each item the
        /// packing simulation animates in.
        /// </summary>
        private double SimulationDistance;
        public PackageInfo[] Packages { get; set; }
        /// <summary>
        /// Package on display; most handlers return early while it is null. Its Zoom, Explode and
        /// IsPerspectiveView values are restored when the user switches back to it.
        /// </summary>
        public PackageInfo CurPackage { get; set; }

        /// <summary>
        /// Index of the next PackingOrder entry to animate in, which is also how many are already
        /// shown; the Next and Prev buttons are disabled at its two ends.
        /// </summary>
        public int PackingOrderNumber { get; set; }
        
        public bool ExplodeAll { get; set; }

        public object DisplayArea { get; private set; }

        private ResultData mData;
        /// <summary>
        /// Setting this rebuilds everything for the new result; the value must not be null, since
        /// the overall cost figures are read from it unconditionally.
        /// </summary>
        public ResultData Data
        {
            get
            {
                return mData;
            }
            set
            {
                mData = value;
                // Reset before UpdateFilterItems, which selects Packages[PackageNumber], so a new
                // result always starts on its first package.
                PackageNumber = 0;
                // Must run first: it creates Packages, PackageNames and each package's blocks,
                // which every later call reads.
                UpdateFilterItems();
                if (Packages.Length > 0)
                {
                    CurPackage = Packages[PackageNumber];
                    // Colouring comes before RefreshData so the blocks already carry their brushes
                    // when they are added to the viewport.
                    Colorize();
                    RefreshData();
                    // Passing true applies the default tilt to every package, not just the current
                    // one, so all packages start in the same orientation.
                    Rotate(View, View, true);
                    // Besides swapping the camera, this records IsPerspectiveView on the current
                    // package.
                    EnablePerspectiveCamera();
                }

                TBOverallHandlingCosts.Text = mData.OverallHandlingCosts.ToString("N2");
                TBOverallPackagingCosts.Text = mData.OverallPackagingCosts.ToString("N2");
                TBOverallIdleCapacityCosts.Text = mData.OverallIdleCapacityCosts.ToString("N2");
                TBOverallCosts.Text = mData.OverallCosts.ToString("N2");
                TBOverallVoidageCosts.Text = mData.OverallVoidageCosts.ToString("N2");
                // The P format multiplies by 100, so an AvgFillRate of 0.75 shows as 75 percent.
                TBOverallFillingRate.Text = mData.AvgFillRate.ToString("P");

                // Set bearing surface settings
                NudBearingSurface.Value = mData.MinRelativeBearingSurface;
                // Capping the maximum at the result's own minimum means the user can only lower
                // the bearing-surface threshold that GetPackingOrder enforces, never raise it.
                NudBearingSurface.Maximum = mData.MinRelativeBearingSurface;

            }
        }

        /// <summary>
        /// Requires the camera declared for ViewPort in XAML to be a PerspectiveCamera, because its
        /// field of view and Z position are read below.
        /// </summary>
        public PackageCtrl()
        {
            InitializeComponent();

            ExplodeAll = true;
            SimulationDistance = 1.5;
            PackageNumber = 0;

            if (Packages != null && Packages.Length > 0)
            {
                CurPackage = Packages[PackageNumber];
            }

            mMouseMoved = false;
            TranslateTransformation = new List<TranslateTransform3D>();

            // Visible height at distance Z for a perspective camera is 2·tan(FOV/2)·Z, and
            // FOV·π/360 is that half angle in radians. For a field of view of 12 and Z of 10, as
            // EnablePerspectiveCamera sets them, this is 2·tan(6°)·10 ≈ 2.10. The value is not
            // recomputed when the camera is replaced later.
            mImageLength = 2 * Math.Tan((ViewPort.Camera as PerspectiveCamera).FieldOfView * Math.PI / 360) * (ViewPort.Camera as PerspectiveCamera).Position.Z;
            Color c = Color.FromRgb(0, 161, 67);
            Brush = new SolidColorBrush(c);
            Brush.Opacity = 0.2;
        }




        #region Camera Movements

        /// <summary>
        /// Full reset to perspective: transforms are cleared, block explosions zeroed, all three
        /// explode sliders set to 0 so their handlers store zero in the package, and the default
        /// tilt reapplied.
        /// </summary>
        private void BtReset_Click(object sender, RoutedEventArgs e)
        {
            if ((CurPackage == null) || (CurPackage.AllBlocks == null))
                return;
            if (!CurPackage.IsPerspectiveView)
                EnablePerspectiveCamera();
            Reset(false);
            SlXExplode.Value = 0;
            SlYExplode.Value = 0;
            SlZExplode.Value = 0;
            Rotate(View, View, false);
        }

        /// <summary>
        /// Returns the current package to its untransformed state by giving each block's box and
        /// wireframe an empty Transform3DGroup, which drops every rotation, pan, zoom and
        /// simulation translation appended so far. With explode true, SetExplosion is called
        /// without arguments on each block; otherwise every axis offset is set to 0. With
        /// Rotate-all checked, the other packages lose their rotations as well.
        /// </summary>
        private void Reset(bool explode = true)
        {
            if (CbRotateAll.IsChecked.Value)
                ResetAllRotations();
            //Box reset
            for (int i = 0; i < CurPackage.AllBlocks.Count; i++)
            {
                Block block = CurPackage.AllBlocks[i];
                (block.Box as ModelVisual3D).Transform = new Transform3DGroup();
                (block.WireFrame as ModelVisual3D).Transform = new Transform3DGroup();
                if (explode)
                    block.SetExplosion();
                else
                {
                    block.SetExplosion(Direction.X, 0);
                    block.SetExplosion(Direction.Y, 0);
                    block.SetExplosion(Direction.Z, 0);
                }
            }
            CurPackage.ResetFillVector();
            CurPackage.Zoom = 50;
            // CurPackage.Zoom is set first so SlZoom_ValueChanged sees equal values and does not
            // add another scale on top of the fresh transforms.
            SlZoom.Value = 50;
        }
        /// <summary>
        /// Shared by the six fixed-view buttons: it switches to the orthographic camera if needed
        /// and resets the layout, and each button then rotates to its face.
        /// </summary>
        private void ChangeView()
        {
            if (CurPackage.IsPerspectiveView)
                EnableOrthographicCamera();
            Reset(true);
        }

        private void BtFrontView_Click(object sender, RoutedEventArgs e)
        {
            //No package, abort
            if ((CurPackage == null) || (CurPackage.AllBlocks == null))
                return;
            ChangeView();
        }

        private void BtBackView_Click(object sender, RoutedEventArgs e)
        {
            //No package, abort
            if ((CurPackage == null) || (CurPackage.AllBlocks == null))
                return;
            ChangeView();
            // Half a turn about the Y axis shows the opposite side.
            Rotate(180, false);
        }

        private void BtRightView_Click(object sender, RoutedEventArgs e)
        {
            //No package, abort
            if ((CurPackage == null) || (CurPackage.AllBlocks == null))
                return;
            ChangeView();
            // With zDirection false the turn is about the Y axis; 270° and 90° give the two side
            // views.
            Rotate(270, false);
        }

        private void BtLeftView_Click(object sender, RoutedEventArgs e)
        {
            //No package, abort
            if ((CurPackage == null) || (CurPackage.AllBlocks == null))
                return;
            ChangeView();
            Rotate(90, false);
        }

        private void BtTopView_Click(object sender, RoutedEventArgs e)
        {
            //No package, abort
            if ((CurPackage == null) || (CurPackage.AllBlocks == null))
                return;
            ChangeView();
            // With zDirection true the turn is about the X axis; 90° and 270° give the top and
            // bottom views.
            Rotate(90, true);
        }

        private void BtBottomView_Click(object sender, RoutedEventArgs e)
        {
            //No package, abort
            if ((CurPackage == null) || (CurPackage.AllBlocks == null))
                return;
            ChangeView();
            Rotate(270, true);
        }

        private void Grid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            //No package, abort
            if (CurPackage == null)
                return;
            // Each wheel notch scales by 5 percent around the pointer, so a Zoom of 50 becomes
            // 52.5 on a forward notch and 47.5 on a backward one.
            double zoom = e.Delta > 0 ? 1.05 : 0.95;
            Point p = GetActualPosition(Mouse.GetPosition(ViewPort));
            Zoom(zoom, p.X, p.Y);
            // CurPackage.Zoom is already updated, so SlZoom_ValueChanged sees equal values and
            // does not scale a second time.
            SlZoom.Value = CurPackage.Zoom;
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            mDown = true;
            // Starting point for the drag deltas; the tooltip stays hidden while the button is
            // down.
            mLastPos = GetActualPosition(Mouse.GetPosition(ViewPort));
            SetTbTip(false);
        }

        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a press and release with no MouseMove in between counts as a click; a click on
            // empty space passes null and clears the selection.
            if (!mMouseMoved)
                Select(GetHitTestBlock());
            mMouseMoved = false;
            mDown = false;
            SetTbTip();
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            mMouseMoved = false;
            mDown = false;
            SetTbTip(false);
        }

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            //No package, abort
            if ((CurPackage == null) || (CurPackage.AllBlocks == null))
                return;
            if (mDown)
            {
                mMouseMoved = true;
                Point p = GetActualPosition(Mouse.GetPosition(ViewPort));
                double xdif = p.X - mLastPos.X;
                double ydif = p.Y - mLastPos.Y;
                // Left drag rotates only in perspective mode, so the orthographic fixed views keep
                // their face; right drag pans in either mode, and any other button state ends the
                // drag.
                if ((e.LeftButton == MouseButtonState.Pressed) &&
                    CurPackage.IsPerspectiveView)
                    Rotate(xdif, ydif);
                else if (e.RightButton == MouseButtonState.Pressed)
                    Move(xdif, ydif);
                else
                    mDown = false;
                // Rotate and Move append a new transform on every event, so the deltas must be
                // incremental; storing p makes the next event measure only the newest movement.
                mLastPos = p;
            }
            else
                SetTbTip();
        }

        /// <summary>
        /// With visible false, hides the tip and restores the arrow cursor. Otherwise it hit-tests
        /// the block under the pointer, shows that block's label beside the pointer with a hand
        /// cursor, and refreshes the statistics grid for it unless a selection has pinned an item.
        /// </summary>
        private void SetTbTip(bool visible = true)
        {
            if (!visible)
            {
                TbTip.Visibility = Visibility.Hidden;
                Mouse.OverrideCursor = Cursors.Arrow;
                return;
            }
            //Translate mouse position to canvas position
            Point p = Mouse.GetPosition(ViewPort);

            //Check if the mouse pointer is above a block
            Block b = GetHitTestBlock();

            //No block, no tip => abort...
            if (b == null)
            {
                // A hovered item's statistics disappear when the pointer leaves it, unless a click
                // has pinned them.
                if (!mIsItemSelected)
                    ItemStatisticsGrid.Visibility = Visibility.Collapsed;
                TbTip.Visibility = Visibility.Hidden;
                Mouse.OverrideCursor = Cursors.Arrow;
                return;
            }

            if (!mIsItemSelected)
                ShowBlockStatistics(b);

            //Position Tooltip + switch visibility on
            Canvas.SetLeft(TbTip, p.X + 12);
            Canvas.SetTop(TbTip, p.Y + 12);


            //Change tip's content to the found block
            string id = b.ID ?? (b.Parent is Item ? (b.Parent as Item).ItemId : b.Parent is Package ? (b.Parent as Package).ItemId : "");
            LbTip.Text = id;
            TbTip.Visibility = Visibility.Visible;
            Mouse.OverrideCursor = Cursors.Hand;
        }

        /// <summary>
        /// Fills the statistics grid for item blocks only; other blocks leave it unchanged. When
        /// the item's ItemId matches the ID of one of the loaded packages, the name becomes a link
        /// that switches to that package, and the order row is hidden if that package has more than
        /// one order.
        /// </summary>
        private void ShowBlockStatistics(Block block)
        {
            //only for items
            if (block.Parent is Item)
            {
                ItemStatisticsGrid.Visibility = Visibility.Visible;
                Item item = block.Parent as Item;
                TBPackingItemName.Text = item.ID;
                TBItemName.Text = item.ItemId;

                PackageInfo containingPackage = GetPackage(item.ItemId);
                if (containingPackage != null)
                {
                    // Setting Text replaces all existing inlines, so earlier links do not pile up
                    // across hovers before the new hyperlink is added.
                    TBItemName.Text = "";
                    // The markup's Tag carries the package ID that SwitchToPackage_Click reads
                    // back, and the markup names that method as the Click handler.
                    TBItemName.Inlines.Add(new StringToInlineConverter { Container = this }.Transform(string.Format("<Hyperlink Tag=\"{0}\" Click=\"SwitchToPackage_Click\">{0}</Hyperlink>", item.ItemId)));
                    if (containingPackage.Package.NrOrders > 1)
                    {
                        TBItemOrder.Visibility = TBItemOrderLabel.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        TBItemOrder.Visibility = TBItemOrderLabel.Visibility = Visibility.Visible;
                        TBItemOrder.Text = item.Order.ID;
                    }
                }
                else
                {
                    TBItemName.Text = item.ItemId;
                    TBItemOrder.Visibility = TBItemOrderLabel.Visibility = Visibility.Visible;
                    TBItemOrder.Text = item.Order.ID;
                }
            }
            
        }

        /// <summary>
        /// Linear search by package ID; returns null when no package matches.
        /// </summary>
        private PackageInfo GetPackage(string name)
        {
            foreach (var package in Packages)
            {
                if (package.Package.ID.Equals(name))
                    return package;
            }
            return null;
        }

        /// <summary>
        /// Maps the link's package ID to its index in PackageNames and selects that index in
        /// CbTemplates, whose SelectionChanged handler performs the actual switch. Pinned item
        /// statistics are dropped with the old package. The loop does not stop at a match, so with
        /// duplicate IDs the last one wins.
        /// </summary>
        private void SwitchToPackage_Click(object sender, RoutedEventArgs e)
        {
            string name =  (sender as Hyperlink).Tag.ToString();
            for (int i = 0; i < PackageNames.Length; i++)
            {
                if (PackageNames[i].Equals(name))
                {
                    CbTemplates.SelectedIndex = i;
                    ItemStatisticsGrid.Visibility = Visibility.Collapsed;
                    mIsItemSelected = false;
                }
            }
        }

        /// <summary>
        /// Pans the current package by appending a translation to each block's box and wireframe;
        /// drag steps add up until Reset replaces the groups. Other packages are not moved.
        /// </summary>
        private void Move(double dx, double dy)
        {
            for (int i = 0; i < CurPackage.AllBlocks.Count; i++)
            {
                Transform3DGroup tfGroup = (CurPackage.AllBlocks[i].Box as ModelVisual3D).Transform as Transform3DGroup;
                // The delta is in view-plane units from GetActualPosition, and Z is 0, so panning
                // stays parallel to the screen.
                Vector3D delta = new Vector3D(dx, dy, 0);
                tfGroup.Children.Add(new TranslateTransform3D(delta));

                Transform3DGroup tfGroupF = (CurPackage.AllBlocks[i].WireFrame as ModelVisual3D).Transform as Transform3DGroup;
                tfGroupF.Children.Add(new TranslateTransform3D(delta));
            }
        }

        /// <summary>
        /// Turns blocks for a drag of (dx, dy) about an axis that lies in the screen plane,
        /// perpendicular to the drag, by twice the drag length in radians. With all false only the
        /// current package turns, and checking Rotate-all forces all. The fill vectors are rotated
        /// by the same matrix, so the simulation's start offsets turn along with the model.
        /// </summary>
        private void Rotate(double dx, double dy, bool all = false)
        {
            double angle = 0;

            if (CbRotateAll.IsChecked.Value)
                all = true;
            if (dx != 0 && dy != 0)
            {
                // Direction of the drag in [0, 2π): asin gives the reference angle, which is
                // mirrored or shifted by π depending on the signs. For dx = -3 and dy = 4 the
                // reference angle is asin(0.8) ≈ 0.93, and the result is π − 0.93 ≈ 2.21.
                angle = Math.Asin(Math.Abs(dy) / Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2)));
                if (dx < 0 && dy > 0) angle = Math.PI - angle;
                else if (dx < 0 && dy < 0) angle += Math.PI;
                else if (dx > 0 && dy < 0) angle = 2 * Math.PI - angle;
            }
            else if (dx == 0 && dy != 0)
                angle = Math.Sign(dy) > 0 ? Math.PI / 2 : 3 * Math.PI / 2;
            else if (dx != 0 && dy == 0)
                angle = Math.Sign(dx) > 0 ? 0 : Math.PI;
            // Adding a quarter turn makes the axis perpendicular to the drag, so a rightward drag
            // (angle 0) turns about the Y axis and an upward drag turns about the X axis.
            angle += Math.PI / 2;
            Vector3D axis = new Vector3D(Math.Cos(angle) * 4, Math.Sin(angle) * 4, 0);
            // The rotation in radians is twice the drag length and is converted to degrees for the
            // Quaternion, so a drag of 0.1 view units turns by 0.2 rad, about 11.5°.
            double rot = Math.Sqrt(Math.Pow(dx, 2) + Math.Pow(dy, 2)) * 2;
            RotateTransform3D rotate = new RotateTransform3D(new QuaternionRotation3D(new Quaternion(axis, rot * 180 / Math.PI)));

            Matrix3D fillRotationMatrix = Matrix3D.Identity;
            fillRotationMatrix.Rotate(new Quaternion(axis, rot * 180 / Math.PI));

            for (int j = 0; j < Packages.Length; j++)
            {
                for (int i = 0; i < Packages[j].AllBlocks.Count; i++)
                {
                    if (all || Packages[j] == CurPackage)
                    {
                        Transform3DGroup tfGroup = (Packages[j].AllBlocks[i].Box as ModelVisual3D).Transform as Transform3DGroup;
                        tfGroup.Children.Add(rotate);
                        Transform3DGroup tfGroupF = (Packages[j].AllBlocks[i].WireFrame as ModelVisual3D).Transform as Transform3DGroup;
                        tfGroupF.Children.Add(rotate);
                    }
                }
                // Matrix3D.Transform on a Vector3D array rewrites the array in place, which is how
                // FillVector gets updated.
                fillRotationMatrix.Transform(Packages[j].FillVector);
            }
        }

        /// <summary>
        /// Fixed-angle turn used by the view buttons, about the X axis when zDirection is true and
        /// the Y axis otherwise. Like the drag overload, it turns every package when Rotate-all is
        /// checked and only the current one otherwise, and it rotates the fill vectors to match.
        /// </summary>
        private void Rotate(double degrees, bool zDirection)
        {
            bool complete = CbRotateAll.IsChecked.Value;
            Vector3D axis = zDirection? new Vector3D(1,0,0) : new Vector3D(0, 1, 0);
            QuaternionRotation3D rotate = new QuaternionRotation3D(new Quaternion(axis, degrees));
            
            Matrix3D fillRotationMatrix = Matrix3D.Identity;
            fillRotationMatrix.Rotate(new Quaternion(axis, degrees));

            for (int j = 0; j < Packages.Length; j++)
            {
                for (int i = 0; i < Packages[j].AllBlocks.Count; i++)
                {
                    if (complete || Packages[j] == CurPackage)
                    {
                        Transform3DGroup tfGroup = (Packages[j].AllBlocks[i].Box as ModelVisual3D).Transform as Transform3DGroup;
                        // Each group gets its own RotateTransform3D wrapping the shared rotation.
                        tfGroup.Children.Add(new RotateTransform3D(rotate));
                        Transform3DGroup tfGroupF = (Packages[j].AllBlocks[i].WireFrame as ModelVisual3D).Transform as Transform3DGroup;
                        tfGroupF.Children.Add(new RotateTransform3D(rotate));
                    }
                }
                fillRotationMatrix.Transform(Packages[j].FillVector);
            }
        }

        /// <summary>
        /// Returns the first block in CurPackage.Blocks whose box or wireframe is the visual under
        /// the pointer, or null on a miss or while nothing is loaded.
        /// </summary>
        private Block GetHitTestBlock()
        {
            if ((CurPackage == null) || (CurPackage.Blocks == null))
                return null;
            HitTestResult htr = VisualTreeHelper.HitTest(ViewPort, Mouse.GetPosition(ViewPort));
            Block result = null;
            if (htr != null)
            {
                foreach (Block block in CurPackage.Blocks)
                {
                    if ((block != null) && (htr.VisualHit.Equals(block.Box) || htr.VisualHit.Equals(block.WireFrame)))
                    {
                        result = block;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Clicking the selected block again calls its ChangeVisibility. Clicking another block
        /// moves the highlight (a wireframe 2 thicker, in green) to it and restores the previous
        /// block's thickness and FrameColor, and clicking empty space clears it. An item block also
        /// pins its statistics, and the grid is visible only while an item is pinned.
        /// </summary>
        private void Select(Block b)
        {
            if (b == mSelected && b != null)
            {
                mSelected.ChangeVisibility();
                if (mSelected.Parent is Item)
                {
                    mIsItemSelected = true;
                    ShowBlockStatistics(mSelected);
                }
            }
            else
            {
                if (mSelected != null)
                {
                    // Mirrors the +2 applied on selection; without it, repeated selections would
                    // keep changing the frame thickness.
                    mSelected.WireFrame.Thickness -= 2;
                    mSelected.WireFrame.Color = mSelected.FrameColor;
                }
                mSelected = b;
                mIsItemSelected = false;
                if (mSelected != null)
                {
                    mSelected.WireFrame.Thickness += 2;
                    mSelected.WireFrame.Color = colorSelected;

                    if (mSelected.Parent is Item)
                    {
                        mIsItemSelected = true;
                        ShowBlockStatistics(mSelected);
                    }
                }
            }
            ItemStatisticsGrid.Visibility = mIsItemSelected ? Visibility.Visible : Visibility.Collapsed;   
        }

        /// <summary>
        /// Converts a viewport pixel position into view-plane coordinates centred in the middle,
        /// with y pointing up. The height spans mImageLength, and x is scaled by height/width. For
        /// an 800×400 viewport, pixel (600, 100) gives x = 0.25·L·0.5 = 0.125·L and y = 0.25·L,
        /// where L is mImageLength.
        /// </summary>
        private Point GetActualPosition(Point p)
        {
            return new Point((p.X / ViewPort.ActualWidth - 0.5) * mImageLength
                    * ViewPort.ActualHeight / ViewPort.ActualWidth,
                (0.5 - p.Y / ViewPort.ActualHeight) * mImageLength);
        }

        /// <summary>
        /// Scales the current package's blocks about (zoomCenterX, zoomCenterY, 0) and multiplies
        /// CurPackage.Zoom by the factor, so Zoom tracks the cumulative scale that the slider
        /// shows. The scales stack in the transform groups until Reset.
        /// </summary>
        private void Zoom(double scaleValue, double zoomCenterX = 0, double zoomCenterY = 0)
        {
            if ((CurPackage == null) || (CurPackage.AllBlocks == null))
                return;
            for (int i = 0; i < CurPackage.AllBlocks.Count; i++)
            {
                Transform3DGroup tfGroup = (CurPackage.AllBlocks[i].Box as ModelVisual3D).Transform as Transform3DGroup;

                tfGroup.Children.Add(new ScaleTransform3D(scaleValue, scaleValue, scaleValue, zoomCenterX, zoomCenterY, 0.0));

                Transform3DGroup tfGroupF = (CurPackage.AllBlocks[i].WireFrame as ModelVisual3D).Transform as Transform3DGroup;
                tfGroupF.Children.Add(new ScaleTransform3D(scaleValue, scaleValue, scaleValue, zoomCenterX, zoomCenterY, 0.0));
            }
            CurPackage.Zoom *= scaleValue;
        }

        /// <summary>
        /// Applies only the ratio between the slider and the tracked zoom: moving the slider from
        /// 50 to 75 scales by 1.5 around the origin, after which Zoom is 75. Equal values mean the
        /// scaling has already been done.
        /// </summary>
        private void SlZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurPackage != null && SlZoom.Value != CurPackage.Zoom)
                Zoom(SlZoom.Value / CurPackage.Zoom);
        }
        #endregion

        #region Filter

        /// <summary>
        /// The filter and settings panels are exclusive: opening one unchecks the other, and then
        /// both panels follow their buttons' states.
        /// </summary>
        private void BtOpenFilter_Click(object sender, RoutedEventArgs e)
        {
            UpdatePanel();
            if (BtOpenFilter.IsChecked.Value)
                BtSettings.IsChecked = false;
            UpdateSettingsPanel();
        }

        private void BtSettings_Click(object sender, RoutedEventArgs e)
        {
            UpdateSettingsPanel();
            if (BtSettings.IsChecked.Value)
                BtOpenFilter.IsChecked = false;
            UpdatePanel();
        }

        private void UpdatePanel()
        {
            if (BtOpenFilter.IsChecked.Value)
            {
                FilterOverlayPanel.Visibility = Visibility.Visible;
                Overlay.Visibility = Visibility.Visible;
            }
            else
            {
                FilterOverlayPanel.Visibility = Visibility.Collapsed;
                Overlay.Visibility = Visibility.Collapsed;
            }
        }

        private void UpdateSettingsPanel()
        {
            if (BtSettings.IsChecked.Value)
            {
                if (FilterOverlaySettingsPanel != null) FilterOverlaySettingsPanel.Visibility = Visibility.Visible;
                if (OverlaySettings != null) OverlaySettings.Visibility = Visibility.Visible;
            }
            else
            {
                if (FilterOverlaySettingsPanel != null) FilterOverlaySettingsPanel.Visibility = Visibility.Collapsed;
                if (OverlaySettings != null) OverlaySettings.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Clicking the overlay behind the settings panel closes it, the same as unchecking its
        /// button.
        /// </summary>
        private void OverlaySettings_MouseDown(object sender, MouseButtonEventArgs e)
        {
            BtSettings.IsChecked = false;
            FilterOverlaySettingsPanel.Visibility = Visibility.Collapsed;
            OverlaySettings.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Clicking the overlay behind the filter panel closes it and unchecks its button.
        /// </summary>
        private void Overlay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            BtOpenFilter.IsChecked = false;
            FilterOverlayPanel.Visibility = Visibility.Collapsed;
            Overlay.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The CheckBox's Tag must hold its FilterItem; an indeterminate (null) state counts as
        /// hidden.
        /// </summary>
        private void OnFilterItemStateChanged(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            bool visible = (cb.IsChecked.HasValue) && cb.IsChecked.Value;
            FilterItem fi = cb.Tag as FilterItem;
            fi.ChangeState(visible);
        }

        ///<summary>
        /// Sets the datasources for all componenets: TreeView, Package Dropdown
        /// </summary>
        private void UpdateFilterItems()
        {
            // One PackageInfo and one name per result package, both in the result's order, so a
            // combo box index addresses the same package in both arrays.
            Packages = new PackageInfo[Data.Packages.Count];
            PackageNames = new string[Data.Packages.Count];
            for (int i = 0; i < Data.Packages.Count; i++)
            {
                Package curPackage = Data.Packages[i];
                // AddSubPackage builds each package's blocks and filter tree, and its single root
                // FilterItem becomes the top of that package's filter list.
                PackageInfo packageInfo = new PackageInfo(curPackage, true);
                Packages[i] = packageInfo;
                PackageNames[i] = packageInfo.Package.ID;

                FilterItem fi = AddSubPackage(curPackage, packageInfo, true);
                packageInfo.FilterItems.Add(fi);
            }

            //Ausgewählt wird immer das erste
            if (Packages.Length > 0)
            {
                CurPackage = Packages[PackageNumber];
                FilterItems.ItemsSource = CurPackage.FilterItems;
                CbTemplates.ItemsSource = PackageNames;
                // Changing the selection raises CbTemplates_SelectionChanged, which refreshes the
                // display for the selected package.
                CbTemplates.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Adds a new SubItem in the Filter Tab & All Blocks in the List
        /// </summary>
        /// <param name="overallPackage">pakcage for the overall statistics</param>
        /// <param name="isOuterCall">true for the outermost package, false for nested packages</param>
        private FilterItem AddSubPackage(Package curPackage, PackageInfo overallPackage, bool isOuterCall = false)
        {
            // Recursively builds the FilterItem subtree for curPackage: a Hull entry, item entries
            // grouped by ItemId, and nested package subtrees. Blocks are appended to
            // overallPackage children-first, with the package's own hull block last. So after a
            // nested call AllBlocks.Last() is that nested package's hull, and after the outer call
            // it is the outermost hull, which GetPackingOrder, GetSortedItems and Explode rely on.
            FilterItem ret = new FilterItem() { ItemName = curPackage.ID ?? curPackage.ItemId };
            // The root entry has no brush of its own; Colorize only recurses into it.
            ret.Brush = null;

            #region Package WireFrame FilterItem
            FilterItem hull = new FilterItem() { ItemName = ResultData.Hull, ParentItem = ret, TheItem = curPackage };
            ret.SubItems.Add(hull);
            hull.Brush = Brush;
            #endregion
            // Blocks of the direct children; they become the hull's SubBlocks, the tree that
            // GetHierachicallySortedItems walks.
            List<Block> mergingBlocks = new List<Block>();
            foreach (var item in curPackage.Items)
            {
                if (item is Item)
                {
                    Block b = AddItemToPackage(curPackage, overallPackage, ret, item as Item);
                    if (isOuterCall)
                    {
                        // OuterBlocks collects only the outermost package's direct children and
                        // its hull, never the content of nested packages.
                        overallPackage.OuterBlocks.Add(b);
                    }
                    mergingBlocks.Add(b);
                }
                else if (item is Package)
                {
                    var ff = AddSubPackage(item as Package, overallPackage);
                    ret.SubItems.Add(ff);
                    if (isOuterCall)
                    {
                        // The recursive call has just appended the nested package's hull last, so
                        // Last() picks that hull as the block standing for the nested package.
                        overallPackage.OuterBlocks.Add(overallPackage.AllBlocks.Last());
                    }
                    mergingBlocks.Add(overallPackage.AllBlocks.Last());
                }
            }
            // The hull block is added after all the content, which makes it the last block of this
            // package's range in AllBlocks.
            Block wireBlock = curPackage.GetBlock(hull, false);
            wireBlock.SubBlocks = mergingBlocks;
            overallPackage.AllBlocks.Add(wireBlock);
            overallPackage.ProperBlocks.Add(wireBlock);
            if (isOuterCall)
            {
                overallPackage.OuterBlocks.Add(wireBlock);
            }

            curPackage.SetBrush(Brush);
            return ret;
        }

        /// <summary>
        /// Files the item under a group entry named by its ItemId, creating the group on first use
        /// so items of the same type share one entry, and appends its block to AllBlocks. Invisible
        /// items stay out of ProperBlocks and make the error settings button visible; RefreshData
        /// compares the two counts to show the invalid-items notice.
        /// </summary>
        private Block AddItemToPackage(Package curPackage, PackageInfo overallPackage, FilterItem parent, Item curItem)
        {
            FilterItem innerParent = parent.SubItems.FirstOrDefault(a => a.ItemName == curItem.ItemId);
            if (innerParent == null)
            {
                innerParent = new FilterItem() { ItemName = curItem.ItemId };
                parent.SubItems.Add(innerParent);
            }
            FilterItem fi = new FilterItem() { ItemName = curItem.ID, ParentItem = innerParent, TheItem = curItem };

            innerParent.SubItems.Add(fi);

            Block ret = curItem.GetBlock(fi, curItem.Invisible);
            overallPackage.AllBlocks.Add(ret);
            if (!curItem.Invisible)
            {
                overallPackage.ProperBlocks.Add(ret);
            }
            else
            {
                BtErrorSettings.Visibility = Visibility.Visible;
            }

            return ret;
        }
        #endregion

        #region Colorization
        /// <summary>
        /// Färbt die Blöcke nach Auftrag, Artikeltyp oder Artikel ein
        /// </summary>
        private void Colorize()
        {
            // Nothing to colour before the first data set.
            if (Packages == null)
                return;
            // A new map on each run, shared by all packages, so an order or item type gets the
            // same colour in every package, and numbering restarts when the mode changes.
            colorContainer = new Dictionary<string, SolidColorBrush>();
            // Maps the radio buttons to the mode codes the recursive overload uses: 2 per item, 1
            // per item type, 0 per order.
            int colorType = RBItems.IsChecked.Value ? 2 : (RBItemTypes.IsChecked.Value ? 1 : 0);
            
            foreach (var package in Packages)
            {
                Colorize(package.FilterItems, colorType);
            }
            
            if (FilterItems != null)
            {
                // Clearing and reassigning ItemsSource makes the list regenerate its entries so
                // they show the new brushes.
                FilterItems.ItemsSource = null;
                FilterItems.ItemsSource = CurPackage.FilterItems;
            }
        }

        private Dictionary<string, SolidColorBrush> colorContainer;
        /// <summary>
        /// Färbt die Filtereinträge und ihre Items rekursiv ein
        /// </summary>
        /// <param name="fItems"></param>
        /// <param name="type">0: per order, 1: per item type, 2: per item</param>
        private void Colorize(IEnumerable<FilterItem> fItems, int type)
        {
            // Only Item entries receive a brush; package entries and grouping entries without
            // TheItem are recursed into.
            foreach (FilterItem fItem in fItems)
            {
                if (fItem.TheItem != null)
                {
                    if (fItem.TheItem is Item)
                    {
                        Item item = fItem.TheItem as Item;
                        SolidColorBrush newBrush = null;
                        switch (type)
                        {
                            case 0: //per order
                                if (!colorContainer.ContainsKey(item.Order.ID))
                                
                                {
                                    // A key gets the next palette slot the first time it is seen:
                                    // with three orders already mapped, a new order gets slot 3,
                                    // BlueViolet.
                                    newBrush = mAvailableColors[colorContainer.Count % mAvailableColors.Count] as SolidColorBrush;
                                    colorContainer[item.Order.ID] = newBrush;
                                }
                                else
                                {
                                    newBrush = colorContainer[item.Order.ID] as SolidColorBrush;
                                }
                                break;
                            case 1: //per item type
                                if (!colorContainer.ContainsKey(item.ItemId))
                                    
                                {
                                    newBrush = mAvailableColors[colorContainer.Count % mAvailableColors.Count] as SolidColorBrush;
                                    colorContainer[item.ItemId] = newBrush;
                                }
                                else
                                {
                                    newBrush = colorContainer[item.ItemId];
                                }
                                break;
                            case 2: // per item
                                // Per-item colours come straight from UniqueItemIndex modulo the
                                // palette size, without using the map, so index 30 gives slot 3.
                                newBrush = mAvailableColors[item.UniqueItemIndex % mAvailableColors.Count] as SolidColorBrush;
                                break;
                        }
                        fItem.Brush = newBrush;
                        item.SetBrush(newBrush);
                    }
                    else if (fItem.TheItem is Package)
                    {
                        Colorize(fItem.SubItems, type);
                    }
                }
                else
                {
                    Colorize(fItem.SubItems, type);
                }
            }
        }
        #endregion

        #region PackageData Updates
        /// <summary>
        /// Redraws the viewport and statistics for CurPackage. A running simulation is stopped
        /// first, and that handler re-enables the start button before calling back here, so the
        /// recursion ends after one level.
        /// </summary>
        private void RefreshData()
        {
            if(!BtStartPackingSimulation.IsEnabled)
                BtStopPackingSimulation_Click(this, null);

            // Iterating in reverse keeps the indices of unvisited children valid while removing;
            // only box and line visuals go, so other scene elements remain.
            for (int i = ViewPort.Children.Count - 1; i >= 0; i--)
            {
                Visual3D child = ViewPort.Children[i];
                if ((child is GeometryBoxVisual3D) ||(child is LinesVisual3D))
                {
                    ViewPort.Children.Remove(child);
                }
            }
            for (int i = 0; i < CurPackage.Blocks.Count; i++)
            {
                Block block = CurPackage.Blocks[i];
                ViewPort.Children.Add(block.Box);
                // The last entry of Blocks is the one CbOpenPackage_Click toggles, so its
                // wireframe mode follows the checkbox whenever the package is redrawn.
                if(i == CurPackage.Blocks.Count - 1)
                    block.SetWireframe(CbOpenPackage.IsChecked.Value);
                ViewPort.Children.Add(block.WireFrame);
            }

            CbShowErrors.IsChecked = CurPackage.ShowErrors;

            //Update Statistics TextBlocks
            TBPackageType.Text = CurPackage.Package.PackageTypeId;
            TBPackageClass.Text = CurPackage.Package.RequiredPacking;
            // The content weight leaves out the package's own weight; it is shown divided by 100
            // and as a share of MaxWeight. For Weight 5200, PackageWeight 200 and MaxWeight 10000
            // the texts are 50.00 and 50 percent.
            int contentWeight = CurPackage.Package.Weight - CurPackage.Package.PackageWeight;
            TBPackageWeight.Text = ((double)contentWeight/100).ToString("N2");
            TBPackageWeightLoad.Text = ((double)contentWeight/CurPackage.Package.MaxWeight).ToString("P");
            double vol = CurPackage.Package.Width * CurPackage.Package.Length * CurPackage.Package.Height;
            // The fill rate is the non-void share of the package volume: 10·20·30 = 6000 with a
            // Voidage of 1500 gives 75 percent.
            TBPackageFillRate.Text = ((vol - CurPackage.Package.Voidage) / vol).ToString("P");

            string superPackage = CurPackage.Package.EnclosingPackageId;
            // Only an empty string hides the enclosing-package row; any other value is shown as a
            // link that switches to the enclosing package.
            if (superPackage == "")
            {
                TBSuperPackageLabel.Visibility = Visibility.Collapsed;
                TBSuperPackage.Visibility = Visibility.Collapsed;
            }
            else
            {
                TBSuperPackageLabel.Visibility = Visibility.Visible;
                TBSuperPackage.Visibility = Visibility.Visible;
                TBSuperPackage.Text = "";
                TBSuperPackage.Inlines.Add(new StringToInlineConverter { Container = this }.Transform(string.Format("<Hyperlink Tag=\"{0}\" Click=\"SwitchToPackage_Click\">{0}</Hyperlink>", superPackage)));
            }
            
            // Invisible items are in AllBlocks but not in ProperBlocks, so a larger AllBlocks
            // count means the package has invisible items.
            TbInvalidItems.Visibility = CurPackage.AllBlocks.Count > CurPackage.ProperBlocks.Count ? Visibility.Visible : Visibility.Collapsed;
            FilterItems.ItemsSource = CurPackage.FilterItems;
            BtPrev.IsEnabled = PackageNumber != 0;
            // Prev and Next are disabled at the ends of the list, which keeps BtPrev_Click and
            // BtNext_Click within range.
            BtNext.IsEnabled = PackageNumber != (Packages.Length - 1);

            BtPrevItem.IsEnabled = false;
            BtNextItem.IsEnabled = false;
            BtStopPackingSimulation.IsEnabled = false;

            // The sliders take the package's stored explode values; their handlers then see equal
            // values and do not explode again.
            SlXExplode.Value = CurPackage.Explode.X;
            SlYExplode.Value = CurPackage.Explode.Y;
            SlZExplode.Value = CurPackage.Explode.Z;

            UpdatePackageContentData();
        }


        /// <summary>
        /// Fills the content list with one row per ItemId and its count, then makes the columns fit
        /// the new rows.
        /// </summary>
        private void UpdatePackageContentData()
        {
            Dictionary<string, int> packageContent = GetPackageContent(CurPackage);
            List<object> packageContentData = new List<object>();

            foreach (KeyValuePair<string, int> keyValuePair in packageContent)
            {
                packageContentData.Add(new
                {
                    ContentType = keyValuePair.Key,
                    Amount = keyValuePair.Value
                });
            }
            LVPackageContent.ItemsSource = packageContentData;
            ResizeColumns();
        }

        private void ResizeColumns()
        {
            // Setting a fixed width and then NaN forces an auto-sized GridView column to measure
            // itself again for the new content.
            foreach (GridViewColumn column in LVPackageContentGrid.Columns)
            {
                if (double.IsNaN(column.Width))
                    column.Width = column.ActualWidth;

                column.Width = double.NaN;
            }
        }

        /// <summary>
        /// Counts blocks per ItemId across all blocks of the package, including items inside nested
        /// packages and invisible ones, so ItemIds A, A, B give {A: 2, B: 1}. Every block must have
        /// a FilterItem.
        /// </summary>
        private Dictionary<string, int> GetPackageContent(PackageInfo package)
        {
            Dictionary<string, int> packageContent = new Dictionary<string, int>();
            var itemBlocks =
                package.AllBlocks.Where(x => x.FilterItem.TheItem is Item).Select(x => (x.FilterItem.TheItem as Item).ItemId);

            foreach (var uniqueItem in itemBlocks.Distinct())
            {
                packageContent[uniqueItem] = itemBlocks.Count(x => x == uniqueItem);
            }

            return packageContent;
        }

        private PackageInfo GetPackageInfo(Package package)
        {
            foreach (var packageInfo in Packages)
            {
                if (packageInfo.Package.ID == package.ID) return packageInfo;
            }

            return null;
        }

        #endregion

        #region PackageBrowsing/Selection
        /// <summary>
        /// Only the selection changes here; CbTemplates_SelectionChanged performs the switch.
        /// </summary>
        private void BtPrev_Click(object sender, RoutedEventArgs e)
        {
            CbTemplates.SelectedIndex--;
        }

        private void BtNext_Click(object sender, RoutedEventArgs e)
        {
            CbTemplates.SelectedIndex++;
        }
        private void RBSelection_Checked(object sender, RoutedEventArgs e)
        {
            Colorize();
        }

        /// <summary>
        /// Ignores indices outside Packages, such as -1 while the list has no selection. The zoom
        /// slider is synced after CurPackage changes, so its handler compares against the new
        /// package's zoom, and the camera switches to the mode this package was last shown in.
        /// </summary>
        private void CbTemplates_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //Read the package's index
            PackageNumber = CbTemplates.SelectedIndex;
            if (PackageNumber >= 0 && PackageNumber < Packages.Length)
            {
                CurPackage = Packages[PackageNumber];
                SlZoom.Value = CurPackage.Zoom;

                if(IsOrthographicCameraMode() && CurPackage.IsPerspectiveView)
                    EnablePerspectiveCamera();
                else if (!IsOrthographicCameraMode() && !CurPackage.IsPerspectiveView)
                    EnableOrthographicCamera();
                RefreshData();
            }
        }

        #endregion

        #region Item Packing
        /// <summary>
        /// Ermittelt die Packreihenfolge unter Beachtung der Mindestauflagefläche
        /// </summary>
        /// <param name="error">true, if not all items could be placed</param>
        private List<IPackableItem> GetPackingOrder(out bool error)
        {
            // Greedy order: each round takes the first remaining item, in hierarchical order, that
            // stands on the floor (Y of 0) or whose support from already placed items meets the
            // bearing threshold. When no remaining item qualifies, error is set and the list so
            // far is returned without the rest. For A on the floor, B resting fully on A and C
            // floating, the result is A, B, and error is true.
            List<IPackableItem> ret = new List<IPackableItem>();
            error = false;

            // The ordering starts from the outermost hull, the last block in AllBlocks, and walks
            // its SubBlocks.
            List<IPackableItem> items = GetHierachicallySortedItems(ConvertToDirection(CurPackage.Package.PackingDirection), CurPackage.AllBlocks.Last());
            int j = 0;
            while (items.Count > 0)
            {
                j = 0;
                for (; j < items.Count; j++)
                {
                    IPackableItem item = items[j];
                    // Support is always checked along Y, whatever packing direction the sort used.
                    if (item.Position.Y == 0 || IsBearingSurfaceOk(item, ret))
                        break;
                }

                if (j < items.Count)
                {
                    ret.Add(items[j]);
                    items.RemoveAt(j);
                }
                else
                {
                    error = true;
                    break;
                }
            }
            return ret; //only return valid stuff here
        }

        /// <summary>
        /// Flattens the block tree under startBlock into the IPackableItems behind the blocks.
        /// </summary>
        private List<IPackableItem> GetHierachicallySortedItems(Direction direction, Block startBlock)
        {
            return Enumerable.Select<Block, IPackableItem>(GetHierachicallySortedItems(direction, startBlock.SubBlocks), x => x.Parent as IPackableItem).ToList();
        }
        /// <summary>
        /// Zudem werden erst Items und kleinere Packages ins Paket eingefügt und erst dann zum nächstgroesseren paket fortgeschritten
        /// </summary>
        private List<Block> GetHierachicallySortedItems(Direction dir, List<Block> blocks)
        {
            // Works on a copy, so sorting and insertion leave the block's own SubBlocks unchanged.
            List<Block> ret = new List<Block>();
            for (int i = 0; i < blocks.Count; i++)
            {
                ret.Add(blocks[i]);
            }
            // Sorts mainly along the packing direction, breaking ties by the other axes: X as X,
            // Y, Z; Y as Y, X, Z; Z as Z, Y, X.
            switch (dir)
            {
                case Direction.X:
                    ret = ret.OrderBy(x => (x.Parent as IPackableItem).Position.X).ThenBy(x => (x.Parent as IPackableItem).Position.Y).ThenBy(x => (x.Parent as IPackableItem).Position.Z).ToList();
                    break;
                case Direction.Y:
                    ret = ret.OrderBy(x => (x.Parent as IPackableItem).Position.Y).ThenBy(x => (x.Parent as IPackableItem).Position.X).ThenBy(x => (x.Parent as IPackableItem).Position.Z).ToList();
                    break;
                case Direction.Z:
                    ret = ret.OrderBy(x => (x.Parent as IPackableItem).Position.Z).ThenBy(x => (x.Parent as IPackableItem).Position.Y).ThenBy(x => (x.Parent as IPackableItem).Position.X).ToList();
                    break;
            }

            // Each package block is followed by its own content, sorted recursively, before the
            // next sibling. Sorted siblings [I1, P, I2], with P holding [a, b], become [I1, P, a,
            // b, I2]; pos then skips the inserted run, which is already expanded.
            int pos = 0;
            while (pos < ret.Count)
            {
                if (ret[pos].Parent is Package)
                {
                    List<Block> inner = GetHierachicallySortedItems(dir, ret[pos].SubBlocks);
                    pos++;
                    ret.InsertRange(pos, inner);
                    pos += inner.Count;
                }
                else
                    pos++;
            }
            return ret;
        }

        /// <summary>
        /// Maps the package's packing dimension name to an axis: Height to Y, Length to X, Width to
        /// Z. Any other string, null included, throws.
        /// </summary>
        private Direction ConvertToDirection(string packingDirection)
        {
            switch (packingDirection)
            {
                case "Height":
                    return Direction.Y;
                case "Length":
                    return Direction.X;
                case "Width":
                    return Direction.Z;
            }
            throw new Exception("invalid packing Direction");
        }

        /// <summary>
        /// Returns the items behind all blocks except the last, the outermost hull that
        /// AddSubPackage appends last, sorted along dir with the same tie order as
        /// GetHierachicallySortedItems. Any dir other than X or Z sorts as Y. The list passed must
        /// not be empty, or the capacity blocks.Count - 1 would be negative.
        /// </summary>
        private List<IPackableItem> GetSortedItems(Direction dir, List<Block> blocks)
        {
            List<IPackableItem> l = new List<IPackableItem>(blocks.Count - 1);
            for (int i = 0; i < blocks.Count - 1; i++)
            {
                l.Add(blocks[i].Parent as IPackableItem);
            }

            if (dir == Direction.X)
            {
                return l.OrderBy(x => x.Position.X).ThenBy(x => x.Position.Y).ThenBy(x => x.Position.Z).ToList();
            }
            else if (dir == Direction.Z)
            {
                return l.OrderBy(x => x.Position.Z).ThenBy(x => x.Position.Y).ThenBy(x => x.Position.X).ToList();
            }
            else
            {
                return l.OrderBy(x => x.Position.Y).ThenBy(x => x.Position.X).ThenBy(x => x.Position.Z).ToList();
            }
        }

        /// <summary>
        /// Adds up the footprint overlap of every packed item whose top lies exactly at the item's
        /// bottom, and succeeds once the total reaches the NudBearingSurface percentage of the
        /// item's ground area. Position X with Length forms one axis and Position Z with Width the
        /// other. For a ground area of 100 at 50 percent, a support overlapping 4 × 10 gives 40,
        /// which is not enough; a second overlapping 2 × 10 brings the total to 60 and returns
        /// true. With no touching support the result is false, even at 0 percent.
        /// </summary>
        private bool IsBearingSurfaceOk(IPackableItem item, List<IPackableItem> packedItems)
        {
            double targetArea = item.GroundArea *  NudBearingSurface.Value / 100;

            double overlapArea = 0;
            for (int i = 0; i < packedItems.Count; i++)
            {
                IPackableItem packedItem = packedItems[i];

                // Check, if underlying item is situated directly under the current item
                if (packedItem.Position.Y + packedItem.Height == item.Position.Y)
                {
                    //measure the overlap distance in x-direction
                    double xRelative = packedItem.Position.X - item.Position.X;
                    // This is the 1-D overlap of two intervals along X. For example, an item at x
                    // 0 with length 10 and a support at x 6 with length 8 give xRelative 6 and
                    // overlap 10 − 6 = 4. It is capped by the shorter length, so a support
                    // fully inside the item counts only its own span.
                    double overlapX = Math.Min(xRelative > 0 ? item.Length - xRelative : packedItem.Length + xRelative, Math.Min(item.Length, packedItem.Length));
                    if (overlapX > 0)
                    {
                        //measure the overlap distance in z-direction
                        double zRelative = packedItem.Position.Z - item.Position.Z;
                        // The same interval overlap as along X, here along Z with Width as the
                        // extent.
                        double overlapZ = Math.Min(zRelative > 0 ? item.Width - zRelative : packedItem.Width + zRelative, Math.Min(item.Width, packedItem.Width));
                        if (overlapZ > 0)
                        {
                            //measure the overlap area
                            overlapArea += overlapZ * overlapX;
                            if (overlapArea >= targetArea) 
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Step mode: prepares the simulation and lets Next and Prev add or remove one item at a
        /// time.
        /// </summary>
        private void BtStartPackingSimulation_Click(object sender, RoutedEventArgs e)
        {
            if (CurPackage == null || CurPackage.PackingOrder == null)
                return;
            StartSimulation();
            BtNextItem.IsEnabled = true;
            BtPrevItem.IsEnabled = false;
            BtStopPackingSimulation.IsEnabled = true;
        }

        /// <summary>
        /// Run mode: the disabled run button marks the mode for Ia_Completed, which chains each
        /// finished animation into the next item until the order runs out or the simulation stops.
        /// </summary>
        private void BtRunPackingsimulation_Click(object sender, RoutedEventArgs e)
        {
            if (CurPackage == null || CurPackage.PackingOrder == null)
                return;
            StartSimulation();
            BtRunPackingsimulation.IsEnabled = false;
            BtStartPackingSimulation.IsEnabled = false;
            BtNextItem.IsEnabled = false;
            BtPrevItem.IsEnabled = false;
            BtStopPackingSimulation.IsEnabled = true;
            AddNextItemToSimulation(new Duration(TimeSpan.FromSeconds(2)), true);
        }

        private void StartSimulation()
        {
            // The order is cached per package and recomputed only when it is missing or the
            // bearing threshold has changed since it was computed.
            if (CurPackage.PackingOrder == null || NudBearingSurface.Value != CurPackage.MinBearingSurface)
            {
                bool error;
                CurPackage.PackingOrder = GetPackingOrder(out error);
                CurPackage.MinBearingSurface = NudBearingSurface.Value;
            }


            // Clears all boxes and lines and then shows only the last block of CurPackage.Blocks,
            // so the items animate into an otherwise empty scene.
            for (int i = ViewPort.Children.Count - 1; i >= 0; i--)
            {
                Visual3D child = ViewPort.Children[i];
                if ((child is GeometryBoxVisual3D) || (child is LinesVisual3D))
                {
                    ViewPort.Children.Remove(child);
                }
            }
            Block b = CurPackage.Blocks.Last();
            ViewPort.Children.Add(b.Box);
            ViewPort.Children.Add(b.WireFrame);
            PackingOrderNumber = 0;
        }

        private void BtNextItem_Click(object sender, RoutedEventArgs e)
        {
            AddNextItemToSimulation(new Duration(TimeSpan.FromSeconds(2)));
            BtPrevItem.IsEnabled = true;
            // Next is disabled once every entry of the order has been added.
            if (PackingOrderNumber == CurPackage.PackingOrder.Count)
                BtNextItem.IsEnabled = false;
        }

        private void AddNextItemToSimulation(Duration duration, bool addFollowingItems = false)
        {
            if (CurPackage != null && CurPackage.PackingOrder != null)
            {
                // The counter advances before the presence check, so a block already in the
                // viewport is skipped but still counted. Callers keep PackingOrderNumber below the
                // order's count.
                Block block = CurPackage.PackingOrder[PackingOrderNumber++].GetBlock();
                if (ViewPort.Children.Contains(block.Box))
                    return;
                // Inserted at the front of the children, for the reason given where the simulation
                // is stopped.
                ViewPort.Children.Insert(0, block.Box);
                ViewPort.Children.Insert(0, block.WireFrame);
                // The box and the wireframe share one translation, so the same three animations
                // move both.
                TranslateTransform3D trans = new TranslateTransform3D(0, 0, 0);
                Transform3DGroup tfGroup = block.Box.Transform as Transform3DGroup;
                Transform3DGroup tfGroupW = block.WireFrame.Transform as Transform3DGroup;
                tfGroup.Children.Add(trans);
                tfGroupW.Children.Add(trans);

                // Each axis animates from the fill vector times SimulationDistance down to 0 over
                // the duration and holds 0 at the end, so the item slides into place along the
                // fill direction. For FillVector[0] = (0, 1, 0) it starts 1.5 units along Y.
                var animX = new DoubleAnimation(CurPackage.FillVector[0].X * SimulationDistance, 0, duration) { FillBehavior = FillBehavior.HoldEnd, AccelerationRatio = 0.8, DecelerationRatio = 0.1 };
                var animY = new DoubleAnimation(CurPackage.FillVector[0].Y * SimulationDistance, 0, duration) { FillBehavior = FillBehavior.HoldEnd, AccelerationRatio = 0.8, DecelerationRatio = 0.1 };
                var animZ = new DoubleAnimation(CurPackage.FillVector[0].Z * SimulationDistance, 0, duration) { FillBehavior = FillBehavior.HoldEnd, AccelerationRatio = 0.8, DecelerationRatio = 0.1 };

                // Only the X animation signals completion, so each item triggers the next one
                // exactly once.
                if (addFollowingItems)
                {
                    animX.Completed += Ia_Completed;
                }
                trans.BeginAnimation(TranslateTransform3D.OffsetXProperty, animX);
                trans.BeginAnimation(TranslateTransform3D.OffsetYProperty, animY);
                trans.BeginAnimation(TranslateTransform3D.OffsetZProperty, animZ);
            }
        }

        /// <summary>
        /// Continues only while the run button is disabled; stopping re-enables it, which ends the
        /// chain at the next completion. When the order runs out, both start buttons are enabled
        /// again.
        /// </summary>
        private void Ia_Completed(object sender, EventArgs e)
        {
            if (!BtRunPackingsimulation.IsEnabled)
            {
                if (PackingOrderNumber < CurPackage.PackingOrder.Count && PackingOrderNumber >= 0)
                    AddNextItemToSimulation(new Duration(TimeSpan.FromSeconds(2)), true);
                else
                {
                    BtRunPackingsimulation.IsEnabled = true;
                    BtStartPackingSimulation.IsEnabled = true;
                }
            }
        }

        private void BtPrevItem_Click(object sender, RoutedEventArgs e)
        {
            if (CurPackage != null && CurPackage.PackingOrder != null)
            {
                // Undoes the last step by moving the counter back and removing that item's box and
                // wireframe.
                Block block = CurPackage.PackingOrder[--PackingOrderNumber].GetBlock();
                ViewPort.Children.Remove(block.Box);
                ViewPort.Children.Remove(block.WireFrame);
            }
            BtNextItem.IsEnabled = true;
            // Prev is disabled once no added item is left to remove.
            if (PackingOrderNumber == 0)
                BtPrevItem.IsEnabled = false;
        }

        /// <summary>
        /// Ends either mode: it re-enables the start buttons, lets Reset replace the transform
        /// groups of the package's blocks, redraws the full package through RefreshData and
        /// reapplies the default tilt.
        /// </summary>
        private void BtStopPackingSimulation_Click(object sender, RoutedEventArgs e)
        {
            BtNextItem.IsEnabled = false;
            BtPrevItem.IsEnabled = false;
            BtRunPackingsimulation.IsEnabled = true;
            BtStartPackingSimulation.IsEnabled = true;
            BtStopPackingSimulation.IsEnabled = false;

            Reset();
            for (int i = PackingOrderNumber; i < CurPackage.PackingOrder.Count; i++)
            {
                Block block = CurPackage.PackingOrder[i].GetBlock();
                //Add as high up in the visual tree as possible to prevent bugs when
                //the mouse position is recognized on invalid blocks...
                ViewPort.Children.Insert(0, block.Box);
                ViewPort.Children.Insert(0, block.WireFrame);
            }
            RefreshData();
            Rotate(View, View, false);//Normal symmetric alignment... -0.1/-0.1 might run into problems for certain angles

        }
        #region Explode

        /// <summary>
        /// Spreads items along dir in layers: items at position 0 keep offset 0, and each further
        /// distinct position gets one minDist more than the layer before, with the outermost hull
        /// taking the last layer's offset. Positions 0, 0, 5, 5, 12 with minDist 2 give offsets 0,
        /// 0, 2, 2, 4 and a hull offset of 4. The layering relies on the ascending order from
        /// GetSortedItems.
        /// </summary>
        private void Explode(Direction dir, double minDist)
        {
            List<IPackableItem> itemList = GetSortedItems(dir, CurPackage.AllBlocks);
            int startPos = -1;
            double totDist = 0;
            double lastPos = 0;
            for (int i = 0; i < itemList.Count; i++)
            {
                IPackableItem item = itemList[i];
                if (startPos == -1)
                {
                    if (item.GetPosition(dir) == 0)
                        item.GetBlock().SetExplosion(dir, 0);
                    else
                    {
                        startPos = i;
                        lastPos = item.GetPosition(dir);
                        totDist = minDist;
                    }
                }
                else if (item.GetPosition(dir) != lastPos)
                {
                    for (; startPos < i; startPos++)
                    {
                        itemList[startPos].GetBlock().SetExplosion(dir, totDist);
                    }
                    totDist += minDist;
                    lastPos = item.GetPosition(dir);

                }
            }
            if (startPos != -1)
            {
                for (; startPos < itemList.Count; startPos++)
                {
                    itemList[startPos].GetBlock().SetExplosion(dir, totDist);
                }
                // When every item sits at position 0, this branch is skipped and the hull's offset
                // is left as it was.
                CurPackage.AllBlocks.Last().SetExplosion(dir, totDist);
            }
        }

        private void CbOpenPackage_Click(object sender, RoutedEventArgs e)
        {
            if (CurPackage != null && CurPackage.Blocks != null)
                CurPackage.Blocks.Last().SetWireframe(CbOpenPackage.IsChecked.Value);
        }

        /// <summary>
        /// The slider value is a fraction of MaxPackageLength, and the layer spacing is their
        /// product. The equality check skips re-exploding when the slider is only being synced to
        /// the stored value. With Explode-all checked, Y and Z follow X through their own handlers.
        /// </summary>
        private void SlXExplode_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurPackage == null)
                return;
            if (CurPackage.Explode.X != SlXExplode.Value)
            {
                CurPackage.Explode = new Point3D(SlXExplode.Value, CurPackage.Explode.Y, CurPackage.Explode.Z);
                Explode(Direction.X, SlXExplode.Value * CurPackage.MaxPackageLength);
            }

            if (CbExplodeAll.IsChecked.Value)
            {
                SlYExplode.Value = SlXExplode.Value;
                SlZExplode.Value = SlXExplode.Value;
            }


        }
        /// <summary>
        /// Works like the X slider, for the Y axis and without the explode-all link.
        /// </summary>
        private void SlYExplode_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurPackage == null)
                return;
            if (CurPackage.Explode.Y != SlYExplode.Value)
            {
                CurPackage.Explode = new Point3D(CurPackage.Explode.X, SlYExplode.Value, CurPackage.Explode.Z);
                Explode(Direction.Y, SlYExplode.Value * CurPackage.MaxPackageLength);
            }


        }
        private void SlZExplode_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (CurPackage == null)
                return;
            if (CurPackage.Explode.Z != SlZExplode.Value)
            {
                CurPackage.Explode = new Point3D(CurPackage.Explode.X, CurPackage.Explode.Y, SlZExplode.Value);
                Explode(Direction.Z, SlZExplode.Value * CurPackage.MaxPackageLength);
            }

        }

        /// <summary>
        /// Turning Rotate-all on strips every package's rotations and reapplies the default tilt,
        /// which Rotate now applies to all packages.
        /// </summary>
        private void CbRotateAll_Click(object sender, RoutedEventArgs e)
        {
            if (CbRotateAll.IsChecked.Value)
            {
                ResetAllRotations();
                Rotate(View, View, false);
            }
        }

        /// <summary>
        /// Removes only rotation transforms, keeping pans, zooms and translations, and resets each
        /// package's fill vector. Rotations are collected first because a collection cannot be
        /// changed while it is being enumerated.
        /// </summary>
        private void ResetAllRotations()
        {
            foreach (var item in Packages)
            {
                for (int i = 0; i < item.AllBlocks.Count; i++)
                {
                    Block block = item.AllBlocks[i];
                    Transform3DGroup boxTransforms = (block.Box as ModelVisual3D).Transform as Transform3DGroup;
                    List<Transform3D> rotations = new List<Transform3D>();
                    foreach (Transform3D boxTransform in boxTransforms.Children)
                        if (boxTransform is RotateTransform3D)
                            rotations.Add(boxTransform);
                    foreach (var boxTransform in rotations) boxTransforms.Children.Remove(boxTransform);

                    boxTransforms = (block.WireFrame as ModelVisual3D).Transform as Transform3DGroup;
                    rotations = new List<Transform3D>();
                    foreach (Transform3D boxTransform in boxTransforms.Children)
                        if (boxTransform is RotateTransform3D)
                            rotations.Add(boxTransform);
                    foreach (var boxTransform in rotations) boxTransforms.Children.Remove(boxTransform);

                }
                item.ResetFillVector();
            }
        }
        #endregion

        #region OverlayData


        /// <summary>
        /// The four overlay toggles are exclusive: checking one unchecks the other three, and then
        /// every panel follows its button.
        /// </summary>
        private void BtSimulation_Click(object sender, RoutedEventArgs e)
        {
            UpdateSimulationPanel();
            if (BtSimulation.IsChecked.Value)
            {
                BtExplode.IsChecked = false;
                BtErrorSettings.IsChecked = false;
                BtPerspective.IsChecked = false;
            }
            UpdateExplodePanel();
            UpdateErrorSettingsPanel();
            UpdatePerspectivePanel();
        }

        private void BtExplode_Click(object sender, RoutedEventArgs e)
        {
            UpdateExplodePanel();
            if (BtExplode.IsChecked.Value)
            {
                BtSimulation.IsChecked = false;
                BtErrorSettings.IsChecked = false;
                BtPerspective.IsChecked = false;
            }
            UpdateSimulationPanel();
            UpdateErrorSettingsPanel();
            UpdatePerspectivePanel();
        }

        private void BtPerspective_Click(object sender, RoutedEventArgs e)
        {
            UpdatePerspectivePanel();
            if (BtPerspective.IsChecked.Value)
            {
                BtSimulation.IsChecked = false;
                BtExplode.IsChecked = false;
                BtErrorSettings.IsChecked = false;
            }
            UpdateSimulationPanel();
            UpdateExplodePanel();
            UpdateErrorSettingsPanel();
        }

        private void BtErrorSettings_Click(object sender, RoutedEventArgs e)
        {
            UpdateErrorSettingsPanel();
            if (BtErrorSettings.IsChecked.Value)
            {
                BtSimulation.IsChecked = false;
                BtExplode.IsChecked = false;
                BtPerspective.IsChecked = false;
            }
            UpdateSimulationPanel();
            UpdateExplodePanel();
            UpdatePerspectivePanel();
        }

        private void UpdateSimulationPanel()
        {
            if (BtSimulation.IsChecked.Value)
            {
                SimulationOverlayPanel.Visibility = Visibility.Visible;
            }
            else
            {
                SimulationOverlayPanel.Visibility = Visibility.Collapsed;
            }
        }
        private void UpdateExplodePanel()
        {
            if (BtExplode.IsChecked.Value)
            {
                ExplodeOverlayPanel.Visibility = Visibility.Visible;
            }
            else
            {
                ExplodeOverlayPanel.Visibility = Visibility.Collapsed;
            }
        }

        private void UpdatePerspectivePanel()
        {
            if (BtPerspective.IsChecked.Value)
            {
                PerspectiveOverlayPanel.Visibility = Visibility.Visible;
            }
            else
            {
                PerspectiveOverlayPanel.Visibility = Visibility.Collapsed;
            }
        }

        private void UpdateErrorSettingsPanel()
        {
            if (BtErrorSettings.IsChecked.Value)
            {
                ErrorSettingsOverlayPanel.Visibility = Visibility.Visible;
            }
            else
            {
                ErrorSettingsOverlayPanel.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// With the apply-to-all box checked every package takes the new error display setting,
        /// otherwise only the current one; RefreshData then redraws with it.
        /// </summary>
        private void CbShowErrors_Click(object sender, RoutedEventArgs e)
        {
            if (CbSetAllErrors.IsChecked.Value)
            {
                foreach(var package in Packages)
                {
                    package.SetShowErrors(CbShowErrors.IsChecked.Value);
                }
            }
            else
            CurPackage.SetShowErrors(CbShowErrors.IsChecked.Value);
            RefreshData();
        }
        #endregion

        /// <summary>
        /// Replaces the camera with a perspective one at (0, 0, 10) looking down -Z with a 12°
        /// field of view. It records the mode on CurPackage, which must not be null, so the package
        /// is shown the same way when revisited.
        /// </summary>
        private void EnablePerspectiveCamera()
        {
            PerspectiveCamera cam = new PerspectiveCamera();
            cam.FarPlaneDistance = 50;
            cam.NearPlaneDistance = 1;
            cam.LookDirection = new Vector3D(0, 0, -10);
            cam.UpDirection = new Vector3D(0, 1, 0);
            cam.Position = new Point3D(0, 0, 10);
            cam.FieldOfView = 12;
            ViewPort.Camera = cam;
            CurPackage.IsPerspectiveView = true;
        }

        /// <summary>
        /// Orthographic counterpart at the same position and direction, used by the fixed views,
        /// where drag rotation is disabled.
        /// </summary>
        private void EnableOrthographicCamera()
        {
            OrthographicCamera cam = new OrthographicCamera();
            cam.UpDirection = new Vector3D(0, 1, 0);
            cam.Position = new Point3D(-0, 0, 10);
            cam.LookDirection = new Vector3D(0, 0, -10);
            ViewPort.Camera = cam;
            CurPackage.IsPerspectiveView = false;
        }

        /// <summary>
        /// The current mode is read from the camera type; selection compares it against the
        /// package's stored flag.
        /// </summary>
        private bool IsOrthographicCameraMode()
        {
            return ViewPort.Camera is OrthographicCamera;
        }
    }

    
}
