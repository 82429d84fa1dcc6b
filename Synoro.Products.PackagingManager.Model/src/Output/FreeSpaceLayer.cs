using System;
using System.Collections.Generic;
using System.Linq;
using Synoro.Products.PackagingManager.Model.Input;
using System.Runtime.Serialization;

namespace Synoro.Products.PackagingManager.Model.Output
{
    /// <summary>
    /// Fragments here are split so that they never overlap. Occupied holds ground covered by items
    /// on this layer or by items that cannot carry others; Empty holds ground that cannot take
    /// items at this level.
    /// </summary>
    [DataContract]
    public class FreeSpaceLayer
    {
        #region Member Variables

        private List<Rectangle> mOccupiedOrEmpty;
        private long mArea;

        #endregion

        #region Properties

        [DataMember]
        public int Z { get; set; }
        [DataMember]
        public int Height { get; set; }
        [DataMember]
        public Rectangle PackageArea { get; set; }
        [DataMember]
        public List<Rectangle> Occupied { get; set; }
        [DataMember]
        public List<Rectangle> Empty { get; set; }
        public long Area
        {
            get
            {
                // Int32.MinValue marks the cached free area as stale, see SetDirty. Free area is
                // the package area minus every occupied and empty fragment, so fragments must
                // never overlap or the result counts some space twice.
                if (mArea == Int32.MinValue)
                {
                    mArea = PackageArea.Area;
                    for (int i = 0; i < OccupiedOrEmpty.Count; i++)
                    {
                        mArea -= OccupiedOrEmpty[i].Area;
                    }
                }
                return mArea;
            }
        }

        public List<Rectangle> OccupiedOrEmpty
        {
            get
            {
                // The combined list is built lazily and cached. Any code that adds to or removes
                // from Occupied or Empty must reset it, either through SetDirty or by setting it
                // to null.
                if (mOccupiedOrEmpty == null)
                {
                    mOccupiedOrEmpty = new List<Rectangle>(Occupied);
                    mOccupiedOrEmpty.AddRange(Empty);
                }
                return mOccupiedOrEmpty;
            }
        }
        #endregion

        #region Constructors

        public FreeSpaceLayer(int height, int z = 0)
        {
            Height = height;
            Z = z;
            Occupied = new List<Rectangle>();
            Empty = new List<Rectangle>();
            SetDirty();
        }

        public FreeSpaceLayer(PackageType p)
            : this(p.Height, 0)
        {
            PackageArea = new Rectangle(0, 0, p.Length, p.Width);
        }

        /// <summary>
        /// Parameterless constructor used by data contract deserialization; the lists and
        /// PackageArea stay unset until members are read.
        /// </summary>
        public FreeSpaceLayer()
        {
            SetDirty();
        }

        /// <summary>
        /// Deep copy: every fragment is copied so changing the copy never changes the source layer.
        /// </summary>
        public FreeSpaceLayer(FreeSpaceLayer f)
            : this(f.Height, f.Z)
        {
            PackageArea = new Rectangle(f.PackageArea);
            Occupied = new List<Rectangle>(f.Occupied.Count);
            for (int i = 0; i < f.Occupied.Count; i++)
            {
                Occupied.Add(f.Occupied[i].Copy());
            }
            Empty = new List<Rectangle>(f.Empty.Count);
            for (int i = 0; i < f.Empty.Count; i++)
            {
                Empty.Add(f.Empty[i].Copy());
            }
            SetDirty();
        }

        public FreeSpaceLayer Copy()
        {
            return new FreeSpaceLayer(this);
        }

        #endregion

        #region Load and Unload Methods

        /// <summary>
        /// Records an item whose footprint starts at its location and spans its length along X and
        /// its width along Y.
        /// </summary>
        public void AddItem(Solution s, IAssignableElement item)
        {

            int x1 = item.Location.X;
            int y1 = item.Location.Y;
            int x2 = item.Location.X + item.GetLength(s);
            int y2 = item.Location.Y + item.GetWidth(s);

            Rectangle gr = new Rectangle(x1, y1, x2, y2);





            // An item standing on this layer blocks its footprint.
            if (item.Location.Z == Z)
            {
                AddItemToArea(gr, Occupied);
            }
            //new item has been inserted above the active layer. We need to verify to which extend the zon e becomes occupied. Is the item stackable at all? If so, how much of its ZON is free for other items to be added, if ZON is unlimited,
            //required gap between the top of the item and the next floor will be taken into consideration.
            else if (item.Location.Z + item.GetHeight(s) == Z)
            {
                // An item ending at this level that allows stacking leaves its stackable top,
                // centred in its footprint, usable above. Only that centre is removed from Empty;
                // the margin is not added to Occupied. Example: length 100, stackable length 80
                // gives a 10 unit margin on each side.
                if (item.AllowsStackingAbove(s).Value)
                {
                    int reduceX = (item.GetLength(s) - item.GetStackableLength(s)) / 2;
                    int reduceY = (item.GetWidth(s) - item.GetStackableWidth(s)) / 2;
                    gr.X1 += reduceX;
                    gr.X2 -= reduceX;
                    gr.Y1 += reduceY;
                    gr.Y2 -= reduceY;
                    RemoveItemFromArea(gr, Empty);
                }
                else
                {
                    RemoveItemFromArea(gr, Empty);
                    AddItemToArea(gr, Occupied);
                }
            }
            else
            {
                // An item crossing this level through its height blocks the whole footprint.
                RemoveItemFromArea(gr, Empty);
                AddItemToArea(gr, Occupied);
            }
        }

        /// <summary>
        /// Reverses AddItem. When a lower layer is given, its empty ground under the footprint
        /// becomes empty here again before the footprint leaves Occupied.
        /// </summary>
        public void RemoveItem(Solution s, IAssignableElement item, FreeSpaceLayer lowerLayerToCopy = null)
        {
            int x1 = item.Location.X;
            int y1 = item.Location.Y;
            int x2 = item.Location.X + item.GetLength(s);
            int y2 = item.Location.Y + item.GetWidth(s);

            Rectangle gr = new Rectangle(x1, y1, x2, y2);

            if (item.Location.Z == Z)
            {
                if (lowerLayerToCopy != null)
                {
                    List<Rectangle> extend = GetAreaWithinRectangle(gr, lowerLayerToCopy.Empty);
                    for (int i = 0; i < extend.Count; i++)
                    {
                        AddItemToArea(extend[i], Empty);
                    }
                }
                RemoveItemFromArea(gr, Occupied);

            }
            //Item has been removed from the active layer. Check if it has been stacked on a lower layer before. Then we have to restore the free space above the support of this item.
            else if (item.Location.Z + item.GetHeight(s) == Z)
            {
                // Gives back the stackable top centre added by AddItem, using the same rounding of
                // the margin so both sides match.
                if (item.AllowsStackingAbove(s).Value)
                {
                    int reduceX = (item.GetLength(s) - item.GetStackableLength(s)) / 2;
                    int reduceY = (item.GetWidth(s) - item.GetStackableWidth(s)) / 2;
                    gr.X1 += reduceX;
                    gr.X2 -= reduceX;
                    gr.Y1 += reduceY;
                    gr.Y2 -= reduceY;
                    AddItemToArea(gr, Empty);

                }
                else
                {
                    RemoveItemFromArea(gr, Occupied);
                    AddItemToArea(gr, Empty);
                }
            }
            else
            {
                RemoveItemFromArea(gr, Occupied);
                AddItemToArea(gr, Empty);
            }
        }

        /// <summary>
        /// if the given rectangle intersects with any of the area fragments, we cut out the intersection part. What remains can be added to the list without intersection
        /// </summary>
        /// <param name="r"></param>
        /// <param name="area"></param>
        public void AddItemToArea(Rectangle r, List<Rectangle> area, bool setDirty = true)
        {
            if (!AddItemToExistingArea(r, area))
            {
                area.Add(r);
            }
            if (setDirty)
            {
                SetDirty();
            }

        }

        /// <summary>
        /// Returns true as soon as one fragment takes in the rectangle; the first match wins and
        /// the rest are not tried.
        /// </summary>
        private bool AddItemToExistingArea(Rectangle r, List<Rectangle> area)
        {
            for (int i = 0; i < area.Count; i++)
            {
                if (area[i].AddRectangle(r))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// if the given rectangle intersects with any of the area fragments, we cut out the intersection part. What remains can be added to the list without intersection
        /// </summary>
        /// <param name="r"></param>
        /// <param name="area"></param>
        public void RemoveItemFromArea(Rectangle r, List<Rectangle> area, bool setDirty = true)
        {
            List<int> indexToRemove = new List<int>();
            // The count is taken before the loop because AddFragmentsAfterRemoval appends the
            // remaining pieces to the same list, and those must not be tested again. Indexes are
            // removed from highest to lowest so earlier indexes stay valid.
            for (int i = area.Count, k = 0; k < i; k++)
            {
                if (area[k].AddFragmentsAfterRemoval(r, ref area))
                {
                    indexToRemove.Add(k);
                }
            }

            for (int i = indexToRemove.Count - 1; i >= 0; i--)
            {
                area.RemoveAt(indexToRemove[i]);
            }
            if (setDirty)
            {
                SetDirty();
            }
        }

        /// <summary>
        /// Moves all occupied and empty fragments in the Free Space Layer by a given amount in x and y direction. If a fragment is crossing a border of the FSL, it will be split up.
        /// By design, all fragments are within the boundaries of the FSL, so the fragment won't become too big, after it has been "cut" in two pieces.
        /// </summary>
        /// <param name="moveX"></param>
        /// <param name="moveY"></param>
        public void MoveAllItems(int moveX, int moveY)
        {
            bool changed = false;
            List<Rectangle> toUse = Occupied;
            int occCount = Occupied.Count;
            // The list is filled from Occupied and then Empty in that order, so once the index
            // reaches the old Occupied count the split pieces belong in Empty. The bound is read
            // on each pass, but fragments added while iterating go into Occupied or Empty, not
            // into this cached list.
            for (int i = 0; i < OccupiedOrEmpty.Count; i++)
            {
                if (i == occCount)
                {
                    toUse = Empty;
                }
                Rectangle r = OccupiedOrEmpty[i];
                long volume = r.Area;

                // move the rectangle's coordinates that they are within the FSL boundaries again. Apply this to left/bottom and to right/top.
                r.X1 = ((r.X1 + moveX + PackageArea.X2) % PackageArea.X2);
                // X2 is an exclusive end, so it is wrapped as (v - 1) % W + 1 and lands in 1..W
                // instead of 0..W-1. Example: W = 100, X2 = 90, moveX = 10 gives ((90 + 10 + 99) %
                // 100) + 1 = 100, not 0. The added PackageArea.X2 keeps a negative shift from
                // giving a negative remainder, for shifts down to minus the package length.
                r.X2 = ((r.X2 + moveX + PackageArea.X2 - 1) % PackageArea.X2) + 1;
                r.Y1 = ((r.Y1 + moveY + PackageArea.Y2) % PackageArea.Y2);
                r.Y2 = ((r.Y2 + moveY + PackageArea.Y2 - 1) % PackageArea.Y2) + 1;
                // Equal ends after wrapping mean the fragment spanned the full length, so it is
                // reset to cover the whole axis rather than collapse to zero width.
                if (r.X1 == r.X2)
                {
                    r.X1 = 0;
                    r.X2 = PackageArea.X2;
                }
                if (r.Y1 == r.Y2)
                {
                    r.Y1 = 0;
                    r.Y2 = PackageArea.Y2;
                }
                // A start past the end means the fragment now crosses the package border and wraps
                // around. The part near the origin is added as a new fragment and the original is
                // clipped at the far border.
                if (r.X1 > r.X2)
                {
                    changed = true;
                    // Wrapping on both axes splits the fragment into four corner pieces: three are
                    // added and the original keeps the upper-right corner.
                    if (r.Y1 > r.Y2)
                    {
                        toUse.Add(new Rectangle(0, 0, r.X2, r.Y2));
                        volume -= toUse.Last().Area;
                        toUse.Add(new Rectangle(0, r.Y1, r.X2, PackageArea.Y2));
                        volume -= toUse.Last().Area;
                        toUse.Add(new Rectangle(r.X1, 0, PackageArea.X2, r.Y2));
                        volume -= toUse.Last().Area;
                        r.X2 = PackageArea.X2;
                        r.Y2 = PackageArea.Y2;
                    }
                    else
                    {
                        toUse.Add(new Rectangle(0, r.Y1, r.X2, r.Y2));
                        volume -= toUse.Last().Area;
                        r.X2 = PackageArea.X2;
                    }
                }
                else if (r.Y1 > r.Y2)
                {
                    changed = true;
                    toUse.Add(new Rectangle(r.X1, 0, r.X2, r.Y2));
                    volume -= toUse.Last().Area;
                    r.Y2 = PackageArea.Y2;
                }
            }
            // Split pieces were added to Occupied or Empty directly, so the cached combined list
            // is dropped to pick them up. Moving in place needs no reset because the same objects
            // are shared.
            if (changed)
            {
                mOccupiedOrEmpty = null;
            }
        }

        /// <summary>
        /// Moves what lies inside 'from' by the offset between the two lower-left corners. Unless
        /// this is floor space, the target ground not already covered by 'from' is taken out of
        /// Empty before moving, and the part of 'from' left behind becomes Empty afterwards.
        /// </summary>
        public void MoveStack(Rectangle from, Rectangle to, bool floorSpace)
        {
            int moveX = to.X1 - from.X1;
            int moveY = to.Y1 - from.Y1;
            if (!floorSpace)
            {
                List<Rectangle> l = new List<Rectangle> { to };
                RemoveItemFromArea(from, l, false);
                for (int i = 0; i < l.Count; i++)
                {
                    RemoveItemFromArea(l[i], Empty, false);
                }
                mOccupiedOrEmpty = null;
            }
            MoveItemsInArea(from, moveX, moveY, Empty);
            MoveItemsInArea(from, moveX, moveY, Occupied);
            
            if (!floorSpace)
            {
                List<Rectangle> l = new List<Rectangle> { from };
                RemoveItemFromArea(to, l, false);
                for (int i = 0; i < l.Count; i++)
                {
                    AddItemToArea(l[i], Empty, false);
                }
                SetDirty();
            }
        }

        private void MoveItemsInArea(Rectangle area, int moveX, int moveY, List<Rectangle> list)
        {
            // Only fragments present at the start are checked, so split pieces appended during the
            // loop are not moved again. Fragments partly inside the area are cut into strips
            // above, below, left and right of the overlap, and only the overlap moves.
            int end = list.Count;
            List<Rectangle> toRem = new List<Rectangle>();
            for (int i = 0; i < end; i++)
            {
                Rectangle r = list[i];
                // A null intersection means the fragment and the area do not overlap.
                Rectangle cross = r.Intersection(area);
                if (cross != null)
                {
                    if (cross.Area == r.Area)
                    {
                        r.Move(moveX, moveY);
                    }
                    else
                    {
                        toRem.Add(r);
                        if (r.Y1 != cross.Y1) // area under cross area
                        {
                            list.Add(new Rectangle(r.X1, r.Y1, r.X2, cross.Y1));
                        }
                        if (r.Y2 != cross.Y2) // area over cross area
                        {
                            list.Add(new Rectangle(r.X1, cross.Y2, r.X2, r.Y2));
                        }
                        if (r.X1 != cross.X1) // area left of cross area
                        {
                            list.Add(new Rectangle(r.X1, cross.Y1, cross.X1, cross.Y2));
                        }
                        if (r.X2 != cross.X2) // area right of cross area
                        {
                            list.Add(new Rectangle(cross.X2, cross.Y1, r.X2, cross.Y2));
                        }
                        cross.Move(moveX, moveY);
                        list.Add(cross);
                        mOccupiedOrEmpty = null;
                    }
                }
            }
            for (int i = 0; i < toRem.Count; i++)
            {
                list.Remove(toRem[i]);
            }
        }


        private List<Rectangle> GetAreaWithinRectangle(Rectangle r, List<Rectangle> area)
        {
            List<Rectangle> extend = new List<Rectangle>();
            for (int j = 0; j < area.Count; j++)
            {
                Rectangle f = area[j].Intersection(r);
                if (f != null)
                {
                    extend.Add(f);
                }
            }
            return extend;
        }
        #endregion

        #region Public methods



        /// <summary>
        /// Not called within this class.
        /// </summary>
        private bool IsInsidePackageArea(Rectangle r)
        {
            return PackageArea.Contains(r);
        }

        /// <summary>
        /// Checks if the given item can be loaded at the given location. The location is the start of an item's space which is the maximum left-lower-front corner, where the item can be loaded completely (and touching other items, if required).
        /// </summary>
        /// <param name="length"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="loc"></param>
        /// <returns></returns>
        public bool CanInsertItem(int length, int width, int height, Location loc, List<Rectangle> obstacles = null)
        {
            // check if the height of the object fits into the layer
            if (height > this.Height)
            {
                return false;
            }

            // check if the given z-location is within the layer height
            if (loc.Z != Z)
            {
                return false;
            }
            // Without explicit obstacles every occupied and empty fragment of this layer blocks
            // the item.
            if (obstacles == null)
            {
                obstacles = OccupiedOrEmpty;
            }
            Rectangle item = new Rectangle(loc.X, loc.Y, loc.X + length, loc.Y + width);
            // check if gross ground area of item fits into the layer
            if (item.Y2 <= PackageArea.Y2 && item.X2 <= PackageArea.X2)
            {

                for (int i = 0; i < obstacles.Count; i++)
                {
                    if (obstacles[i].Intersects(item, 0, 0))
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks if an item can be loaded into the given layer and assigns a location accordingly.
        /// </summary>
        /// <param name="length"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="isStackable"></param>
        /// <param name="loc"></param>
        /// <returns></returns>
        public bool CanInsertItem(int length, int width, int height, bool isStackable, out Location loc, List<Rectangle> obstacles = null)
        {

            loc = new Location(-1, -1, Z);
            // Items that cannot carry stacking are placed only on the floor layer, Z = 0.
            if (!isStackable && Z > 0)
            {
                return false;
            }
            if (obstacles == null)
            {
                obstacles = OccupiedOrEmpty;
            }
            // check if the height of the object fits into the layer
            if (height > this.Height)
            {
                return false;
            }

            Rectangle item = new Rectangle(0, 0, length, width);

            // Scans row by row from the origin. Each collision jumps past the colliding obstacle
            // in X, and a full row moves up to the lowest obstacle top above the current row
            // start. The first free spot is returned.
            while (item.Y2 <= PackageArea.Y2)
            {
                while (item.X2 <= PackageArea.X2)
                {
                    if (!JumpInXDirection(ref item, obstacles))
                    {

                        loc.X = item.X1;
                        loc.Y = item.Y1;
                        return true;
                    }
                }
                JumpToNextYLevel(ref item, obstacles);
            }

            return false;
        }

        /// <summary>
        /// Returns null when the item is already at the preferred spot or cannot move at all.
        /// Otherwise it returns the preferred spot if free, else the farthest reachable step toward
        /// it along X and Y.
        /// </summary>
        public Location MoveItemTowards(Solution s, IAssignableElement ae, int prefX, int prefY)
        {
            int locX = ae.Location.X;
            int locY = ae.Location.Y;
            if (locX == prefX && locY == prefY)
            {
                return null;
            }
            Location loc = new Location(prefX, prefY, Z);
            if (CanInsertItem(ae.GetLength(s), ae.GetWidth(s), ae.GetHeight(s), loc))
            {
                return loc;
            }
            int xTest, yTest;
            GetAreaToMove(s, ae, prefX, prefY, out xTest, out yTest);
            if (xTest == 0 && yTest == 0)
            {
                return null;
            }
            loc = new Location(locX + xTest, locY + yTest, Z);
            // A move along only one axis is already limited by GetAreaToMove, so it is returned
            // without a further check.
            if (xTest == 0 || yTest == 0 || CanInsertItem(ae.GetLength(s), ae.GetWidth(s), ae.GetHeight(s), loc))
            {
                return loc;
            }
            // try out x movement and y movement seperately, to have a better decision
            // distance with the prefered location 
            else if (Math.Pow(prefX - loc.X, 2) + Math.Pow(prefY - locY, 2) <= Math.Pow(prefX - locX, 2) + Math.Pow(prefY - loc.Y, 2)) // more progress in X direction?
            {
                // go back to original y and keep the x movement
                loc.Y = locY;

            }
            else
            {
                // go back to original x and maximise the y direction
                loc.X = locX;
            }
            return loc;

        }
        /// <summary>
        /// Checks if an item can be moved towards the prefered location.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="ae"></param>
        /// <param name="prefX"></param>
        /// <param name="prefY"></param>
        /// <returns></returns>
        public bool CanMoveItemTowards(Solution s, IAssignableElement ae, int prefX, int prefY)
        {
            if (ae.Location.X == prefX && ae.Location.Y == prefY)
            {
                return false;
            }
            if (CanInsertItem(ae.GetLength(s), ae.GetWidth(s), ae.GetHeight(s), new Location(prefX, prefY, Z)))
            {
                return true;
            }
            int xTest, yTest;
            GetAreaToMove(s, ae, prefX, prefY, out xTest, out yTest);
            return (xTest != 0 || yTest != 0);
        }

        /// <summary>
        /// Limits the move to stop at the nearest fragment in the path. Only fragments overlapping
        /// the item's span across the direction of travel count. The item's own ground is taken out
        /// of a copy first so it does not block itself.
        /// </summary>
        private void GetAreaToMove(Solution s, IAssignableElement ae, int prefX, int prefY, out int moveX, out int moveY)
        {
            int locX = ae.Location.X;
            int locY = ae.Location.Y;
            int gX2 = locX + ae.GetLength(s);
            int gY2 = locY + ae.GetWidth(s);

            List<Rectangle> l = new List<Rectangle>(OccupiedOrEmpty.Count);
            for (int i = 0; i < OccupiedOrEmpty.Count; i++)
            {
                l.Add(OccupiedOrEmpty[i].Copy());
            }

            RemoveItemFromArea(ae.GetGroundAreaRectangle(s), l, false);
            moveX = prefX - locX;
            moveY = prefY - locY;
            for (int i = 0; i < l.Count; i++)
            {
                Rectangle testR = l[i];
                if (moveY != 0 && locX < testR.X2 && gX2 > testR.X1)
                {
                    if (locY < prefY && testR.Y1 >= gY2)
                    {
                        moveY = Math.Min(moveY, testR.Y1 - gY2);
                    }
                    else if (prefY < locY && locY >= testR.Y2)
                    {
                        moveY = Math.Max(moveY, testR.Y2 - locY);
                    }
                }
                if (moveX != 0 && locY < testR.Y2 && gY2 > testR.Y1)
                {
                    if (locX < prefX && testR.X1 >= gX2)
                    {
                        moveX = Math.Min(moveX, testR.X1 - gX2);
                    }
                    else if (prefX < locX && locX >= testR.X2)
                    {
                        moveX = Math.Max(moveX, testR.X2 - locX);
                    }
                }
            }
            return;
        }

        public void GetObstacles(ref List<Rectangle> obstacles, List<Rectangle> addOccupied, List<Rectangle> addFreeSpace = null)
        {
            // The shared cached list is replaced by a copy before any change, so callers can add
            // and remove obstacles without touching this layer.
            if (obstacles == OccupiedOrEmpty)
            {
                obstacles = new List<Rectangle>(OccupiedOrEmpty.Count);
                for (int i = 0; i < OccupiedOrEmpty.Count; i++)
                {
                    obstacles.Add(OccupiedOrEmpty[i].Copy());
                }
            }
            if (addOccupied != null)
            {
                for (int i = 0; i < addOccupied.Count; i++)
                {
                    AddItemToArea(addOccupied[i].Copy(), obstacles, false);
                }
            }
            if (addFreeSpace != null)
            {
                for (int i = 0; i < addFreeSpace.Count; i++)
                {
                    RemoveItemFromArea(addFreeSpace[i], obstacles, false);
                }
            }
        }

        /// <summary>
        /// Moves the test item to the front of the collision detected. This assumes that the item vector originates from the lower left corner.
        /// If no collistion is detected, the testItem is not changed.
        /// </summary>
        /// <param name="testItem"></param>
        /// <returns></returns>
        private bool JumpInXDirection(ref Rectangle testItem, List<Rectangle> obstacles)
        {
            bool jumped = false;
            for (int i = 0; i < obstacles.Count; i++)
            {
                Rectangle box = obstacles[i];
                if (box.Intersects(testItem, 0, 0))
                {
                    // Jumps to the right edge of the first obstacle hit, not the nearest one, so
                    // more than one jump may be needed.
                    testItem.MoveTo(box.X2, testItem.Y1);
                    jumped = true;
                    break;
                }
            }
            return jumped;
        }

        private void JumpToNextYLevel(ref Rectangle testItem, List<Rectangle> obstacles)
        {
            // Takes the lowest obstacle top above the current row start, or the package edge. That
            // is always above the current row start, so each row scan moves forward.
            int maxHeight = PackageArea.Y2;
            for (int i = 0; i < obstacles.Count; i++)
            {
                int y2 = obstacles[i].Y2;
                if (y2 > testItem.Y1 && y2 < maxHeight)
                {
                    maxHeight = y2;
                }
            }
            testItem.MoveTo(0, maxHeight);
        }

        /// <summary>
        /// Package ground not covered by any fragment, that is, ground where items can still go on
        /// this layer.
        /// </summary>
        public List<Rectangle> GetSurfaceArea()
        {
            List<Rectangle> list = new List<Rectangle>();
            list.Add(new Rectangle(PackageArea));
            for (int i = 0; i < OccupiedOrEmpty.Count; i++)
            {
                RemoveItemFromArea(OccupiedOrEmpty[i], list, false);
            }
            return list;
        }

        /// <summary>
        /// Returns the lower-left corners where an item of this size fits. Each obstacle is grown
        /// by the item size toward the origin before being cut out. Example: package 100 x 80, item
        /// 30 x 20 gives start corners from 0..70 by 0..60.
        /// </summary>
        public List<Rectangle> GetInsertArea(int length, int width, int height, List<Rectangle> obstacles = null)
        {
            List<Rectangle> list = new List<Rectangle>();
            if (obstacles == null)
            {
                obstacles = OccupiedOrEmpty;
            }
            // check if the height of the object fits into the layer
            if (height > this.Height)
            {
                return list;
            }

            int maxLength = PackageArea.X2 - length;
            if (maxLength < 0)
            {
                return list;
            }
            int maxWidth = PackageArea.Y2 - width;
            if (maxWidth < 0)
            {
                return list;
            }
            list.Add(new Rectangle(0, 0, maxLength, maxWidth));
            for (int i = 0; i < obstacles.Count; i++)
            {
                RemoveItemFromAreaWithExpansion(obstacles[i], length, width, list);
            }
            return list;
        }

        public void RemoveItemFromAreaWithExpansion(Rectangle r, int xExpand, int yExpand, List<Rectangle> area)
        {
            List<int> indexToRemove = new List<int>();
            for (int i = area.Count, k = 0; k < i; k++)
            {
                if (area[k].AddFragmentsAfterRemovalWithExpansion(r, xExpand, yExpand, ref area))
                {
                    indexToRemove.Add(k);
                }
            }

            for (int i = indexToRemove.Count - 1; i >= 0; i--)
            {
                area.RemoveAt(indexToRemove[i]);
            }
            return;
        }


        /// <summary>
        /// The next layer starts with this layer's fragments plus all still free ground as Empty,
        /// so items placed above can only stand on what this layer provides.
        /// </summary>
        public FreeSpaceLayer GetNextLayer(int height, int z)
        {
            FreeSpaceLayer fsl = new FreeSpaceLayer(height, z);
            fsl.PackageArea = new Rectangle(PackageArea);
            fsl.Occupied = new List<Rectangle>(Occupied.Count);
            for (int i = 0; i < Occupied.Count; i++)
            {
                fsl.Occupied.Add(Occupied[i].Copy());
            }
            fsl.Empty = new List<Rectangle>(Empty.Count);
            for (int i = 0; i < Empty.Count; i++)
            {
                fsl.Empty.Add(Empty[i].Copy());
            }
            // Set the surface area as new empty space below the given height
            List<Rectangle> l = GetSurfaceArea();
            for (int i = 0; i < l.Count; i++)
            {
                fsl.AddItemToArea(l[i].Copy(), fsl.Empty, false);
            }
            return fsl;
        }

        #endregion

        /// <summary>
        /// Call after any change to Occupied or Empty so Area and OccupiedOrEmpty are rebuilt.
        /// </summary>
        private void SetDirty()
        {
            mArea = Int32.MinValue;
            mOccupiedOrEmpty = null;
        }
    }
}
