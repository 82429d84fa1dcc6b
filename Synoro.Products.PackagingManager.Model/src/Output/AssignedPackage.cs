/*
 * Represents a package placed as an element inside another package. It stores only the package's
 * Guid, which it resolves through s.GetPackage on every query. Sizes and areas come from the
 * package with this placement's orientation applied. Weight, volume, stacking rules and limits
 * come from the package's PackageType. Orders and discharge priorities are the package's own
 * aggregates. Collecting items descends through its visible and invisible assignments. Output
 * conversion wraps the placement in a new OutputAssignedPackage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Runtime.Serialization;
using Synoro.Products.PackagingManager.Model.Input;

namespace Synoro.Products.PackagingManager.Model.Output
{
    /// <summary>
    /// Only PackageIndex is marked as a data member here; placement state is declared in the base
    /// class.
    /// </summary>
    [DataContract]
    public class AssignedPackage : IAssignableElement
    {
        [DataMember]
        public Guid PackageIndex { get; set; }

        /// <summary>
        /// Starts at a fresh Location with the default enclosing package id.
        /// </summary>
        public AssignedPackage(Guid packageIndex) : this(packageIndex, new Location(), default) { }

        public AssignedPackage(Guid packageIndex, Location location, Guid enclosingPackageIndex = default, bool invisible = false, int index = -1, Direction length = Direction.Length, Direction width = Direction.Width, Direction height = Direction.Height) : base(location, enclosingPackageIndex, index, invisible, length, width, height)
        {
            PackageIndex = packageIndex;
        }

        /// <summary>
        /// As with items, the stacking counters are carried over after chaining, and the location
        /// is passed through Copy().
        /// </summary>
        public AssignedPackage(AssignedPackage p, Guid enclosingPackageIndex, Location location) : this(p.PackageIndex, location.Copy(), enclosingPackageIndex, p.Invisible, p.Index, p.mLength, p.mWidth, p.mHeight)
        {
            NrItemsAbove = p.NrItemsAbove;
            WeightAbove = p.WeightAbove;
            NrStackLevels = p.NrStackLevels;
        }

        public AssignedPackage(AssignedPackage p, Guid enclosingPackageIndex) : this(p, enclosingPackageIndex, p.Location) { }

        /// <summary>
        /// Passes the default location and index -1 to the base constructor.
        /// </summary>
        public AssignedPackage() : base(default, -1) { }

        public Package GetPackage(Solution s) { return s.GetPackage(PackageIndex); }
        /// <summary>
        /// The package Guid serves as this element's id; items return the default Guid.
        /// </summary>
        public override Guid GetIndex() { return PackageIndex; }
        /// <summary>
        /// Takes the first entry of the package's sorted order set, or null when the package holds
        /// no orders.
        /// </summary>
        public override Order GetOrder(Solution s) { SortedSet<Order> orders = GetOrders(s); return orders.Count == 0 ? null : orders.First(); }

        public override SortedSet<Order> GetOrders(Solution s) { return s.GetPackage(PackageIndex).Orders; }

        public override int GetMinDischargePriority(Solution s) { return s.GetPackage(PackageIndex).MinDischargePriority; }

        public override int GetMaxDischargePriority(Solution s) { return s.GetPackage(PackageIndex).MaxDischargePriority; }

        /// <summary>
        /// The required packing is read from the package type, not from the package instance.
        /// </summary>
        public override PackageClass GetRequiredPacking(Solution s) { return GetPackage(s).PackageType.RequiredPacking; }

        /// <summary>
        /// Sides are read from the package instance, through the stored direction for each axis.
        /// </summary>
        public override int GetLength(Solution s) { return GetPackage(s).GetSide(mLength); }
        public override int GetWidth(Solution s) { return GetPackage(s).GetSide(mWidth); }
        public override int GetHeight(Solution s) { return GetPackage(s).GetSide(mHeight); }
        public override int GetStackableLength(Solution s) { return GetPackage(s).GetSide(mLength, true); }
        public override int GetStackableWidth(Solution s) { return GetPackage(s).GetSide(mWidth, true); }
        public override int GetStackableHeight(Solution s) { return GetPackage(s).GetSide(mHeight, true); }

        public override long GetGroundArea(Solution s) { return GetPackage(s).GetArea(mHeight); }
        public override long GetBroadsideArea(Solution s) { return GetPackage(s).GetArea(mLength); }
        public override long GetLongsideArea(Solution s) { return GetPackage(s).GetArea(mWidth); }
        public override long GetStackableGroundArea(Solution s) { return GetPackage(s).GetStackableArea(mHeight); }
        public override long GetStackableBroadsideArea(Solution s) { return GetPackage(s).GetStackableArea(mLength); }
        public override long GetStackableLongsideArea(Solution s) { return GetPackage(s).GetStackableArea(mWidth); }

        /// <summary>
        /// Taken from the package type; nothing here adds up the assigned contents.
        /// </summary>
        public override int GetWeight(Solution s) { return GetPackage(s).PackageType.Weight; }

        /// <summary>
        /// Handling costs come from the package instance, unlike weight and volume, which come from
        /// the type.
        /// </summary>
        public override int GetHandlingCosts(Solution s) { return GetPackage(s).HandlingCosts; }
        public override long GetVolume(Solution s) { return GetPackage(s).PackageType.Volume; }
        /// <summary>
        /// Uses the same rule as items: rotation follows the enclosing package type's flag,
        /// otherwise Fix.
        /// </summary>
        public override PositioningType GetAvailablePositioning(Solution s, Package p = null) { return ((p ?? s.GetPackage(EnclosingPackageIndex)).PackageType.AssignmentRotationAllowed) ? GetPackage(s).PackageType.AvailablePositioning : PositioningType.Fix; }
        public override bool? AllowsStacking(Solution s) { return GetPackage(s).PackageType.AllowsStacking; }
        public override bool? AllowsStackingAbove(Solution s) { return GetPackage(s).PackageType.AllowsStackingAbove; }
        public override string Description(Solution s) { return GetPackage(s).PackageType.Description; }

        public override int GetOriginalSide(Solution s, Direction d) { return GetPackage(s).GetSide(d); }
        public override long GetOriginalArea(Solution s, Direction d) { return GetPackage(s).GetArea(d); }

        public override IAssignableElement Copy() { return new AssignedPackage(this, EnclosingPackageIndex); }

        /// <summary>
        /// Only another package placement can be equal; comparing against an AssignedItem
        /// returns false.
        /// </summary>
        public bool Equals(IAssignableElement other) { return base.Equals(other) && other is AssignedPackage ap && PackageIndex == ap.PackageIndex; }

        /// <summary>
        /// Emptiness is decided by the package itself.
        /// </summary>
        public override bool IsEmpty(Solution s) { return GetPackage(s).IsEmpty(s); }

        public override bool IsItem()
        {
            return false;
        }

        /// <summary>
        /// Depth-first over visible assignments, then invisible ones at each level; for example,
        /// visible item x, visible package B holding y, then invisible item z yields x, y, z.
        /// </summary>
        public override void AddAllAssignedItemsRecursively(Solution s, List<AssignedItem> list)
        {
            Package p = s.GetPackage(PackageIndex);
            for (int i = 0; i < p.Assignments.Count; i++) p.Assignments[i].AddAllAssignedItemsRecursively(s, list);
            for (int i = 0; i < p.InvisibleAssignments.Count; i++) p.InvisibleAssignments[i].AddAllAssignedItemsRecursively(s, list);
        }

        public override IAssignableElement CreateOutputElement(Solution s)
        {
            // Builds a new output element from the solution rather than returning this placement.
            return new OutputAssignedPackage(s, this);
        }

        /// <summary>
        /// Stacking limits are read from the package type.
        /// </summary>
        public override int GetMaxNrItemsAbove(Solution s) { return GetPackage(s).PackageType.MaxNrItemsAbove; }

        public override int GetMaxStackLevel(Solution s) { return GetPackage(s).PackageType.MaxStackLevel; }

        public override int GetMaxAbsoluteWeightAbove(Solution s) { return GetPackage(s).PackageType.MaxAbsoluteWeightAbove; }
    }
}
