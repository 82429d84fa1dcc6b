using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Synoro.Products.PackagingManager.Model.Output
{
    /// <summary>
    /// An axis-parallel rectangle in corner form: (X1, Y1) is the lower-left corner and (X2, Y2)
    /// the upper-right one. Ground areas are half-open, so rectangles that only touch do not
    /// intersect; sets of start corners (see AddFragmentsAfterRemovalWithExpansion) include their
    /// borders.
    /// </summary>
    [DataContract]
    public class Rectangle
    {
        [DataMember]
        public int X1 { get; set; }
        [DataMember]
        public int Y1 { get; set; }
        [DataMember]
        public int X2 { get; set; }
        [DataMember]
        public int Y2 { get; set; }

        public long Area
        {
            get { return (long)(X2 - X1) * (Y2 - Y1); }
        }

        public Rectangle() { }

        public Rectangle(int x1, int y1, int x2, int y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        public Rectangle(Rectangle r) : this(r.X1, r.Y1, r.X2, r.Y2) { }

        public Rectangle Copy()
        {
            return new Rectangle(this);
        }

        /// <summary>
        /// True when the two rectangles are closer than x apart along X and closer than y apart
        /// along Y; with 0, 0 this means they share a positive area.
        /// </summary>
        public bool Intersects(Rectangle r, int x, int y)
        {
            return X1 < r.X2 + x && r.X1 < X2 + x && Y1 < r.Y2 + y && r.Y1 < Y2 + y;
        }

        /// <summary>
        /// The common part of both rectangles, or null when they share no positive area.
        /// </summary>
        public Rectangle Intersection(Rectangle r)
        {
            if (!Intersects(r, 0, 0))
            {
                return null;
            }
            return new Rectangle(Math.Max(X1, r.X1), Math.Max(Y1, r.Y1), Math.Min(X2, r.X2), Math.Min(Y2, r.Y2));
        }

        public bool Contains(Rectangle r)
        {
            return X1 <= r.X1 && Y1 <= r.Y1 && r.X2 <= X2 && r.Y2 <= Y2;
        }

        public void Move(int x, int y)
        {
            X1 += x;
            X2 += x;
            Y1 += y;
            Y2 += y;
        }

        /// <summary>
        /// Moves the lower-left corner to (x, y) and keeps the size.
        /// </summary>
        public void MoveTo(int x, int y)
        {
            Move(x - X1, y - Y1);
        }

        /// <summary>
        /// Takes r into this fragment when the union of both is again a rectangle: r lies inside,
        /// this lies inside r, or both have the same extent on one axis and meet or overlap on the
        /// other. Returns false, leaving this unchanged, when r has to be kept as a fragment of
        /// its own.
        /// </summary>
        public bool AddRectangle(Rectangle r)
        {
            bool sameX = X1 == r.X1 && X2 == r.X2 && r.Y1 <= Y2 && Y1 <= r.Y2;
            bool sameY = Y1 == r.Y1 && Y2 == r.Y2 && r.X1 <= X2 && X1 <= r.X2;
            if (!Contains(r) && !r.Contains(this) && !sameX && !sameY)
            {
                return false;
            }
            if (!Contains(r))
            {
                X1 = Math.Min(X1, r.X1);
                Y1 = Math.Min(Y1, r.Y1);
                X2 = Math.Max(X2, r.X2);
                Y2 = Math.Max(Y2, r.Y2);
            }
            return true;
        }

        /// <summary>
        /// When r overlaps this fragment, the parts of this fragment outside r (the strips below
        /// and above the overlap at full width, then left and right of it) are appended to area
        /// and true is returned, so that the caller removes this fragment.
        /// </summary>
        public bool AddFragmentsAfterRemoval(Rectangle r, ref List<Rectangle> area)
        {
            Rectangle cross = Intersection(r);
            if (cross == null)
            {
                return false;
            }
            if (Y1 < cross.Y1)
            {
                area.Add(new Rectangle(X1, Y1, X2, cross.Y1));
            }
            if (cross.Y2 < Y2)
            {
                area.Add(new Rectangle(X1, cross.Y2, X2, Y2));
            }
            if (X1 < cross.X1)
            {
                area.Add(new Rectangle(X1, cross.Y1, cross.X1, cross.Y2));
            }
            if (cross.X2 < X2)
            {
                area.Add(new Rectangle(cross.X2, cross.Y1, X2, cross.Y2));
            }
            return true;
        }

        /// <summary>
        /// This rectangle is a set of start corners, borders included. An item of size xExpand x
        /// yExpand starting at a corner strictly inside (r.X1 - xExpand, r.X2) x (r.Y1 - yExpand,
        /// r.Y2) would overlap r. When such corners exist, the remaining corner sets are appended
        /// to area and true is returned, so that the caller removes this one.
        /// </summary>
        public bool AddFragmentsAfterRemovalWithExpansion(Rectangle r, int xExpand, int yExpand, ref List<Rectangle> area)
        {
            int bx1 = r.X1 - xExpand;
            int by1 = r.Y1 - yExpand;
            if (!(X1 < r.X2 && bx1 < X2 && Y1 < r.Y2 && by1 < Y2))
            {
                return false;
            }
            int cy1 = Math.Max(Y1, by1);
            int cy2 = Math.Min(Y2, r.Y2);
            if (Y1 <= by1)
            {
                area.Add(new Rectangle(X1, Y1, X2, by1));
            }
            if (r.Y2 <= Y2)
            {
                area.Add(new Rectangle(X1, r.Y2, X2, Y2));
            }
            if (X1 <= bx1)
            {
                area.Add(new Rectangle(X1, cy1, bx1, cy2));
            }
            if (r.X2 <= X2)
            {
                area.Add(new Rectangle(r.X2, cy1, X2, cy2));
            }
            return true;
        }
    }
}
