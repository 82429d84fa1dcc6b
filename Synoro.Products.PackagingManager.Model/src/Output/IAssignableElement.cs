using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Synoro.Products.PackagingManager.Model.Input;

namespace Synoro.Products.PackagingManager.Model.Output
{
    /// <summary>
    /// An item that can be assigned to a package. It has to be an Item or a Package.
    /// </summary>
    [DataContract]
    public abstract class IAssignableElement
    {
        /// <summary>
        /// Guid of the enclosing package. The parameterless constructor leaves it as the default
        /// Guid.
        /// </summary>
        [DataMember]
        public Guid EnclosingPackageIndex { get; set; }

        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public bool Invisible { get; set; }

        [DataMember]
        public Location Location { get; set; }

        /// <summary>
        /// Different sides
        /// </summary>
        [DataMember]
        protected Direction mLength;

        [DataMember]
        protected Direction mWidth;

        [DataMember]
        protected Direction mHeight;

        /// <summary>
        /// True if the positioning of the assigned package violates the general restrictions given in 'Package.cs'
        /// </summary>
        [DataMember]
        public bool PositioningError { get; set; }

        /// <summary>
        /// True if the location of the assigned package in the surrounding package violates the general restrictions given in 'Package.cs'
        /// </summary>
        [DataMember]
        public bool LocationError { get; set; }

        public int NrItemsAbove { get; internal set; }

        public int NrStackLevels { get; internal set; }

        public int WeightAbove { get; internal set; }

        public abstract IAssignableElement Copy();
        /// <summary>
        /// Returns the orders which the item or the contained items belong to
        /// </summary>
        /// <returns></returns>
        public abstract SortedSet<Order> GetOrders(Solution s);

        public abstract Order GetOrder(Solution s);

        public abstract int GetMinDischargePriority(Solution s);
        public abstract int GetMaxDischargePriority(Solution s);

        public abstract Guid GetIndex();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="enclosingPackageIndex">The Index of the package which this item has been assigned to.</param>
        public IAssignableElement(Guid enclosingPackageIndex = new Guid(), int index = -1)
        {
            // The defaults give the unrotated orientation, with each usage dimension pointing
            // along its own direction, and a Location at the origin.
            EnclosingPackageIndex = enclosingPackageIndex;
            Index = index;
            mLength = Direction.Length;
            mWidth = Direction.Width;
            mHeight = Direction.Height;
            Location = new Location();
		}

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="location">The assignment of the item.</param>
        /// <param name="invisible">Determines whether the item is visible. Invisible items are not included in the output and the solution.</param>
        /// <param name="enclosingPackageIndex">The Index of the package which the item has been assigned to.</param>
        /// <param name="length">The direction of the item's usage dimension 'length'. Has to be orthogonal to <paramref name="width"/> and <paramref name="height"/>.</param>
        /// <param name="width">The direction of the item's usage dimension 'width'. Has to be orthogonal to <paramref name="length"/> and <paramref name="height"/>.</param>
        /// <param name="height">The direction of the item's usage dimension 'height'. Has to be orthogonal to <paramref name="length"/> and <paramref name="width"/>.</param>
        public IAssignableElement(Location location, Guid enclosingPackageIndex, int index, bool invisible = false, Direction length = Direction.Length, Direction width = Direction.Width, Direction height = Direction.Height) : this(enclosingPackageIndex, index)
        {
            // This replaces the Location set by the chained constructor, so the caller's instance
            // is kept by reference, not copied.
            Location = location;
            mLength = length;
            mWidth = width;
            mHeight = height;
            Invisible = invisible;
        }

        /// <summary>
        /// Determines whether this instance is equal to <paramref name="other"/>;
        /// </summary>
        /// <param name="other">The instance to compare this instance with.</param>
        /// <returns></returns>
        public bool Equals(IAssignableElement other)
        {
            // Reference identity short-circuits. Otherwise the comparison uses runtime type,
            // enclosing package, location and orientation only. Index, Invisible and the error
            // flags are ignored.
            if (other == this)
                return true;
            if (other == null)
                return false;
            return other.GetType() == GetType() && EnclosingPackageIndex == other.EnclosingPackageIndex && Location.Equals(other.Location) && mLength == other.mLength && mWidth == other.mWidth && mHeight == other.mHeight;
        }

        /// <summary>
        /// Returns the item's size in a usage dimension.
        /// </summary>
        /// <param name="i">The enum describing the usage dimension.</param>
        /// <returns></returns>
        public int GetSide(Solution s, Direction i)
        {
            // Maps a usage dimension to the size reported by the abstract getters. Any other
            // Direction value falls through to -1.
            switch (i)
            {
                case Direction.Height:
                    return GetHeight(s);
                case Direction.Width:
                    return GetWidth(s);
                case Direction.Length:
                    return GetLength(s);
            }
            return -1;
        }

        /// <summary>
        /// Rotates the instance about a usage dimension.
        /// </summary>
        /// <param name="direction">The enum describing the usage dimension.</param>
        public void Rotate(Direction direction)
        {
            // Rotating about one axis swaps the other two. For example, about Height, length and
            // width trade places. Applying the same rotation twice restores the original
            // orientation.
            Direction tmp;
            switch (direction)
            {
                case Direction.Height:
                    tmp = mLength;
                    mLength = mWidth;
                    mWidth = tmp;
                    break;
                case Direction.Length:
                    tmp = mHeight;
                    mHeight = mWidth;
                    mWidth = tmp;
                    break;
                case Direction.Width:
                    tmp = mLength;
                    mLength = mHeight;
                    mHeight = tmp;
                    break;
            }
        }

        /// <summary>
        /// Sets the spatial directions to <paramref name="x"/>, <paramref name="y"/>, and <paramref name="z"/>, respectively.
        /// </summary>
        /// <param name="x">The direction of the item's usage dimension 'length'. Has to be orthogonal to <paramref name="y"/> and <paramref name="z"/>.</param>
        /// <param name="y">The direction of the item's usage dimension 'width'. Has to be orthogonal to <paramref name="x"/> and <paramref name="z"/>.</param>
        /// <param name="z">The direction of the item's usage dimension 'height'. Has to be orthogonal to <paramref name="x"/> and <paramref name="y"/>.</param>
        public void SetPositioning(Direction x, Direction y, Direction z)
        {
            // If any two directions are equal, the call returns without changing anything and
            // reports nothing. The current orientation stays as it was.
            if (x == y || y == z || x == z)
                return;
            mLength = x;
            mWidth = y;
            mHeight = z;
        }

        public void SetPositioning(Direction[] dir)
        {
            // An array of any length other than 3 is ignored in the same silent way.
            if(dir.Length != 3)
                return;

            SetPositioning(dir[0], dir[1], dir[2]);
        }

        public Direction[] GetPositioning()
        {
            // A new array is returned on each call, so changing it does not change the element's
            // orientation.
            return new Direction[] { mLength, mWidth, mHeight };
        }

        /// <summary>
        /// Returns the direction of the item's usage dimension 'length'.
        /// </summary>
        /// <returns></returns>
        public Direction GetXDirection()
        {
            return mLength;
        }

        /// <summary>
        /// Returns the direction of the item's usage dimension 'width'.
        /// </summary>
        /// <returns></returns>
        public Direction GetYDirection()
        {
            return mWidth;
        }

        /// <summary>
        /// Returns the direction of the item's usage dimension 'height'.
        /// </summary>
        /// <returns></returns>
        public Direction GetZDirection()
        {
            return mHeight;
        }

		internal void SetIndex(int i, bool invisible = false)
		{
			Index = i;
            Invisible = invisible;
		}

        /// <summary>
        /// Sets the enclosing package from p.Index as well as the index and visibility.
        /// </summary>
        internal void SetIndex(int i, Package p, Solution s, bool invisible = false)
        {
            Index = i;
            EnclosingPackageIndex = p.Index;
            Invisible = invisible;
        }

        public bool Overlaps(Solution s, IAssignableElement a)
        {
            if (a == null)
                return false;

            // The test uses half-open intervals on all three axes, so boxes that only touch do not
            // overlap. For example, one box at X=0 with length 10 and another at X=10 gives 10 <
            // 10, which is false.
            return a.Location.X < Location.X + GetLength(s) && Location.X < a.Location.X + a.GetLength(s) &&
                   a.Location.Y < Location.Y + GetWidth(s) && Location.Y < a.Location.Y + a.GetWidth(s) &&
                   a.Location.Z < Location.Z + GetHeight(s) && Location.Z < a.Location.Z + a.GetHeight(s);
        }

        public bool HasBearingSurface(Solution s, IAssignableElement a)
        {
            // True when a's top face lies exactly at this element's bottom Z and the two
            // footprints overlap with positive area. Edge contact alone does not count.
            return a.Location.Z + a.GetHeight(s) == Location.Z && 
                   a.Location.X < Location.X + GetLength(s) && Location.X < a.Location.X + a.GetLength(s) && 
                   a.Location.Y < Location.Y + GetWidth(s) && Location.Y < a.Location.Y + a.GetWidth(s);
        }

        /// <summary>
        /// Each direction maps to the face perpendicular to it: Height gives the ground area, Width
        /// the longside area, Length the broadside area. Any other value gives -1.
        /// </summary>
        public long GetArea(Solution s, Direction i)
        {
            switch (i)
            {
                case Direction.Height:
                    return GetGroundArea(s);
                case Direction.Width:
                    return GetLongsideArea(s);
                case Direction.Length:
                    return GetBroadsideArea(s);
            }
            return -1;
        }

        public abstract int GetLength(Solution s);
        public abstract int GetWidth(Solution s);
        public abstract int GetHeight(Solution s);
        public abstract int GetStackableLength(Solution s);
        public abstract int GetStackableWidth(Solution s);
        public abstract int GetStackableHeight(Solution s);
        public abstract long GetGroundArea(Solution s);
        public abstract long GetBroadsideArea(Solution s);
        public abstract long GetLongsideArea(Solution s);
        public abstract long GetStackableGroundArea(Solution s);
        public abstract long GetStackableBroadsideArea(Solution s);
        public abstract long GetStackableLongsideArea(Solution s);
        public abstract int GetWeight(Solution s);
        public abstract int GetHandlingCosts(Solution s);
        public abstract long GetVolume(Solution s);
        public abstract PositioningType GetAvailablePositioning(Solution s, Package p = null);
        public abstract Nullable<bool> AllowsStacking(Solution s);
        public abstract Nullable<bool> AllowsStackingAbove(Solution s);
        public abstract string Description(Solution s);
        public abstract PackageClass GetRequiredPacking(Solution s);
        public abstract int GetOriginalSide(Solution s, Direction d);
        public abstract long GetOriginalArea(Solution s, Direction d);
        public abstract bool IsItem();
        public abstract bool IsEmpty(Solution s);

        /// <summary>
        /// Returns the surface of the intersection of this instance and <paramref name="a"/> in case 'a' is an item and this instance lies directly on top of it.
        /// </summary>
        /// <param name="a">The instance to evaluate the intersection surface with.</param>
        /// <returns></returns>
        public int GetBearingSurface(Solution s, IAssignableElement a)
        {
            if (a == null)
                return 0;
            // Only an element resting exactly on top of a gets a non-zero surface. Any gap or
            // overlap in Z returns 0.
            if (a.Location.Z + a.GetHeight(s) != Location.Z)
               return 0;
            // The overlap is the smaller end minus the larger start. For example, this X 0..10 and
            // a X 6..20 give 10 - 6 = 4. A value of zero or less means no overlap.
            var x = (a.Location.X + a.GetLength(s) < Location.X + GetLength(s) ? a.Location.X + a.GetLength(s) : Location.X + GetLength(s)) - (a.Location.X > Location.X ? a.Location.X : Location.X);
            if (x <= 0)
                return 0;
            var y = (a.Location.Y + a.GetWidth(s) < Location.Y + GetWidth(s) ? a.Location.Y + a.GetWidth(s) : Location.Y + GetWidth(s)) - (a.Location.Y > Location.Y ? a.Location.Y : Location.Y);
            if (y <= 0)
                return 0;
            // The product is computed in int.
            return x * y;
        }

        /// <summary>
        /// Returns the majority of the instance's orthogonal surface that is in contact with an orthogonal surface of <paramref name="a"/>.
        /// </summary>
        /// <param name="a">The instance to evaluate the contact surface with.</param>
        /// <returns></returns>
        public int GetLateralContactArea(Solution s, IAssignableElement a)
        {
            int x = 0;
            // X-touching faces are tested first. If they touch in X, the contact width comes from
            // the Y overlap and Y-touching faces are never checked.
            if (a.Location.X + a.GetLength(s) == Location.X || Location.X + GetLength(s) == a.Location.X)
            {
                x = (a.Location.Y + a.GetWidth(s) < Location.Y + GetWidth(s) ? a.Location.Y + a.GetWidth(s) : Location.Y + GetWidth(s)) - (a.Location.Y > Location.Y ? a.Location.Y : Location.Y);
                if (x <= 0)
                    return 0;
            }
            else if (a.Location.Y + a.GetWidth(s) == Location.Y || Location.Y + GetWidth(s) == a.Location.Y)
            {
                x = (a.Location.X + a.GetLength(s) < Location.X + GetLength(s) ? a.Location.X + a.GetLength(s) : Location.X + GetLength(s)) - (a.Location.X > Location.X ? a.Location.X : Location.X);
                if (x <= 0)
                    return 0;
            }
            else
                return 0;

            // The contact height is the Z overlap. The result is width times height of the shared
            // side face, or 0 when the faces don't meet.
            var z = (a.Location.Z + a.GetHeight(s) < Location.Z + GetHeight(s) ? a.Location.Z + a.GetHeight(s) : Location.Z + GetHeight(s)) - (a.Location.Z > Location.Z ? a.Location.Z : Location.Z);
            if (z <= 0)
                return 0;
            return x * z;
        }

        /// <summary>
        /// Determines whether the instance is standing in front of <paramref name="a"/> in sloping direction.
        /// </summary>
        /// <param name="a">The instance to find an orthogonal relation with.</param>
        /// <param name="longside">True if the instance's longside surface is evaluated, false if it is the broadside surface.</param>
        /// <returns></returns>
        public bool IsInFrontOf(Solution s, IAssignableElement a, bool longside)
        {
            // For longside, a must lie entirely at lower X than this element and overlap it in Y
            // and Z. For broadside, the same holds with the roles of X and Y swapped.
            if (longside)
                return a.Location.X + a.GetLength(s) <= Location.X && a.Location.Z < Location.Z + GetHeight(s) && Location.Z < a.Location.Z + a.GetHeight(s) && a.Location.Y < Location.Y + GetWidth(s) && Location.Y < a.Location.Y + a.GetWidth(s);
            else
                return a.Location.Y + a.GetWidth(s) <= Location.Y && a.Location.Z < Location.Z + GetHeight(s) && Location.Z < a.Location.Z + a.GetHeight(s) && a.Location.X < Location.X + GetLength(s) && Location.X < a.Location.X + a.GetLength(s);
        }

        private void CheckPositioning(Solution s)
        {
            // The flag is reset first, so each call reflects only the current orientation.
            PositioningError = false;
            // When length and width are in their original directions, no positioning error is
            // reported, whatever the package or item allows.
            if (mLength == Direction.Length && mWidth == Direction.Width)
                return;
            // If the enclosing package type forbids rotation, any other orientation is an error.
            if (s.GetPackage(EnclosingPackageIndex).PackageType.AssignmentRotationAllowed == false)
            {
                PositioningError = true;
                return;
            }
            // Fix rejects every rotation. Rotatable rejects any orientation whose height direction
            // has a non-zero enum value. TiltableLight rejects such an orientation only when the
            // resulting height exceeds the smaller of the original length and width.
            if (GetAvailablePositioning(s, null) == PositioningType.Fix ||
                (GetAvailablePositioning(s, null) == PositioningType.Rotatable && (int)mHeight != 0) ||
                (GetAvailablePositioning(s, null) == PositioningType.TiltableLight && (int)mHeight != 0 &&
                    GetHeight(s) > Math.Min(GetOriginalSide(s, Direction.Length), GetOriginalSide(s, Direction.Width))))
            {
                PositioningError = true;
            }
        }

        /// <summary>
        /// Only PositioningError is recomputed here. LocationError is not touched.
        /// </summary>
        public void Update(Solution s)
        {
            CheckPositioning(s);
        }

        public bool IsSimilar(Solution s, IAssignableElement other)
        {
            // Compares weight, location and the three current sizes. Type, orientation and
            // enclosing package are not compared.
            if (GetWeight(s) != other.GetWeight(s))
                return false;
            if (!(Location.Equals(other.Location)))
                return false;

            if (GetLength(s) != other.GetLength(s) || GetWidth(s) != other.GetWidth(s) || GetHeight(s) != other.GetHeight(s))
            {
                return false;
            }

            return true;
        }

        public bool IsDirectlyBelow(Solution s, IAssignableElement other)
        {
            // True when this element's top is exactly at other's bottom and their ground
            // rectangles intersect.
            return Location.Z + GetHeight(s) == other.Location.Z && GetGroundAreaRectangle(s).Intersects(other.GetGroundAreaRectangle(s), 0, 0);
        }

        public abstract void AddAllAssignedItemsRecursively(Solution s, System.Collections.Generic.List<AssignedItem> list);
        public abstract IAssignableElement CreateOutputElement(Solution s);

        public abstract int GetMaxNrItemsAbove(Solution s);
        public abstract int GetMaxStackLevel(Solution s);
        public abstract int GetMaxAbsoluteWeightAbove(Solution s);

        public Rectangle GetGroundAreaRectangle(Solution s)
        {
            // The rectangle is built from the corner points (start X, start Y) and (end X, end Y),
            // not from a corner and sizes.
            return new Rectangle(Location.X, Location.Y, Location.X + GetLength(s), Location.Y + GetWidth(s));
        }
    }

    [DataContract]
    public class Location
    {
        [DataMember]
        public int X { get; set; }

        [DataMember]
        public int Y { get; set; }

        [DataMember]
        public int Z { get; set; }

        public Location() : this(0, 0, 0) { }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="x">The location's coordinates.</param>
        /// <param name="y">The location's coordinates.</param>
        /// <param name="z">The location's coordinates.</param>
        public Location(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="loc">The location to copy.</param>
        public Location(Location loc) : this(loc.X, loc.Y, loc.Z) { }

        /// <summary>
        /// Returns a new instance, so later changes to either Location don't affect the other.
        /// </summary>
        public Location Copy()
        {
            return new Location(this);
        }

        /// <summary>
        /// Returns a shifted copy and leaves this instance unchanged.
        /// </summary>
        internal Location Add(int x, int y, int z)
        {
            return new Location(X + x, Y + y, Z + z);
        }
        /// <summary>
        /// Determines whether this instance is equal to <paramref name="loc"/>.
        /// </summary>
        /// <param name="loc">The instance to compare this instance with.</param>
        /// <returns></returns>
        public bool Equals(Location loc)
        {
            if (loc == this)
                return true;

            return X == loc.X && Y == loc.Y && Z == loc.Z;
        }

        public int GetQDistance(Location location)
        {
            if(Equals(location))
                return 0;

            // This is the squared distance, with no square root. For example, (0,0,0) to (3,4,0)
            // gives 25. It is computed in int.
            return ((X - location.X) * (X - location.X) + (Y - location.Y) * (Y - location.Y) + (Z - location.Z) * (Z - location.Z));
        }
    }
}
