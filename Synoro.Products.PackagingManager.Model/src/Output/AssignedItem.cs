/*
 * Represents one input item placed inside a package of a solution. It stores the item's position
 * in s.Input.Items and its order's position in s.Input.Orders. Placement state such as location,
 * enclosing package, visibility and orientation (mLength, mWidth, mHeight) lives in the base
 * class. Each size, area, weight and stacking query looks the item up in the Solution passed in
 * and maps the placement's axes onto the item's sides. As a leaf, it adds only itself when items
 * are collected and is its own output element.
 */
using Synoro.Products.PackagingManager.Model.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Synoro.Products.PackagingManager.Model.Output
{
    /// <summary>
    /// Only ItemIndex and Order are marked as data members here; location and orientation are
    /// declared in the base class.
    /// </summary>
    [DataContract]
    public class AssignedItem : IAssignableElement
    {
        [DataMember]
        public int ItemIndex { get; set; }
        [DataMember]
        public int Order { get; set; }

        /// <summary>
        /// Passes an empty enclosing package id and index -1 to the base constructor.
        /// </summary>
        public AssignedItem() : base(Guid.Empty, -1) { }
        public AssignedItem(int item, int order, Location location, Guid enclosingPackageIndex = default, bool invisible = false, int index = -1, Direction length = Direction.Length, Direction width = Direction.Width, Direction height = Direction.Height) : base(location, enclosingPackageIndex, index, invisible, length, width, height)
        {
            ItemIndex = item;
            Order = order;
        }

        /// <summary>
        /// The stacking counters are not constructor parameters, so they are copied after chaining;
        /// the location goes through location.Copy() rather than keeping the passed reference.
        /// </summary>
        public AssignedItem(AssignedItem a, Guid enclosingPackageIndex, Location location) : this(a.ItemIndex, a.Order, location.Copy(), enclosingPackageIndex, a.Invisible, a.Index, a.mLength, a.mWidth, a.mHeight)
        {
            NrItemsAbove = a.NrItemsAbove;
            WeightAbove = a.WeightAbove;
            NrStackLevels = a.NrStackLevels;
        }

        /// <summary>
        /// Keeps the source's location; the chained constructor calls Copy() on it.
        /// </summary>
        public AssignedItem(AssignedItem a, Guid enclosingPackageIndex) : this(a, enclosingPackageIndex, a.Location) { }

        /// <summary>
        /// ItemIndex must be a valid position in the Items list of the solution passed in.
        /// </summary>
        public Item GetItem(Solution s) { return s.Input.Items[ItemIndex]; }
        /// <summary>
        /// Items have no package id, so the default Guid is returned; AssignedPackage returns its
        /// PackageIndex instead.
        /// </summary>
        public override Guid GetIndex() { return default; }

        /// <summary>
        /// An item has exactly one order, so the set holds one entry, and the min and max discharge
        /// priorities below are the same value.
        /// </summary>
        public override SortedSet<Order> GetOrders(Solution s) { return new SortedSet<Order> { GetOrder(s) }; }

        public override Order GetOrder(Solution s) { return s.Input.Orders[Order]; }

        public override int GetMinDischargePriority(Solution s) { return GetOrder(s).DischargePriority; }

        public override int GetMaxDischargePriority(Solution s) { return GetOrder(s).DischargePriority; }

        public override PackageClass GetRequiredPacking(Solution s) { return GetItem(s).RequiredPacking; }

        /// <summary>
        /// The stored direction says which item side lies along this axis; for example, if mLength
        /// is Direction.Height, GetLength returns the item's height. The true argument in the
        /// stackable variants selects the stackable side.
        /// </summary>
        public override int GetLength(Solution s) { return GetItem(s).GetSide(mLength); }
        public override int GetWidth(Solution s) { return GetItem(s).GetSide(mWidth); }
        public override int GetHeight(Solution s) { return GetItem(s).GetSide(mHeight); }
        public override int GetStackableLength(Solution s) { return GetItem(s).GetSide(mLength, true); }
        public override int GetStackableWidth(Solution s) { return GetItem(s).GetSide(mWidth, true); }
        public override int GetStackableHeight(Solution s) { return GetItem(s).GetSide(mHeight, true); }

        /// <summary>
        /// The ground face is perpendicular to the height axis, so it uses mHeight; the broadside
        /// uses mLength and the longside uses mWidth.
        /// </summary>
        public override long GetGroundArea(Solution s) { return GetItem(s).GetArea(mHeight); }
        public override long GetBroadsideArea(Solution s) { return GetItem(s).GetArea(mLength); }
        public override long GetLongsideArea(Solution s) { return GetItem(s).GetArea(mWidth); }
        public override long GetStackableGroundArea(Solution s) { return GetItem(s).GetStackableArea(mHeight); }
        public override long GetStackableBroadsideArea(Solution s) { return GetItem(s).GetStackableArea(mLength); }
        public override long GetStackableLongsideArea(Solution s) { return GetItem(s).GetStackableArea(mWidth); }

        public override int GetWeight(Solution s) { return GetItem(s).Weight; }

        public override int GetHandlingCosts(Solution s) { return GetItem(s).HandlingCosts; }
        public override long GetVolume(Solution s) { return GetItem(s).Volume; }
        /// <summary>
        /// Rotation is offered only when the enclosing package's type allows it; a given p replaces
        /// the lookup through EnclosingPackageIndex, and otherwise the result is Fix.
        /// </summary>
        public override PositioningType GetAvailablePositioning(Solution s, Package p = null) { return ((p ?? s.GetPackage(EnclosingPackageIndex)).PackageType.AssignmentRotationAllowed) ? GetItem(s).AvailablePositioning : PositioningType.Fix; }
        public override bool? AllowsStacking(Solution s) { return GetItem(s).AllowsStacking; }
        public override bool? AllowsStackingAbove(Solution s) { return GetItem(s).AllowsStackingAbove; }
        public override string Description(Solution s) { return GetItem(s).Description; }

        /// <summary>
        /// Passes d straight to the item, ignoring this placement's orientation.
        /// </summary>
        public override int GetOriginalSide(Solution s, Direction d) { return GetItem(s).GetSide(d); }
        public override long GetOriginalArea(Solution s, Direction d) { return GetItem(s).GetArea(d); }

        public override IAssignableElement Copy() {return new AssignedItem(this, EnclosingPackageIndex); }

        public bool Equals(IAssignableElement other) { return base.Equals(other) && Order == ((AssignedItem)other).Order && ItemIndex == ((AssignedItem)other).ItemIndex; }

        public override bool IsEmpty(Solution s) { return false; }

        /// <summary>
        /// Exchanges only the order indices of the two items; their item indices and locations stay
        /// in place.
        /// </summary>
        public void SwitchOrders(AssignedItem a) { int g = Order; Order = a.Order; a.Order = g; }

        public override bool IsItem()
        {
            return true;
        }

        public override void AddAllAssignedItemsRecursively(Solution s, List<AssignedItem> list)
        {
            list.Add(this);
        }

        /// <summary>
        /// Returns the same instance, while a package builds a new OutputAssignedPackage.
        /// </summary>
        public override IAssignableElement CreateOutputElement(Solution s)
        {
            return this;
        }

        /// <summary>
        /// Stacking limits come from the item's own data.
        /// </summary>
        public override int GetMaxNrItemsAbove(Solution s) { return GetItem(s).MaxNrItemsAbove; }

        public override int GetMaxStackLevel(Solution s) { return GetItem(s).MaxStackLevel; }

        public override int GetMaxAbsoluteWeightAbove(Solution s) { return GetItem(s).MaxAbsoluteWeightAbove; }
    }
}
