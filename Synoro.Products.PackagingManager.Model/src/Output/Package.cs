/*
 * Represents one container of a given PackageType during packing: its visible and invisible
 * assigned elements, its remaining free space kept as height layers, and the scores and error
 * counts used to judge a solution. Elements enter through AddAssignment or AddInvisibleAssignment
 * and leave through RemoveAssignment. Each visible insert or removal updates FreeSpaces, Voidage
 * and HandlingCosts together with the Assignments list. The CanInsert queries add nothing, though
 * the rotating one may turn the element it tests; when they check weight, they take the tightest
 * idle capacity along the chain of enclosing packages, then check volume, filter stacking surfaces
 * with PrepareStackingObstacles and ask a FreeSpaceLayer for a location. Update recomputes orders,
 * discharge priority, order grouping, item allocation, weight from above and stack levels, and
 * collects violations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Synoro.Products.PackagingManager.Model.Input;
using PackageType = Synoro.Products.PackagingManager.Model.Input.PackageType;

namespace Synoro.Products.PackagingManager.Model.Output
{
    [DataContract]
    public class Package
    {
		/// <summary>
		/// Leaves PackageType and FreeSpaces unset; the PackageType constructor fills them. The
		/// copy constructor does not chain to this one and sets Index itself.
		/// </summary>
		public Package ()
		{
			Index = Guid.NewGuid ();
			Assignments = new List<IAssignableElement> ();
			InvisibleAssignments = new List<IAssignableElement> ();
		}

		/// <summary>
		/// A fresh package has no handling costs, the whole type volume as Voidage, and a single
		/// free space layer built from the type.
		/// </summary>
		public Package (PackageType p) : this ()
		{
			PackageType = p;
			HandlingCosts = 0;
			Voidage = p.Volume;
			FreeSpaces = new List<FreeSpaceLayer> { new FreeSpaceLayer (p) };
		}

        /// <summary>
        /// Copy used to branch a solution: each assigned element and each free space layer goes
        /// through its own Copy method. ID, VisibleOrders and the score and error properties are
        /// not copied and keep their initial values.
        /// </summary>
        public Package(Package p)
        {
            Index = p.Index;
            PackageType = p.PackageType;
            NrAssignments = p.NrAssignments;
            NrInvisibleAssignments = p.NrInvisibleAssignments;
            Assignments = new List<IAssignableElement>(NrAssignments);
            for (int i = 0; i < p.Assignments.Count; i++)
            {
                IAssignableElement aic = p.Assignments[i].Copy ();
                Assignments.Add(aic);
            }
            InvisibleAssignments = new List<IAssignableElement>(NrInvisibleAssignments);
            for (int i = 0; i < p.InvisibleAssignments.Count; i++)
            {
                IAssignableElement aic = p.InvisibleAssignments[i].Copy();
                InvisibleAssignments.Add(aic);
            }
            HandlingCosts = p.HandlingCosts;
            Voidage = p.Voidage;
            MinDischargePriority = p.MinDischargePriority;
            MaxDischargePriority = p.MaxDischargePriority;
            // Orders are sorted and deduplicated by Order.Index, so two Order objects with the
            // same Index count as one.
            Orders = p.Orders == null ? null : new SortedSet<Synoro.Products.PackagingManager.Model.Input.Order>(p.Orders, KeyComparer.Create<Synoro.Products.PackagingManager.Model.Input.Order, int>(o => o.Index));
            FreeSpaces = new List<FreeSpaceLayer>(p.FreeSpaces.Count);
            for (int i = 0; i < p.FreeSpaces.Count; i++)
            {
                FreeSpaces.Add(p.FreeSpaces[i].Copy());
            }
        }

        #region properties
        [DataMember]
        public string ID { get; set; }
		/// <summary>
		/// Count of visible elements, raised by AddAssignment and lowered by RemoveAssignment. When
		/// it is below Assignments.Count, AddAssignment fills a null slot instead of appending.
		/// </summary>
		[DataMember]
		public int NrAssignments { get; protected set; }
		[DataMember]
		public int NrInvisibleAssignments { get; protected set; }
		/// <summary>
		/// Identity of this package inside a Solution; elements refer back to it through
		/// EnclosingPackageIndex, and the copy constructor keeps it.
		/// </summary>
		[DataMember]
		public Guid Index { get; set; }
		[DataMember]
		public PackageType PackageType { get; set; }
		/// <summary>
		/// Positions match each element's Index. RemoveAssignment shifts later elements down and
		/// resets their Index so that the two stay equal.
		/// </summary>
		[DataMember]
		public List<IAssignableElement> Assignments { get; set; }
		/// <summary>
		/// AddInvisibleAssignment leaves FreeSpaces, Voidage and costs unchanged, and
		/// GetIdleCapacity ignores these elements, yet each one adds 10 to Invalidity in Update.
		/// </summary>
		[DataMember]
		public List<IAssignableElement> InvisibleAssignments { get; set; }
		[DataMember]
		public SortedSet<Synoro.Products.PackagingManager.Model.Input.Order> VisibleOrders { get; set; } = new SortedSet<Synoro.Products.PackagingManager.Model.Input.Order>(KeyComparer.Create<Synoro.Products.PackagingManager.Model.Input.Order, int>(o => o.Index));
		[DataMember]
		public SortedSet<Synoro.Products.PackagingManager.Model.Input.Order> Orders { get; set; } = new SortedSet<Synoro.Products.PackagingManager.Model.Input.Order>(KeyComparer.Create<Synoro.Products.PackagingManager.Model.Input.Order, int>(o => o.Index));
		[DataMember]
		public int HandlingCosts { get; set; }
		/// <summary>
		/// Unused volume: it starts at the type volume, AddAssignment subtracts each element's
		/// volume and RemoveAssignment adds it back. The CanInsert checks compare element volume
		/// against it.
		/// </summary>
		[DataMember]
		public long Voidage { get; set; }
		/// <summary>
		/// Sum of hard errors, set by Update; each invisible element weighs 10.
		/// </summary>
		[DataMember]
		public int Invalidity { get; set; }
		[DataMember]
		public int NrPositioningErrors { get; set; }
		[DataMember]
		public int NrPackageClassErrors { get; set; }
		[DataMember]
		public int NrOverweightFromAbove { get; set; }
		[DataMember]
		public int NrItemsAboveErrors { get; set; }
		[DataMember]
		public int NrStackLevelErrors { get; set; }
		[DataMember]
		public int NrWeightAboveErrors { get; set; }
		[DataMember]
		public double ItemAllocationValue { get; set; }
		[DataMember]
		public double DischargePriorityValue { get; set; }
		/// <summary>
		/// These start values make an empty package's minimum exceed its maximum, so the first
		/// Math.Min and Math.Max in AddAssignment or SetOrders take the element's own priority.
		/// </summary>
		[DataMember]
		public int MinDischargePriority { get; set; } = Int32.MaxValue;
		[DataMember]
		public int MaxDischargePriority { get; set; } = -Int32.MaxValue;
		[DataMember]
		public double ImmediateDischargePriorityValue { get; set; }
		[DataMember]
		public double OrderGroupingValue { get; set; }
		/// <summary>
		/// Layers are sorted by Z, from the highest at index 0 to the lowest at the end; fromTop
		/// scans start at index 0.
		/// </summary>
		[DataMember]
		public List<FreeSpaceLayer> FreeSpaces { get; set; }
		[DataMember]
		public int MaxAssignmentHeight { get; set; }
		[DataMember]
		public double[] AssignmentSimilarityVector { get; set; }
		[DataMember]
		public double[] LocationSimilarityVector { get; set; }
		#endregion

		/// <summary>
		/// Returns the outer dimension of the type along a direction, or the stackable dimension
		/// when asked; any direction other than the three handled gives -1.
		/// </summary>
		public int GetSide(Direction i, bool stackableDimension=false)
		{
            switch (i)
            {
                case Direction.Height: 
                    if (stackableDimension) return PackageType.StackableHeight;
                    return PackageType.Height;
                case Direction.Width:
                    if (stackableDimension) return PackageType.StackableWidth;
                    return PackageType.Width;
                case Direction.Length:
                    if (stackableDimension) return PackageType.StackableLength;
                    return PackageType.Length;
            }
			return -1;
		}

		/// <summary>
		/// Returns the area of the face perpendicular to the direction: ground area for Height,
		/// long side for Width and broad side for Length; any other direction gives -1.
		/// </summary>
		public long GetArea(Direction i)
		{
            switch (i)
            {
                case Direction.Height: return PackageType.GroundArea;
                case Direction.Width: return PackageType.LongsideArea;
                case Direction.Length: return PackageType.BroadsideArea;
            }
			return -1;
		}

        public long GetStackableArea(Direction i)
        {
            switch (i)
            {
                case Direction.Height: return PackageType.StackableGroundArea;
                case Direction.Width: return PackageType.StackableLongsideArea;
                case Direction.Length: return PackageType.StackableBroadsideArea;
            }
            return -1;
        }

		/// <summary>
		/// Overload, not an override of object.Equals. It requires the same PackageType, the same
		/// Voidage and equal list lengths, then compares the non-null entries in order. Null gaps
		/// at different positions still compare equal: [A, null, B] matches [A, B, null].
		/// </summary>
		public bool Equals(Package p)
		{
			if (p == this) return true;
			if (p == null) return false;
			if (PackageType != p.PackageType || Voidage != p.Voidage || Assignments.Count != p.Assignments.Count ||
				InvisibleAssignments.Count != p.InvisibleAssignments.Count) return false;
			for (int i = 0, j = 0; (i < Assignments.Count) && (j < p.Assignments.Count); i++, j++)
			{
				for (; i < Assignments.Count && Assignments[i] == null; i++) ;
				for (; j < p.Assignments.Count && p.Assignments[j] == null; j++) ;
				// After the nulls are skipped, one list running out while the other still has an
				// element means the contents differ; otherwise the current pair is compared.
				if ((i == Assignments.Count ^ j == p.Assignments.Count) ||
					(i < Assignments.Count && !Assignments[i].Equals(p.Assignments[j]))) return false;
			}
			for (int i = 0, j = 0; (i < InvisibleAssignments.Count) && (j < p.InvisibleAssignments.Count); i++, j++)
			{
				for (; i < InvisibleAssignments.Count && InvisibleAssignments[i] == null; i++) ;
				for (; j < p.InvisibleAssignments.Count && p.InvisibleAssignments[j] == null; j++) ;
				if ((i == InvisibleAssignments.Count ^ j == p.InvisibleAssignments.Count) ||
					(i < InvisibleAssignments.Count && !InvisibleAssignments[i].Equals(p.InvisibleAssignments[j]))) return false;
			}
			return true;
		}

		/// <summary>
		/// Remaining payload is MaxWeight minus the weights of the non-null visible elements. It
		/// turns negative when the package is overloaded, which Update reports as
		/// PackageOverweight.
		/// </summary>
		public int GetIdleCapacity(Solution s)
		{
			int weightStack = PackageType.MaxWeight;
			foreach (IAssignableElement ai in Assignments)
			{
				if (ai != null) weightStack -= ai.GetWeight(s);
			}
			return weightStack;
		}

		/// <summary>
		/// Tare plus contents, derived as Weight + (MaxWeight - idle). Example: tare 20, MaxWeight
		/// 500 and contents 120 give idle 380 and 20 + 500 - 380 = 140.
		/// </summary>
		public int GetWeight(Solution s)
		{
			return PackageType.Weight + PackageType.MaxWeight - GetIdleCapacity(s);
		}

		/// <summary>
		/// A different PackageType returns 0. Otherwise non-null pairs are compared in list order
		/// with IsSimilar, and each mismatch counts once. The count is divided by this package's
		/// element count, so a higher value means more differing pairs. Example: 4 elements with
		/// one dissimilar pair give 0.25.
		/// </summary>
		public double GetSimilarity(Solution s, Package p)
		{
			if (p.PackageType != PackageType) return 0;
			int w = 0;
			for (int i = 0, j = 0; (i < Assignments.Count) && (j < p.Assignments.Count); i++, j++)
			{
				for (; i < Assignments.Count && Assignments[i] == null; i++) ;
				for (; j < p.Assignments.Count && p.Assignments[j] == null; j++) ;
				// When one list runs out of non-null elements first, that counts as one mismatch,
				// and the outer loop then ends.
				if ((i == Assignments.Count ^ j == p.Assignments.Count) ||
					(i < Assignments.Count && !Assignments[i].IsSimilar(s, p.Assignments[j])))
				{
					w++;
				}
			}
			for (int i = 0, j = 0; (i < InvisibleAssignments.Count) && (j < p.InvisibleAssignments.Count); i++, j++)
			{
				for (; i < InvisibleAssignments.Count && InvisibleAssignments[i] == null; i++) ;
				for (; j < p.InvisibleAssignments.Count && p.InvisibleAssignments[j] == null; j++) ;
				if ((i == InvisibleAssignments.Count ^ j == p.InvisibleAssignments.Count) ||
					(i < InvisibleAssignments.Count && !InvisibleAssignments[i].IsSimilar(s, p.InvisibleAssignments[j])))
				{
					w++;
				}
			}
			// NaN when both counts are zero.
			return (double) w / (NrAssignments + NrInvisibleAssignments);
		}

        /// <summary>
        /// Checks one given layer without rotation, using the element's current length, width and
        /// height. Stacking filters for that layer are applied first, then weight, then volume, and
        /// finally the layer searches for a location.
        /// </summary>
        public bool CanInsertItem(IAssignableElement item, out Location loc, int layer, Solution s, bool checkWeight = true)
		{
			loc = null;
			List<Rectangle> stackableSpaces = null;
			if (!PrepareStackingObstacles(item, FreeSpaces[layer], s, ref stackableSpaces)) return false;
			int weightStack = GetIdleCapacity(s);
            if (s != null && checkWeight)
            {
                // Walks up the nesting chain: GetAssignedPackage returns the element that stands
                // for this package inside its parent, and that element's EnclosingPackageIndex
                // names the parent. The loop ends at a package that is not assigned anywhere.
                // Example: idle 50 here and 30 in the parent give a limit of 30.
                IAssignableElement ae = s.GetAssignedPackage(Index);
                while (ae != null)
                {
                    Package p = s.GetPackage(ae.EnclosingPackageIndex);
                    weightStack = Math.Min(weightStack, p.GetIdleCapacity(s));
                    ae = s.GetAssignedPackage(p.Index);
                }
            }
			// With checkWeight false, only volume and geometry are checked.
			if ((!checkWeight || item.GetWeight(s) <= weightStack) && item.GetVolume(s) <= Voidage)
			{
				return FreeSpaces[layer].CanInsertItem(item.GetLength(s), item.GetWidth(s), item.GetHeight(s), item.AllowsStacking(s).Value, out loc, stackableSpaces);
			}
			return false;
		}

		/// <summary>
		/// Sums the side area of ai that touches something: package walls first, then each other
		/// element's contact with ai. The loop stops once the total reaches ai's full side area.
		/// </summary>
		public long GetLateralContactArea(Solution s, IAssignableElement ai)
		{
			// All four vertical faces: two broad sides and two long sides.
			long max = (ai.GetLongsideArea(s) + ai.GetBroadsideArea(s))*2;
			long u = 0;
			// Touching the left or right wall adds a broad side, and touching the front or back
			// wall adds a long side. Example: an element in the corner at X 0, Y 0 starts with one
			// broad side plus one long side.
			if (ai.Location.X == 0) u += ai.GetBroadsideArea(s);
            if (ai.Location.X + ai.GetLength(s) == PackageType.Length) u += ai.GetBroadsideArea(s);
            if (ai.Location.Y == 0) u += ai.GetLongsideArea(s);
            if (ai.Location.Y + ai.GetWidth(s) == PackageType.Width) u += ai.GetLongsideArea(s);
			for (int j = 0; u < max && j < Assignments.Count; j++)
			{
				IAssignableElement aj = Assignments[j];
				if (aj == null) continue;
				u += aj.GetLateralContactArea(s, ai);
			}
			return u;
		}

        /// <summary>
        /// Tries the current orientation in every layer, then other orientations when rotate is set
        /// and positioning permits. On success the element itself is rotated to the orientation
        /// that fitted, and loc belongs to that orientation; on failure it keeps its orientation.
        /// Orientations that repeat an equal dimension are skipped because they give the same box.
        /// </summary>
        public bool CanInsertItem(IAssignableElement assignedItem, out Location loc, Solution s, bool fromTop = true, bool checkWeight = true, bool rotate = false)
		{
			int weightStack = GetIdleCapacity(s);
			PositioningType pt = assignedItem.GetAvailablePositioning(s, this);
			// Dimensions are read once before any rotation, so every attempt below permutes the
			// original l, b and h.
			int l = assignedItem.GetLength(s), b = assignedItem.GetWidth(s), h = assignedItem.GetHeight(s);
			loc = null;
			if (s != null && checkWeight)
			{
				IAssignableElement ae = s.GetAssignedPackage(Index);
				while (ae != null)
				{
					Package p = s.GetPackage(ae.EnclosingPackageIndex);
					weightStack = Math.Min(weightStack, p.GetIdleCapacity(s));
					ae = s.GetAssignedPackage(p.Index);
				}
			}
            if ((!checkWeight || assignedItem.GetWeight(s) <= weightStack) && assignedItem.GetVolume(s) <= Voidage)
            {
                for (int i = 0; i < FreeSpaces.Count; i++)
                {
                    // With fromTop the scan runs from index 0, the highest layer, downward;
                    // otherwise it runs from the lowest layer up.
                    int z = fromTop ? i : (FreeSpaces.Count - 1 - i);
                    // Reset for each layer because PrepareStackingObstacles fills it from that
                    // layer's occupied surface.
                    List<Rectangle> stackableSpaces = null;
                    if (!PrepareStackingObstacles(assignedItem, FreeSpaces[z], s, ref stackableSpaces)) continue;
                    if (FreeSpaces[z].CanInsertItem(l, b, h, assignedItem.AllowsStacking(s).Value, out loc, stackableSpaces)) return true;
                }
                // Fix allows no rotation.
                if (!rotate || pt == PositioningType.Fix) return false;
                // Swaps length and width (a turn about the height axis); this is skipped when the
                // two are equal.
                if (b != l)
                {
                    for (int i = 0; i < FreeSpaces.Count; i++)
                    {
                        int z = fromTop ? i : (FreeSpaces.Count - 1 - i);
                        List<Rectangle> stackableSpaces = null;
                        if (!PrepareStackingObstacles(assignedItem, FreeSpaces[z], s, ref stackableSpaces)) continue;
                        if (FreeSpaces[z].CanInsertItem(b, l, h, assignedItem.AllowsStacking(s).Value, out loc, stackableSpaces))
                        {
                            assignedItem.Rotate(Direction.Height);
                            return (true);
                        }
                    }
                }
                // Rotatable allows only the flat turn; the remaining attempts change which side
                // becomes the height.
                if (pt == PositioningType.Rotatable)
                    return false;
                if (l != h)
                {
                    // For Any, both height-changing families are tried; for other positioning
                    // types, only the shorter horizontal side may become the height. Example: l
                    // 30, b 50, h 40 tries (40, 50, 30) and (50, 40, 30) here, and skips the next
                    // block because b < l is false.
                    if (pt == PositioningType.Any || l < b)
                    {
                        for (int i = 0; i < FreeSpaces.Count; i++)
                        {
                            int z = fromTop ? i : (FreeSpaces.Count - 1 - i);
                            List<Rectangle> stackableSpaces = null;
                            if (!PrepareStackingObstacles(assignedItem, FreeSpaces[z], s, ref stackableSpaces)) continue;
                            if (FreeSpaces[z].CanInsertItem(h, b, l, assignedItem.AllowsStacking(s).Value, out loc, stackableSpaces))
                            {
                                assignedItem.Rotate(Direction.Width);
                                return (true);
                            }
                        }
                        if (b != h)
                        {
                            for (int i = 0; i < FreeSpaces.Count; i++)
                            {
                                int z = fromTop ? i : (FreeSpaces.Count - 1 - i);
                                List<Rectangle> stackableSpaces = null;
                                if (!PrepareStackingObstacles(assignedItem, FreeSpaces[z], s, ref stackableSpaces)) continue;
                                if (FreeSpaces[z].CanInsertItem(b, h, l, assignedItem.AllowsStacking(s).Value, out loc, stackableSpaces))
                                {
                                    assignedItem.Rotate(Direction.Width);
                                    assignedItem.Rotate(Direction.Height);
                                    return (true);
                                }
                            }
                        }
                    }
                }
                // Turn about the length axis: the width becomes the height, optionally followed by
                // a length and width swap.
                if (b != h)
                {
                    if (pt == PositioningType.Any || b < l)
                    {
                        for (int i = 0; i < FreeSpaces.Count; i++)
                        {
                            int z = fromTop ? i : (FreeSpaces.Count - 1 - i);
                            List<Rectangle> stackableSpaces = null;
                            if (!PrepareStackingObstacles(assignedItem, FreeSpaces[z], s, ref stackableSpaces)) continue;
                            if (FreeSpaces[z].CanInsertItem(l, h, b, assignedItem.AllowsStacking(s).Value, out loc, stackableSpaces))
                            {
                                assignedItem.Rotate(Direction.Length);
                                return (true);
                            }
                        }
                        if (l != h)
                        {
                            for (int i = 0; i < FreeSpaces.Count; i++)
                            {
                                int z = fromTop ? i : (FreeSpaces.Count - 1 - i);
                                List<Rectangle> stackableSpaces = null;
                                if (!PrepareStackingObstacles(assignedItem, FreeSpaces[z], s, ref stackableSpaces)) continue;
                                if (FreeSpaces[z].CanInsertItem(h, l, b, assignedItem.AllowsStacking(s).Value, out loc, stackableSpaces))
                                {
                                    assignedItem.Rotate(Direction.Length);
                                    assignedItem.Rotate(Direction.Height);
                                    return (true);
                                }
                            }
                        }
                    }
                }
            }
			return false;
		}

		/// <summary>
		/// Same as the single-layer item check, but over all layers, for a whole package at its
		/// type's outer dimensions and without rotation. Weight is the package's tare plus
		/// contents, and stacking uses its type's flag and its own discharge priority range.
		/// </summary>
		public bool CanInsertPackage(Package package, out Location loc, Solution s, bool fromTop = true, bool checkWeight = true)
		{
			int weightStack = GetIdleCapacity(s);
			loc = null;
			if (s != null && checkWeight)
			{
				IAssignableElement ae = s.GetAssignedPackage(Index);
				while (ae != null)
				{
					Package p = s.GetPackage(ae.EnclosingPackageIndex);
					weightStack = Math.Min(weightStack, p.GetIdleCapacity(s));
					ae = s.GetAssignedPackage(p.Index);
				}
			}
			if ((!checkWeight || package.GetWeight(s) <= weightStack) && package.PackageType.Volume <= Voidage)
			{
				for (int i = 0; i < FreeSpaces.Count; i++)
				{
					int z = fromTop ? i : (FreeSpaces.Count - 1 - i);
					List<Rectangle> stackableSpaces = null;
					if (!PrepareStackingObstacles(package, FreeSpaces[z], s, ref stackableSpaces)) continue;
					if (FreeSpaces[z].CanInsertItem(package.GetSide(Direction.Length), package.GetSide(Direction.Width), package.GetSide(Direction.Height), package.PackageType.AllowsStacking.Value, out loc, stackableSpaces)) return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Greedy trial placement of many items that changes neither this package nor the items.
        /// loc needs one entry per item, and non-null entries count as already placed. Found
        /// locations are written into loc and their indices appended to orderList in placement
        /// order. Items placed here open virtual layers at their tops so that later items can stack
        /// on them. Returns how many were placed.
        /// </summary>
        public int CanInsertAnyItems(List<IAssignableElement> assignedItems, ref List<Location> loc, ref List<int> orderList, Solution s, bool checkWeight = false)
        {
            // If the first element's order forbids mixing, only items of that order are
            // considered; otherwise order is null and items are not filtered by order.
            Synoro.Products.PackagingManager.Model.Input.Order order = GetSingleOrder(s);
            int numberItemsInserted = 0;
            int maxInsert = assignedItems.Count;
            // zList, addOccupied and stackableSpaces are parallel lists for items placed during
            // this call: ascending top height, footprint and stackable top rectangle share an
            // index.
            List<int> zList = new List<int>();
            List<Rectangle> addOccupied = new List<Rectangle>();
            List<Rectangle> stackableSpaces = new List<Rectangle>();
            // With checkWeight false, the default, weight is not limited.
            int idleCapacity = checkWeight ? GetIdleCapacity(s) : Int32.MaxValue;
            if (s != null && checkWeight)
            {
                IAssignableElement ae = s.GetAssignedPackage(Index);
                while (ae != null)
                {
                    Package p = s.GetPackage(ae.EnclosingPackageIndex);
                    idleCapacity = Math.Min(idleCapacity, p.GetIdleCapacity(s));
                    ae = s.GetAssignedPackage(p.Index);
                }
            }
            // Layers are visited from the lowest (last index) upward; i = -1 is an extra pass that
            // flushes pending virtual layers above the highest real one.
            for (int i = FreeSpaces.Count - 1; i >= -1; i--)
            {
                // Before a real layer is processed, each pending top height below it becomes a
                // virtual layer, derived from the layer just processed at height zList[0]. The
                // inner call consumes the entries at that layer's Z.
                while (zList.Count > 0 && (i == -1 || zList[0] < FreeSpaces[i].Z))
                {
                    numberItemsInserted += 
                        CanInsertAnyItemsInLayer(s, FreeSpaces[i+1].GetNextLayer(PackageType.Height - zList[0], zList[0]), assignedItems, ref addOccupied, ref stackableSpaces, ref zList, ref loc, order, maxInsert - numberItemsInserted, ref orderList, ref idleCapacity);
                    if (numberItemsInserted == maxInsert) return (numberItemsInserted);
                }
                if (i != -1)
                {
                    numberItemsInserted += 
                        CanInsertAnyItemsInLayer(s, FreeSpaces[i], assignedItems, ref addOccupied, ref stackableSpaces, ref zList, ref loc, order, maxInsert - numberItemsInserted, ref orderList, ref idleCapacity);
                    if (numberItemsInserted == maxInsert) return (numberItemsInserted);
                }
            }
            return (numberItemsInserted);
        }

        /// <summary>
        /// Collects every rectangle in any layer where item could go at its current orientation.
        /// zList is filled in parallel with the Z of the layer each rectangle came from. With
        /// checkWeight, an item heavier than this package's own idle capacity gets an empty list;
        /// enclosing packages are not consulted here.
        /// </summary>
        public List<Rectangle> GetInsertArea(Solution s, IAssignableElement item, out List<int> zList, bool checkWeight = false)
        {
            List<Rectangle> freeSurface = new List<Rectangle>();
            zList = new List<int>();
            if (checkWeight && item.GetWeight(s) > GetIdleCapacity(s))
                return (freeSurface);
            List<Rectangle> occupied = null;
            // True when item is currently assigned here at its own Index; its footprint is then
            // passed to GetObstacles for each layer above its bottom.
            bool withoutItem = item.Index >= 0 && item.Index < Assignments.Count && item == Assignments[item.Index];
            if (withoutItem)
            {
                occupied = new List<Rectangle> { 
                    new Rectangle(item.Location.X, item.Location.Y, item.Location.X + item.GetLength(s), item.Location.Y + item.GetWidth(s))
                };
            }
            for (int i = 0; i < FreeSpaces.Count; i++)
            {
                FreeSpaceLayer fs = FreeSpaces[i];
                List<Rectangle> stackableSpaces;
                // Items that forbid stacking consider only ground-level layers.
                if (!item.AllowsStacking(s).Value && fs.Z > 0) continue;
                stackableSpaces = fs.OccupiedOrEmpty;
                if (withoutItem && fs.Z > item.Location.Z)
                {
                    fs.GetObstacles(ref stackableSpaces, occupied, null);
                }
                if (!PrepareStackingObstacles(item, fs, s, ref stackableSpaces))
                    continue;
                // GetInsertArea can append several rectangles at once, so zList is padded until
                // its length matches.
                freeSurface.AddRange(fs.GetInsertArea(item.GetLength(s), item.GetWidth(s), item.GetHeight(s), stackableSpaces));
                while (zList.Count < freeSurface.Count) zList.Add(fs.Z);
            }
            return (freeSurface);
        }

        /// <summary>
        /// Places as many unplaced items as fit into one layer, real or virtual. Each placed item's
        /// top and footprint is recorded in the parallel lists for later layers. Returns the number
        /// placed here, at most maxInsert.
        /// </summary>
        public int CanInsertAnyItemsInLayer(Solution s, FreeSpaceLayer layer, List<IAssignableElement> assignedItems, ref List<Rectangle> addOccupied, ref List<Rectangle> stackableSpaces, ref List<int> zList, ref List<Location> loc, Synoro.Products.PackagingManager.Model.Input.Order order, int maxInsert, ref List<int> orderList, ref int idleCapacity)
        {
            List<Rectangle> ignore = new List<Rectangle>();
            int numberItemsInserted = 0;
            // Earlier placements whose top is exactly this layer's Z become surfaces to stand on:
            // their stackable rectangles go to ignore, and their entries leave the front of the
            // ascending lists.
            while (zList.Count > 0 && zList[0] == layer.Z)
            {
                ignore.Add(stackableSpaces[0]);
                stackableSpaces.RemoveAt(0);
                zList.RemoveAt(0);
            }
            List<Rectangle> freeSurface = layer.OccupiedOrEmpty;
            if (addOccupied.Count > 0 || ignore.Count > 0)
            {
                layer.GetObstacles(ref freeSurface, addOccupied, ignore);
                // Drops the footprints whose zList entries were just popped, keeping addOccupied
                // aligned with zList and stackableSpaces. Example: 3 footprints and 2 remaining
                // stackable spaces remove the first footprint.
                addOccupied.RemoveRange(0, addOccupied.Count - stackableSpaces.Count);
            }

            for (int i = 0; i < assignedItems.Count; i++)
            {
                if (loc[i] != null) continue;
                IAssignableElement ai = assignedItems[i];
                if (ai == null) continue;
                if (order != null && order != ai.GetOrder(s)) continue;
                // idleCapacity is shared by ref across layers, so each placement lowers the budget
                // for all later ones.
                if (ai.GetWeight(s) > idleCapacity) continue;
                Location tloc;
                if (!layer.CanInsertItem(ai.GetLength(s), ai.GetWidth(s), ai.GetHeight(s), ai.AllowsStacking(s).Value, out tloc, freeSurface))
                    continue;

                idleCapacity -= ai.GetWeight(s);
                orderList.Add(i);
                numberItemsInserted++;
                loc[i] = tloc;
                if (numberItemsInserted == maxInsert) return (numberItemsInserted);
                // An item that forbids stacking above blocks the space up to the package height.
                int stackableHeight = ai.AllowsStackingAbove(s).Value ? layer.Z + ai.GetHeight(s) : PackageType.Height;
                int insertIndex = zList.Count;
                // Keeps zList ascending: the new entry goes before the first entry at or above its
                // height, and its footprint and stackable rectangle go to the same index.
                for (int j = 0; j < zList.Count; j++)
                {
                    if (zList[j] >= stackableHeight)
                    {
                        insertIndex = j;
                        break;
                    }
                }
                zList.Insert(insertIndex, stackableHeight);
                addOccupied.Insert(insertIndex, new Rectangle(
                    tloc.X, tloc.Y,
                    tloc.X + ai.GetLength(s), tloc.Y + ai.GetWidth(s)));
                // The stackable top is centred on the footprint. Example: length 60 with stackable
                // length 40 gives lengthDif 10 and a stackable span from X + 10 to X + 50.
                int lengthDif = (ai.GetLength(s) - ai.GetStackableLength(s)) / 2;
                int widthDif = (ai.GetWidth(s) - ai.GetStackableWidth(s)) / 2;
                stackableSpaces.Insert(insertIndex, new Rectangle(
                    tloc.X + lengthDif, tloc.Y + widthDif,
                    tloc.X + ai.GetLength(s) - lengthDif, tloc.Y + ai.GetWidth(s) - widthDif));

                // Refreshes the obstacle surface so the next item in this layer avoids the one
                // just placed.
                layer.GetObstacles(ref freeSurface, addOccupied, null);
            }
            return (numberItemsInserted);
        }

		/// <summary>
		/// Checks whether ai fits exactly at its current Location. It searches for the layer with
		/// the same Z, skipping raised layers for elements that forbid stacking, and returns false
		/// when there is none. AddAssignment uses this when check is set.
		/// </summary>
		public bool CanInsertItem(Solution s, IAssignableElement ai)
		{
			FreeSpaceLayer fs = null;
			for (int j = 0; j < FreeSpaces.Count; j++)
			{
				FreeSpaceLayer fsj = FreeSpaces[j];
				if (fsj.Z > 0 && !ai.AllowsStacking(s).Value) continue;
				if (fsj.Z == ai.Location.Z)
				{
					fs = fsj;
					break;
				}
			}
            List<Rectangle> stackableSpaces = null;
			if (fs == null || !PrepareStackingObstacles(ai, fs, s, ref stackableSpaces)) return false;
			return fs.CanInsertItem(ai.GetLength(s), ai.GetWidth(s), ai.GetHeight(s), ai.Location, stackableSpaces);
		}

		/// <summary>
		/// Decides whether item can be taken out without leaving anything partly supported.
		/// itemsAbove receives, in ascending Z, every element fully carried by item or by elements
		/// already collected. Any element with some support but not full support returns false.
		/// </summary>
		public bool CanRemoveItem(IAssignableElement item, ref List<IAssignableElement> itemsAbove, Solution s)
		{
			itemsAbove = new List<IAssignableElement>();
			int itemTopHeight = item.Location.Z + item.GetHeight(s);
			// An element that reaches the package top has nothing above it.
			if (itemTopHeight != PackageType.Height)
			{
				// Only elements whose bottom is at or above item's top are listed, lowest first,
				// so supporters are collected before the elements resting on them.
				List<IAssignableElement> ail = GetVerticalSortedAssignmentsFromTo(itemTopHeight);
				for (int i = 0; i < ail.Count; i++)
				{
					IAssignableElement ai = ail[i];
					int b = ai.GetBearingSurface(s, item);
					// Support from collected elements is summed only when the element does not
					// touch item itself; the sum stops once it covers the whole ground area.
					if (b == 0)
					{
						for (int j = 0; j < itemsAbove.Count; j++)
						{
							b += ai.GetBearingSurface(s, itemsAbove[j]);
							if (b == ai.GetGroundArea(s)) break;
						}
					}
					if (b == ai.GetGroundArea(s))
						itemsAbove.Add(ai);
					else if (b != 0)
						return false;
				}
			}
			// If the package still holds other elements, it remains and the item is removable. If
			// item is its only element and the package is nested, removing it would empty the
			// package, so the question passes to the parent; that call replaces itemsAbove with
			// the parent's list.
			if (s == null || NrAssignments > 1) return true;
			IAssignableElement e = s.GetAssignedPackage(Index);
			return e == null || s.Packages[e.EnclosingPackageIndex].CanRemoveItem(e, ref itemsAbove, s);
		}

		/// <summary>
		/// A nested package counts as empty when it is itself empty, so a package holding only
		/// empty packages is empty.
		/// </summary>
		public bool IsEmpty(Solution s)
		{
			if (NrAssignments == 0) return true;
			for (int i = 0; i < Assignments.Count; i++)
			{
				IAssignableElement ai = Assignments[i];
				if (ai == null) continue;
				if (!ai.IsEmpty(s)) return false;
			}
			return true;
		}

		/// <summary>
		/// Voidage and idle capacity are scaled by 1/100 before their cost rates. Example:
		/// CostsPerUnit 10, handling 5, Voidage 2000 at rate 0.01 and idle 300 at rate 0.02 give 10
		/// + 5 + 0.2 + 0.06 = 15.26.
		/// </summary>
		public double GetCosts(Solution s)
		{
			return PackageType.CostsPerUnit + HandlingCosts + Voidage/100.0 * s.Input.Configuration.VoidageCosts + GetIdleCapacity(s) / 100.0 * s.Input.Configuration.IdleCapacityCosts;
		}

        #region get assigned element collections

        /// <summary>
        /// Returns a vertical sorted list of all assigned elements that have a placement height that overlaps the given interval.
        /// </summary>
        /// <param name="min">Lower part of the given interval</param>
        /// <param name="max">Upper part of the given interval</param>
        /// <returns></returns>
        public List<IAssignableElement> GetVerticalSortedAssignmentsFromTo(int min, int max = Int32.MaxValue, bool invalid = false)
        {
            // Insertion sort by bottom Z; the filter compares only Location.Z with min and max,
            // both inclusive. A new element goes before the first found element with equal or
            // higher Z, so among equal Z values, later list entries come first.
            List<IAssignableElement> assignmentsFound = new List<IAssignableElement>();
            List<IAssignableElement> assignments = invalid ? InvisibleAssignments : Assignments;
            for (int j = 0; j < assignments.Count; j++)
            {
                IAssignableElement ai = assignments[j];
                if (ai == null) continue;
                int aiz = ai.Location.Z;
                if (aiz < min || aiz > max) continue;
                bool assigned = false;
                for (int i = 0; i < assignmentsFound.Count; i++)
                {
                    if (aiz > assignmentsFound[i].Location.Z) continue;
                    assignmentsFound.Insert(i, ai);
                    assigned = true;
                    break;
                }
                if (!assigned)
                {
                    assignmentsFound.Add(ai);
                }
            }
            return assignmentsFound;
        }

        /// <summary>
        /// Returns a horizontal sorted list of all assigned elements that have a lateral position that overlaps the given interval.
        /// </summary>
        /// <param name="min">Lower part of the given interval</param>
        /// <param name="broadside">If <code>true</code> the direction from the left to the right is used;
        /// from the front to the back will be assumed otherwise</param>
        /// <param name="max">Upper part of the given interval</param>
        /// <param name="invalid">If <code>true</code>, the list will contain all invalid assigned elements;
        /// items that were assigned to each other in an earlier plan and are being removed in this one for example</param>
        /// <returns></returns>
        public List<IAssignableElement> GetHorizontalSortedAssignmentsFromTo(int min, bool? broadside = null, int max = Int32.MaxValue, bool invalid = false)
		{
			List<IAssignableElement> assignmentsFound = new List<IAssignableElement>();
			List<IAssignableElement> assignments = invalid? InvisibleAssignments : Assignments;
			for (int j = 0; j < assignments.Count; j++)
			{
				IAssignableElement ai = assignments[j];
				if (ai == null) continue;
				// The default axis is chosen once, at the first non-null element: X when the type
				// packs along Length, otherwise Y. Sorting then works as in the vertical version.
				if (!broadside.HasValue) broadside = PackageType.PackingDirection == Direction.Length;
				int aix = broadside.Value? ai.Location.X : ai.Location.Y;
				if (aix < min || aix > max) continue;
				bool assigned = false;
				for (int i = 0; i < assignmentsFound.Count; i++)
				{
					if (aix > (broadside.Value ? assignmentsFound[i].Location.X : assignmentsFound[i].Location.Y)) continue;
					assignmentsFound.Insert(i, ai);
					assigned = true;
					break;
				}
				if (!assigned)
				{
					assignmentsFound.Add(ai);
				}
			}
			return assignmentsFound;
		}
        #endregion

        #region discharge priority & order grouping

        /// <summary>
        /// Zero when the package is empty or this criterion has no importance. Otherwise the
        /// vertical violations, plus the horizontal ones unless packing is along the height, are
        /// divided by NrAssignments. Example: 2 vertical and 1 horizontal violations with 6
        /// elements give 0.5.
        /// </summary>
        void SetDischargePriorityValue(Solution s)
        {
            if (NrAssignments == 0 || s.Input.ImportanceDischargePriority == 0)
            {
                DischargePriorityValue = 0;
                return;
            }
            DischargePriorityValue = CheckVerticalDischargePriority(s);
            if (PackageType.PackingDirection != Direction.Height)
            {
                DischargePriorityValue += CheckHorizontalDischargePriority(s);
            }
            DischargePriorityValue /= NrAssignments;
        }

        /// <summary>
        /// Groups visible elements by order (compared with !=) and keeps each group's bounding box,
        /// volume sum and count in parallel lists indexed alike. A single-element group adds 1; any
        /// other group adds box volume divided by element volume. Example: two 10×10×10 elements
        /// side by side give 2000/2000 = 1, and with a gap of 10 between them 3000/2000 = 1.5.
        /// </summary>
        public void SetOrderGroupingValue(Solution s)
        {
            OrderGroupingValue = 0;
            if (s.Input.ImportanceOrderGrouping == 0)
                return;
            List<Synoro.Products.PackagingManager.Model.Input.Order> orders = new List<Synoro.Products.PackagingManager.Model.Input.Order>();
            List<Int64> volumes = new List<Int64>();
            List<int> lefts = new List<int>();
            List<int> rights = new List<int>();
            List<int> fronts = new List<int>();
            List<int> backs = new List<int>();
            List<int> bottoms = new List<int>();
            List<int> tops = new List<int>();
            List<int> nr = new List<int>();
            for (int i = 0; i < Assignments.Count; i++)
            {
                IAssignableElement aii = Assignments[i];
                if (aii == null) continue;
                int iRight = aii.Location.X + aii.GetLength(s);
                int iBack = aii.Location.Y + aii.GetWidth(s);
                int iTop = aii.Location.Z + aii.GetHeight(s);
                // The loop runs one past the end: reaching j == orders.Count means the order is
                // new, so a group is started.
                for (int j = 0; j <= orders.Count; j++)
                {
                    if (j == orders.Count)
                    {
                        orders.Add(aii.GetOrder(s));
                        volumes.Add(aii.GetVolume(s));
                        lefts.Add(aii.Location.X);
                        rights.Add(iRight);
                        fronts.Add(aii.Location.Y);
                        backs.Add(iBack);
                        bottoms.Add(aii.Location.Z);
                        tops.Add(iTop);
                        nr.Add(1);
                        break;
                    }
                    if (aii.GetOrder(s) != orders[j]) continue;
                    volumes[j] += aii.GetVolume(s);
                    if (aii.Location.X < lefts[j])
                        lefts[j] = aii.Location.X;
                    if (iRight > rights[j])
                        rights[j] = iRight;
                    if (aii.Location.Y < fronts[j])
                        fronts[j] = aii.Location.Y;
                    if (iBack > backs[j])
                        backs[j] = iBack;
                    if (aii.Location.Z < bottoms[j])
                        bottoms[j] = aii.Location.Z;
                    if (iTop > tops[j])
                        tops[j] = iTop;
                    nr[j]++;
                    break;
                }
            }
            for (int j = 0; j < orders.Count; j++)
            {
                if (nr[j] == 1)
                    OrderGroupingValue++;
                else
                    OrderGroupingValue += ((double)(rights[j] - lefts[j]) * (backs[j] - fronts[j]) * (tops[j] - bottoms[j])) / volumes[j];
            }
        }

		/// <summary>
		/// Highest top of any visible element; 0 for an empty package.
		/// </summary>
		void SetMaxAssignmentHeight(Solution s)
		{
			MaxAssignmentHeight = 0;
			for (int i = 0; i < Assignments.Count; i++)
			{
				IAssignableElement aii = Assignments[i];
				if (aii == null) continue;
				MaxAssignmentHeight = System.Math.Max(MaxAssignmentHeight, aii.Location.Z + aii.GetHeight(s));
			}
		}

		/// <summary>
		/// Counts elements that rest on a lower element whose maximum discharge priority exceeds
		/// their own minimum, each element at most once. With forced immediate discharge, a package
		/// class that has sub package types and at least two elements, it also counts pairs whose
		/// priority ranges overlap strictly. That count, divided by the number of pairs, goes to
		/// ImmediateDischargePriorityValue.
		/// </summary>
		private int CheckVerticalDischargePriority(Solution s)
        {
			List<IAssignableElement> t = GetVerticalSortedAssignmentsFromTo(0, Int32.MaxValue);
			int x = 0;
			ImmediateDischargePriorityValue = 0;
			bool idDisc = (s.Input.Configuration.ForceImmediateDischargeSequence && PackageType.PackageClass.HasSubPackageTypes() && NrAssignments >= 2);
			// Walks from the highest bottom Z downward. Without idDisc, the first ground element
			// ends the scan, because every element after it in this order is also on the ground.
			for (int i = t.Count - 1; i >= 0; i--)
			{
				IAssignableElement ai = t[i];
				if (ai.Location.Z == 0 && !idDisc) break;
				for (int j = 0; j < i; j++)
				{
					IAssignableElement aj = t[j];
					// Each range's maximum must lie above the other's minimum. Example: ranges 1–3
					// and 2–4 overlap, while 1–2 and 2–3 do not.
					if (idDisc)
					{
						if (ai.GetMaxDischargePriority(s) > aj.GetMinDischargePriority(s) &&
							aj.GetMaxDischargePriority(s) > ai.GetMinDischargePriority(s))
						{
							ImmediateDischargePriorityValue++;
						}
						if (ai.Location.Z == 0) continue;
					}
					// t is ascending, so reaching an element at the same Z means every lower
					// element has been checked.
					if (ai.Location.Z == aj.Location.Z) break;
					// A violation needs both a bearing contact and ai's minimum below aj's
					// maximum.
					if (!(ai.GetMinDischargePriority(s) >= aj.GetMaxDischargePriority(s) ||
						  !ai.HasBearingSurface(s, aj)))
					{
						x++;
						break;
					}
				}
			}
			// Normalised by n(n-1)/2 pairs; for example, 4 elements give 6.
			if (idDisc) ImmediateDischargePriorityValue /= NrAssignments*(NrAssignments - 1)/2.0;
		    return x;
        }

        /// <summary>
        /// Same check along the packing axis: X when packing along Length, otherwise Y. An element
        /// counts when it is in front of an element nearer the origin whose maximum priority
        /// exceeds its own minimum. Elements at position 0 end the scan.
        /// </summary>
        private int CheckHorizontalDischargePriority(Solution s)
        {
            bool pb = PackageType.PackingDirection == Direction.Length;
            List<IAssignableElement> t = GetHorizontalSortedAssignmentsFromTo(0, pb);
            int x = 0;
            for (int i = t.Count - 1; i >= 0; i--)
            {
                IAssignableElement ai = t[i];
                int iiz = pb ? ai.Location.X : ai.Location.Y;
                if (iiz == 0) break;
                for (int j = 0; j < i; j++)
                {
                    IAssignableElement aj = t[j];
                    if (iiz == (pb ? aj.Location.X : aj.Location.Y)) break;
                    if (ai.GetMinDischargePriority(s) >= aj.GetMaxDischargePriority(s) ||
                        !ai.IsInFrontOf(s, aj, pb)) continue;
                    x++;
                    break;
                }
            }
            return x;
        }
        #endregion

        #region order stuff
        /// <summary>
        /// Only the first non-null element is inspected: its order is returned when that order
        /// forbids multi-order packaging, otherwise null. An empty package also gives null.
        /// </summary>
        public Synoro.Products.PackagingManager.Model.Input.Order GetSingleOrder(Solution s)
		{
			for (int i = 0; i < Assignments.Count; i++)
			{
				IAssignableElement aii = Assignments[i];
				if (aii == null) continue;
				return !aii.GetOrder(s).MultiOrderPackagingAllowed.Value ? aii.GetOrder(s) : null;
			}
			return null;
		}

		/// <summary>
		/// Clearing both lets the next SetOrders recompute them, because SetOrders returns early
		/// while Orders is non-empty.
		/// </summary>
		public void ClearOrders()
		{
			Orders = null;
			VisibleOrders = null;
		}

		/// <summary>
		/// Collects the orders and discharge priority range of the visible elements, recomputing
		/// nested packages first. level caps the recursion depth: it is limited by the package
		/// class Level, drops by one per nesting step, and below 0 nothing happens.
		/// </summary>
		public void SetOrders(Solution s, bool inklInvisibleAssignments = false, int level = 10)
		{
			// A non-empty Orders is kept as it is.
			if (Orders != null && Orders.Count > 0) return;
			if (level < 0) return;
			level = Math.Min(level, PackageType.PackageClass.Level);
			MinDischargePriority = Int32.MaxValue;
			MaxDischargePriority = -Int32.MaxValue;
			VisibleOrders = new SortedSet<Synoro.Products.PackagingManager.Model.Input.Order>(KeyComparer.Create<Synoro.Products.PackagingManager.Model.Input.Order, int>(o => o.Index));
			for (int i = 0; i < Assignments.Count; i++)
			{
				IAssignableElement ai = Assignments[i];
				if (ai == null) continue;
                if (!ai.IsItem())
					s.GetPackage(ai.GetIndex()).SetOrders(s, inklInvisibleAssignments, level -1);
				VisibleOrders.UnionWith(ai.GetOrders(s));
				MaxDischargePriority = Math.Max(ai.GetMaxDischargePriority(s), MaxDischargePriority);
				MinDischargePriority = Math.Min(ai.GetMinDischargePriority(s), MinDischargePriority);
			}
			// From here on, Orders and VisibleOrders are the same set object, so the unions below
			// also enter VisibleOrders.
			Orders = VisibleOrders;
			// Invisible elements are added when requested, or when the visible ones gave no
			// orders, as in a package whose elements are all invisible.
			if (!inklInvisibleAssignments && Orders.Count != 0) return;
			for (int i = 0; i < InvisibleAssignments.Count; i++)
			{
				IAssignableElement ai = InvisibleAssignments[i];
				if (ai == null) continue;
                if (!ai.IsItem())
                    s.GetPackage(ai.GetIndex()).SetOrders(s, inklInvisibleAssignments, level - 1);
				Orders.UnionWith(ai.GetOrders(s));
			}
		}
        #endregion

        #region height stuff

        /// <summary>
        /// Z of the highest free layer. When that layer sits at the package height, for example
        /// after an element that forbids stacking above, the highest element top is used instead.
        /// </summary>
        public double GetMaxPackingHeight(Solution s)
        {
            int pph = FreeSpaces[0].Z;
            if (pph == PackageType.Height)
            {
                pph = 0;
                for (int i = 0; i < Assignments.Count; i++)
                {
                    IAssignableElement ai = Assignments[i];
                    if (ai != null && ai.Location.Z + ai.GetHeight(s) > pph)
                        pph = ai.Location.Z + ai.GetHeight(s);
                }
            }
            return (pph);
        }

        /// <summary>
        /// Starts from the second-lowest layer's Z and lowers it to the top of any element that
        /// forbids stacking above and ends below it; a single layer gives 0.
        /// </summary>
        public double GetMinPackingHeight(Solution s)
        {
            if (FreeSpaces.Count == 1)
                return 0;
            int pgh = FreeSpaces[FreeSpaces.Count - 2].Z;
            for (int i = 0; i < Assignments.Count; i++)
            {
                IAssignableElement ai = Assignments[i];
                if (ai == null || ai.AllowsStackingAbove(s).Value || ai.Location.Z + ai.GetHeight(s) >= pgh)
                    continue;
                pgh = ai.Location.Z + ai.GetHeight(s);
            }
            return (pgh);
        }
        #endregion

        #region violations
        /// <summary>
        /// Processes elements from the highest bottom to the lowest, so everything sitting on ai
        /// already has its final counts. Example: C on B on A gives C 0 items above and 0 stack
        /// levels, B 1 and 1, A 2 and 2; two separate elements on A give A 2 items above and 1
        /// stack level. The counters are only increased here; Update resets them beforehand.
        /// </summary>
        public void UpdateStackLevels(Solution s)
        {
            List<IAssignableElement> assignments = Assignments.OrderByDescending(x => x.Location.Z).ToList();
            for (int i = 0; i < assignments.Count; i++)
            {
                IAssignableElement ai = assignments[i];
                int niai = 0;
                int snai = 0;
                for (int j = 0; j < i; j++)
                {
                    IAssignableElement aj = assignments[j];
                    if (!ai.IsDirectlyBelow(s, aj)) continue;
                    niai += aj.NrItemsAbove + 1;
                    snai = Math.Max(snai, aj.NrStackLevels + 1);
                    // With mixed-priority stacking forbidden, a pair is an error unless both carry
                    // one and the same priority.
                    if (!s.Input.Configuration.AllowDifferentDischargePriorityStacking)
                    {
                        if (ai.GetMaxDischargePriority(s) != aj.GetMinDischargePriority(s) || aj.GetMaxDischargePriority(s) != ai.GetMinDischargePriority(s))
                            NrItemsAboveErrors++;
                    }
                }
                ai.NrItemsAbove = niai;
                ai.NrStackLevels = snai;
                if (snai > ai.GetMaxStackLevel(s))
                    NrStackLevelErrors++;
            }
        }

        /// <summary>
        /// Same top-down order: each element's WeightAbove is the weight plus WeightAbove of every
        /// element directly on it. An element resting on two supporters adds its full weight to
        /// both.
        /// </summary>
        public void UpdateWeightAbove(Solution s)
        {
            List<IAssignableElement> assignments = Assignments.OrderByDescending(x => x.Location.Z).ToList();
            for (int i = 0; i < assignments.Count; i++)
            {
                IAssignableElement ai = assignments[i];
                int wai = 0;
                for (int j = 0; j < i; j++)
                {
                    IAssignableElement aj = assignments[j];
                    if (!ai.IsDirectlyBelow(s, aj)) continue;
                    wai += aj.WeightAbove + aj.GetWeight(s);
                }
                ai.WeightAbove = wai;
            }
        }

        /// <summary>
        /// Distributes load downward by contact area. Elements are visited from the highest bottom
        /// down, so weightAbove[i] is complete when i is reached. The counter is only increased
        /// here; Update resets NrOverweightFromAbove beforehand.
        /// </summary>
        public void CheckWeightFromAbove(Solution s, List<ViolationInformation> violations)
        {
            bool checkViolations = (violations != null);
            List<IAssignableElement> t = GetVerticalSortedAssignmentsFromTo(0);
            double[] weightAbove = new double[t.Count];
            for (int i = t.Count - 1; i >= 0; i--)
            {
                IAssignableElement ai = t[i];
                if (ai == null) continue;
                // An element is overloaded when its load exceeds its weight times
                // MaxRelativeWeightFromAbove, or when it carries any load while forbidding
                // stacking above. The reported overweight is the excess over that limit, or the
                // whole load in the second case.
                if (weightAbove[i] > ai.GetWeight(s) * s.Input.Configuration.MaxRelativeWeightFromAbove
                    || (!ai.AllowsStackingAbove(s).Value && weightAbove[i] > 0))
                {
                    if (checkViolations)
                    {
                        double overweight = weightAbove[i] - (ai.AllowsStackingAbove(s).Value ? ai.GetWeight(s) * s.Input.Configuration.MaxRelativeWeightFromAbove : 0);
                        violations.Add(new ViolationInformation(ai, ViolationType.OverweightFromAbove, overweight));
                    }
                    NrOverweightFromAbove++;
                }

                if (ai.Location.Z == 0) continue;
                // The load passed down is the load above plus the element's own weight multiplied
                // by 100.
                double val = weightAbove[i] + ai.GetWeight(s) * 100;
                int[] items = new int[i];
                int totalBearing = 0;
                int jstart = 0;
                // Scans lower elements downward and records each bearing contact until the
                // contacts cover the whole ground area; jstart then marks the lowest supporter. If
                // they never cover it, jstart stays 0 and all contacts found share the load.
                for (int j = i - 1; j >= 0; j--)
                {
                    int bearing = ai.GetBearingSurface(s, t[j]);
                    if (bearing == 0) continue;
                    totalBearing += bearing;
                    items[j] = bearing;
                    if (totalBearing != ai.GetGroundArea(s)) continue;
                    jstart = j;
                    break;
                }
                // Each supporter receives its contact's share of the total. Example: a ground area
                // of 100 on supporters with contacts 60 and 40, and val 500, gives 300 and 200.
                for (int j = i - 1; j >= jstart; j--)
                {
                    if (items[j] > 0)
                        weightAbove[j] += (double) items[j]/totalBearing*val;
                }
            }
        }

        void SetSimilarity(Solution s)
        {
        }

        /// <summary>
        /// Recomputes every score and error count and, when violations is not null, appends one
        /// ViolationInformation per problem; the same list is returned. Order matters: SetOrders
        /// runs before Orders is iterated, and each counter is reset right before the step that
        /// increases it.
        /// </summary>
        public List<ViolationInformation> Update(List<ViolationInformation> violations, Solution s)
        {
            bool checkViolations = violations != null;

            NrOverweightFromAbove = 0;
            CheckWeightFromAbove(s, violations);

            SetOrders(s);
            SetDischargePriorityValue(s);
            SetOrderGroupingValue(s);
            SetMaxAssignmentHeight(s);
            if (s.InitialSolution != null) SetSimilarity(s);

            NrPackageClassErrors = 0;
            NrPositioningErrors = 0;
            Invalidity = 0;
            double numerator = 0;
            double itemAllocationHeightPart = 0;
            double halfPackageTypeX = PackageType.Length/2.0;
            double halfPackageTypeY = PackageType.Width/2.0;
            long sumVolume = 0;
            PackageClass rp = PackageType.RequiredPacking;
            // A type that requires packing is an error while this package is not itself assigned
            // inside another package.
            if (rp != null && s.GetAssignedPackage(Index) == null)
            {
                if (checkViolations) violations.Add(new ViolationInformation(this, ViolationType.PackageClassError, 1));
                NrPackageClassErrors++;
            }

            // Each order in a multi-order package that forbids mixing adds one; for example, three
            // orders of which two forbid it add 2.
            foreach (var order in Orders)
            {
                if (Orders.Count > 1)
                {
                    if (!order.MultiOrderPackagingAllowed.Value)
                    {
                        Invalidity++;
                        if (checkViolations)
                            violations.Add(new ViolationInformation(this, ViolationType.UnallowedMultiOrderPackaging, 1));
                    }
                }
            }

            int totalA = 0;
            int totalW = PackageType.Weight;
            for (int i = 0; i < Assignments.Count; i++)
            {
                IAssignableElement ai = Assignments[i];
                if (ai == null) continue;
                totalA++;
                // Item allocation parts are accumulated only when the criterion matters; otherwise
                // ItemAllocationValue keeps its last value.
                if (s.Input.ImportanceItemAllocation != 0)
                {
                    sumVolume += ai.GetVolume(s);
                    // Centred packing measures the squared distance from the package centre to the
                    // element centre; otherwise it measures from the origin to the element's
                    // corner. Each is weighted by volume. Example: in a 100×60 package, a 20×20
                    // element at (0, 0) gives 40² + 20² = 2000 when centred.
                    if (PackageType.PackCentered.Value)
                    {
                        numerator += (Math.Pow(halfPackageTypeX - ai.Location.X - ai.GetLength(s) / 2.0, 2) + Math.Pow(halfPackageTypeY - ai.Location.Y - ai.GetWidth(s) / 2.0, 2)) * ai.GetVolume(s);
                    }
                    else
                    {
                        numerator += (Math.Pow(ai.Location.X, 2) + Math.Pow(ai.Location.Y, 2)) * ai.GetVolume(s);
                    }
                    // The height term is the element's centre height when spreading, otherwise its
                    // distance below the package top, as a fraction of package height and weighted
                    // by volume.
                    double h = PackageType.PackSpreaded.Value ? ai.Location.Z + ai.GetHeight(s) / 2.0 : PackageType.Height - (ai.Location.Z + ai.GetHeight(s) / 2.0);
                    itemAllocationHeightPart += ai.GetVolume(s) * h / PackageType.Height;
                }
                totalW += ai.GetWeight(s);
                // Elements are updated only when their EnclosingPackageIndex resolves to this
                // package.
                if (s.GetPackage(ai.EnclosingPackageIndex) == this) ai.Update(s);
                if (ai.PositioningError)
                {
                    if (checkViolations) violations.Add(new ViolationInformation(ai, ViolationType.PositioningError, 1));
                    NrPositioningErrors++;
                }
                if (ai.GetRequiredPacking(s) != PackageType.PackageClass)
                {
                    if (checkViolations) violations.Add(new ViolationInformation(ai, ViolationType.PackageClassError, 1));
                    NrPackageClassErrors++;
                }
            }
            // The horizontal part is normalised by the largest possible squared distance (the half
            // diagonal when centred, the full diagonal otherwise); both parts are then divided by
            // the total volume.
            if (NrAssignments > 0 && s.Input.ImportanceItemAllocation != 0)
            {
                if (PackageType.PackCentered.Value)
                    numerator /= Math.Pow(PackageType.Length / 2.0, 2) + Math.Pow(PackageType.Width / 2.0, 2);
                else
                    numerator /= Math.Pow(PackageType.Length, 2) + Math.Pow(PackageType.Width, 2);
                ItemAllocationValue = (numerator + itemAllocationHeightPart) / sumVolume;
            }
            // Both weight totals must agree, and every element must lie inside the package without
            // overlap; otherwise the whole solution is marked illegal.
            if (totalW != GetWeight(s)) s.MarkIllegal();
            if (!CheckAssignedItemLocations(s)) s.MarkIllegal();
            for (int i = 0; i < InvisibleAssignments.Count; i++)
            {
                IAssignableElement ai = InvisibleAssignments[i];
                if (ai == null) continue;
                // Invisible elements are only reported here; their count enters Invalidity below
                // at ten per element.
                if (checkViolations)
                {
                    violations.Add(new ViolationInformation(ai, ViolationType.LocationError, 1));
                    if (s.GetPackage(ai.EnclosingPackageIndex) == this) ai.Update(s);
                    if (ai.PositioningError)
                    {
                        violations.Add(new ViolationInformation(ai, ViolationType.PositioningError, 1));
                    }
                    if (ai.GetRequiredPacking(s) != PackageType.PackageClass)
                    {
                        violations.Add(new ViolationInformation(ai, ViolationType.PackageClassError, 1));
                    }
                }
            }
            // The reported amount is the excess divided by 100 with integer division; for example,
            // idle capacity -250 reports 2.
            if (GetIdleCapacity(s) < 0)
            {
                Invalidity++;
                if (checkViolations)
                    violations.Add(new ViolationInformation(this, ViolationType.PackageOverweight, -GetIdleCapacity(s)/100));
            }

            NrItemsAboveErrors = 0;
            NrStackLevelErrors = 0;
            UpdateStackLevels(s);
            if (s.Input.IsNrItemsAboveRelevant)
            {
                for (int i = 0; i < Assignments.Count; i++)
                {
                    if (Assignments[i].NrItemsAbove > Assignments[i].GetMaxNrItemsAbove(s))
                        NrItemsAboveErrors++;
                }
            }

            NrWeightAboveErrors = 0;
            if (s.Input.IsAbsoluteWeightAboveRelevant)
            {
                UpdateWeightAbove(s);
                for (int i = 0; i < Assignments.Count; i++)
                {
                    if (Assignments[i].WeightAbove > Assignments[i].GetMaxAbsoluteWeightAbove(s))
                        NrWeightAboveErrors++;
                }
            }

            // Example: 2 positioning errors, 1 package class error and 1 invisible element add 2 +
            // 1 + 10 = 13 to whatever the order and overweight checks already added.
            Invalidity+= NrPositioningErrors + NrPackageClassErrors + NrInvisibleAssignments*10 + NrItemsAboveErrors
                + NrWeightAboveErrors + NrStackLevelErrors;

            return violations;
        }

		/// <summary>
		/// Score against p: 1 for a different package type, plus one for each item found in both
		/// packages by item index and order, searched recursively through nested packages. The
		/// total is divided by the larger direct element count plus one. Example: same type, 3
		/// matches and counts 3 and 4 give 3/5 = 0.6.
		/// </summary>
		public double CompareUnits(Solution s, Package p)
		{
			List<AssignedItem> aic1 = p.GetAllAssignedItemsRecursively(s);
			List<AssignedItem> aic2 = GetAllAssignedItemsRecursively(s);
			double t = p.PackageType == PackageType ? 0 : 1;
			for (int i = 0; i < aic2.Count; i++)
			{
				AssignedItem aic2I = aic2[i];
			    for (int j = 0; j < aic1.Count; j++)
				{
					AssignedItem aic1J = aic1[j];
					if (aic2I.ItemIndex != aic1J.ItemIndex || aic2I.Order != aic1J.Order) continue;
				    // Removing the match stops a repeated item here from matching the same item in
				    // p twice.
				    aic1.RemoveAt(j);
					t++;
					break;
				}
			}
			return t/(Math.Max(NrAssignments + NrInvisibleAssignments, p.NrAssignments + p.NrInvisibleAssignments)+1);
		}

		List<AssignedItem> GetAllAssignedItemsRecursively(Solution s)
		{
			List<AssignedItem> aic = new List<AssignedItem>(Assignments.Count);
			for (int i = 0; i < Assignments.Count; i++)
			{
				Assignments[i].AddAllAssignedItemsRecursively(s, aic);
			}
			for (int i = 0; i < InvisibleAssignments.Count; i++)
			{
				InvisibleAssignments[i].AddAllAssignedItemsRecursively(s, aic);
			}
			return aic;
		}

		/// <summary>
		/// Every visible element must lie within the package box, and no two may overlap; each pair
		/// is tested once.
		/// </summary>
		bool CheckAssignedItemLocations(Solution s)
		{
			for (int i = 0; i < Assignments.Count; i++)
			{
				IAssignableElement ai1 = Assignments[i];
				if (ai1 == null) continue;
				if (ai1.Location.X < 0 || ai1.Location.Y < 0 || ai1.Location.Z < 0
					|| ai1.Location.X + ai1.GetLength(s) > PackageType.Length || ai1.Location.Y + ai1.GetWidth(s) > PackageType.Width ||
					ai1.Location.Z + ai1.GetHeight(s) > PackageType.Height)
					return false;
				for (int j = i + 1; j < Assignments.Count; j++)
				{
					IAssignableElement ai2 = Assignments[j];
					if (ai2 == null) continue;
					if (ai1.Overlaps(s, ai2)) return false;
				}
			}
			return true;
		}
		#endregion

		#region modifications
		/// <summary>
		/// Removes the visible elements from the solution's AssignedElements and empties the list,
		/// then restores the fresh state: zero count and handling costs, full Voidage and a single
		/// new layer.
		/// </summary>
		public void Clear(Solution s, bool clearInvisible = true)
		{
			for (int i = 0; i < Assignments.Count; i++)
			{
				s.AssignedElements.Remove(Assignments[i]);
			}
			Assignments.Clear();
			if (clearInvisible) ClearInvisibleAssignments(s);
			NrAssignments = 0;
			HandlingCosts = 0;
			Voidage = PackageType.Volume;
			FreeSpaces = new List<FreeSpaceLayer> { new FreeSpaceLayer(PackageType) };
		}

        /// <summary>
        /// Marks ae invisible and appends it when NrInvisibleAssignments equals the list length;
        /// otherwise it fills the first null slot.
        /// </summary>
        public void AddInvisibleAssignment(IAssignableElement ae, Solution s)
        {
            ae.Invisible = true;
            if (NrInvisibleAssignments == InvisibleAssignments.Count)
            {
                InvisibleAssignments.Add(ae);
                ae.SetIndex(NrInvisibleAssignments, this, s, true);
            }
            else
            {
                for (int i = 0; i < InvisibleAssignments.Count; i++)
                {
                    if (InvisibleAssignments[i] != null) continue;
                    InvisibleAssignments[i] = ae;
                    ae.SetIndex(i, this, s, true);
                    break;
                }
            }
            s.AssignedElements.Add(ae);
            NrInvisibleAssignments++;
        }

        /// <summary>
        /// item must already have its Location, because both the fit check and the free space
        /// update use it. With check set, an element that does not fit there is kept as an
        /// invisible element with LocationError instead.
        /// </summary>
        public void AddAssignment(IAssignableElement item, Solution s, bool check = false)
		{
			if (check && !CanInsertItem(s, item))
			{
				item.LocationError = true;
                AddInvisibleAssignment(item, s);
				return;
			}
			item.Invisible = false;
			// Equal counts mean there are no gaps, so the element is appended; otherwise the first
			// null slot is reused.
			if (NrAssignments == Assignments.Count)
			{
				Assignments.Add(item);
				item.SetIndex(NrAssignments, this, s);
			}
			else
			{
				for (int i = 0; i <= Assignments.Count; i++)
				{
					if (Assignments[i] != null) continue;
					Assignments[i] = item;
					item.SetIndex(i, this, s);
					break;
				}
			}

			s.AssignedElements.Add(item);
			MaxDischargePriority = Math.Max(MaxDischargePriority, item.GetMaxDischargePriority(s));
			MinDischargePriority = Math.Min(MinDischargePriority, item.GetMinDischargePriority(s));
			NrAssignments++;
			// Free space is updated only after the element is in the list and counted.
			UpdateFreeSpaceAfterInsert(s, item);
			Voidage -= item.GetVolume(s);
			HandlingCosts += item.GetHandlingCosts(s);
		}

		/// <summary>
		/// Invisible elements go to RemoveInvisibleAssignment; visible ones go through the index
		/// overload.
		/// </summary>
		public void RemoveAssignment(IAssignableElement ae, Solution s, List<IAssignableElement> itemsAbove = null)
		{
            if (ae.Invisible)
            {
                RemoveInvisibleAssignment(ae.Index, s);
                return;
            }
			if (ae.Index >= Assignments.Count()) Console.WriteLine("Error: RemoveAssignment");
            RemoveAssignment(ae.Index, s, itemsAbove);
		}

		/// <summary>
		/// Removes the visible element at i. With itemsAbove (as filled by CanRemoveItem) and other
		/// elements remaining, those elements first lose their free space footprint, top first.
		/// After the removal they drop by the removed element's height and re-enter free space,
		/// staying assigned. Example: removing an element of height 30 moves one at Z 30 to Z 0.
		/// Exceptions are logged and rethrown.
		/// </summary>
		public void RemoveAssignment(int i, Solution s, List<IAssignableElement> itemsAbove = null)
		{
			List<IAssignableElement> toRemove = new List<IAssignableElement>();
            try
            {
                if (NrAssignments > 1 && itemsAbove != null)
                {
                    //copy items above to avoid interference with per reference passed list
                    for (int j = 0; j < itemsAbove.Count; j++)
                    {
                        toRemove.Add(itemsAbove[j]);
                    }
                    for (int j = itemsAbove.Count - 1; j >= 0; j--)
                    {
                        UpdateFreeSpaceAfterRemoval(s, toRemove[j]);
                    }
                }
                if (i >= Assignments.Count()) Console.WriteLine("Error: RemoveAssignment");
                IAssignableElement toDel = Assignments[i];
                Assignments.RemoveAt(i);
                // Later elements shift down one slot, and their Index is reset to match.
                for (int j = i; j < Assignments.Count; j++)
                {
                    Assignments[j].SetIndex(j, false);
                }
                NrAssignments--;
                UpdateFreeSpaceAfterRemoval(s, toDel);
                Voidage += toDel.GetVolume(s);
                HandlingCosts -= toDel.GetHandlingCosts(s);
                // If the package is now empty and itemsAbove was given, the solution removes the
                // package itself and receives itemsAbove.
                if (NrAssignments == 0 && itemsAbove != null)
                    s.RemovePackage(Index, itemsAbove);
                else
                {
                    if (toRemove.Count() > 0)
                    {
                        foreach (var ai in toRemove)
                        {
                            ai.Location.Z -= toDel.GetHeight(s);
                            UpdateFreeSpaceAfterInsert(s, ai);
                        }
                    }
                }
                s.AssignedElements.Remove(toDel);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + "\n" + e.StackTrace);
                Console.WriteLine(toRemove.Count);
                Console.WriteLine("i: " + i + ", assignments: " + Assignments.Count() + ", invisible assignments: " + InvisibleAssignments.Count());

                throw e;
            }
		}

        /// <summary>
        /// Invisible additions do not touch free space, so only the list, the indices, the count
        /// and AssignedElements change.
        /// </summary>
        public void RemoveInvisibleAssignment(int i, Solution s)
        {
            IAssignableElement toDel = InvisibleAssignments[i];
            InvisibleAssignments.RemoveAt(i);
            for (int j = i; j < InvisibleAssignments.Count; j++)
            {
                InvisibleAssignments[j].SetIndex(j, true);
            }
            NrInvisibleAssignments--;
            s.AssignedElements.Remove(toDel);
        }

		internal void SetIndex(Guid i)
		{
			Index = i;
		}

		/// <summary>
		/// Keeps the layers sorted by descending Z after item is placed. Layers from its bottom up
		/// to its top receive its footprint. If no layer sits at its top, a new one is derived
		/// there from the first lower layer. A bottom layer left without surface is removed unless
		/// it is the lowest. Example: layers [0] and an element at Z 0 with height 40 in a package
		/// 100 high give [40, 0].
		/// </summary>
		void UpdateFreeSpaceAfterInsert(Solution s, IAssignableElement item)
		{
			bool inserted = false;
			FreeSpaceLayer toInsert = null;
            int itemBottomHeight = item.Location.Z;
			// An element that forbids stacking above closes the space up to the package height.
			int itemTopHeight =
				item.AllowsStackingAbove(s).Value
					? item.Location.Z + item.GetHeight(s)
					: PackageType.Height;
			int insertIndex = -1;
            int toRemove = -1;
            for (int i = 0; i < FreeSpaces.Count; i++)
			{
				FreeSpaceLayer x = FreeSpaces[i];
				if (x.Z > itemTopHeight)
					continue;
				if (x.Z == itemTopHeight)
				{
					x.AddItem(s, item);
					inserted = true;
					continue;
				}
				if (!inserted)
				{
					insertIndex = i;
					toInsert = FreeSpaces[i].GetNextLayer(PackageType.Height - itemTopHeight, itemTopHeight);
					inserted = true;
				}
				if (x.Z > itemBottomHeight)
				{
					x.AddItem(s, item);
					continue;
				}
				if (x.Z != itemBottomHeight)
					break;
				x.AddItem(s, item);
                if (x.GetSurfaceArea().Count != 0 || i == FreeSpaces.Count - 1) continue;
                toRemove = i;
			}
            // toRemove is at or after insertIndex, so removing first leaves insertIndex valid.
            if (toRemove != -1)
                FreeSpaces.RemoveAt(toRemove);
            // No layer at or below the top was met, so the new layer is built from, and placed
            // before, the first layer.
            if (!inserted)
			{
				insertIndex = 0;
				toInsert = FreeSpaces[0].GetNextLayer(PackageType.Height - itemTopHeight, itemTopHeight);
			}
			if (insertIndex == -1) return;
			toInsert.AddItem(s, item);
			FreeSpaces.Insert(insertIndex, toInsert);
		}

		/// <summary>
		/// Reverses the insert update. Layers from the element's top down to its bottom drop its
		/// footprint, and a layer at its top left without surface is removed. When no layer exists
		/// at its bottom height, one is created there from the first lower layer. The bottom layer
		/// receives the next lower layer as an extra argument unless it is one of the two lowest.
		/// </summary>
		void UpdateFreeSpaceAfterRemoval(Solution s, IAssignableElement item)
		{
            bool inserted = false;
            FreeSpaceLayer toInsert = null;
            int itemBottomHeight = item.Location.Z;
            int itemTopHeight =
                item.AllowsStackingAbove(s).Value
                    ? item.Location.Z + item.GetHeight(s)
                    : PackageType.Height;
            int insertIndex = -1;
            int toRemove = -1;

            for (int i = 0; i < FreeSpaces.Count; i++)
            {
                FreeSpaceLayer x = FreeSpaces[i];

                if (x.Z > itemTopHeight)
                    continue;
                if (x.Z == itemTopHeight)
                {
                    x.RemoveItem(s, item);
                    if (x.GetSurfaceArea().Count == 0)
                    {
                        toRemove = i;
                    }
                    continue;
                }
                if (x.Z > itemBottomHeight)
                {
                    x.RemoveItem(s, item);
                    continue;
                }
                if (x.Z == itemBottomHeight)
                {
                    x.RemoveItem(s, item, (i >= FreeSpaces.Count - 2)? null : FreeSpaces[i+1]);
                    inserted = true;
                    continue;
                }
                if (inserted)
                    break;
                insertIndex = i + 0;
                toInsert = FreeSpaces[i].GetNextLayer(PackageType.Height - itemBottomHeight, itemBottomHeight);
                inserted = true;
                break;
            }
            if (!inserted)
            {
                insertIndex = 0;
                toInsert = FreeSpaces[0].GetNextLayer(PackageType.Height - itemBottomHeight, itemBottomHeight);
            }
            if (insertIndex != -1)
            {
                toInsert.RemoveItem(s, item);
                FreeSpaces.Insert(insertIndex, toInsert);
            }
            if (toRemove != -1)
                FreeSpaces.RemoveAt(toRemove);
		}

		public void ClearInvisibleAssignments(Solution s)
		{
			for (int i = 0; i < InvisibleAssignments.Count; i++)
			{
				s.AssignedElements.Remove(InvisibleAssignments[i]);
			}
			InvisibleAssignments.Clear();
			NrInvisibleAssignments = 0;
		}

        public void ClearAssignments(Solution s)
        {
            Clear(s, false);
        }

		/// <summary>
		/// Swaps the locations of two elements. Free space is not touched, so both must occupy the
		/// same footprint. Across packages, list slots, Index, invisibility and
		/// EnclosingPackageIndex are swapped as well and handling costs are shifted; Voidage is not
		/// adjusted.
		/// </summary>
		public void SwitchEqualDimensionAssignments(IAssignableElement ae1, IAssignableElement ae2, Package p2, Solution s)
		{
			Location temp = ae1.Location;
			ae1.Location = ae2.Location;
			ae2.Location = temp;
			if (this == p2)
				return;
			(ae1.Invisible ? InvisibleAssignments : Assignments)[ae1.Index] = ae2;
			(ae2.Invisible ? p2.InvisibleAssignments : p2.Assignments)[ae2.Index] = ae1;
			// ae1's index and flag are saved first because SetIndex overwrites them.
			int i1 = ae1.Index;
			bool ae1invis = ae1.Invisible;
			ae1.SetIndex(ae2.Index, ae2.Invisible);
			ae1.EnclosingPackageIndex = p2.Index;
			ae2.SetIndex(i1, ae1invis);
			ae2.EnclosingPackageIndex = Index;
			// Example: handling costs of 5 for ae1 and 3 for ae2 give a shift of 2, so this
			// package loses 2 and p2 gains 2.
			int handlingShift = ae1.GetHandlingCosts(s) - ae2.GetHandlingCosts(s);
			HandlingCosts -= handlingShift;
			p2.HandlingCosts += handlingShift;
		}

		/// <summary>
		/// Shifts ae and the elements stacked on it horizontally. The footprint then moves in each
		/// layer from the top down to ae's bottom layer, and the bottom layer is flagged; lower
		/// layers stay as they are.
		/// </summary>
		public void MoveStack(Solution s, IAssignableElement ae, List<IAssignableElement> itemsAbove, int moveX, int moveY)
		{
			Rectangle gr = ae.GetGroundAreaRectangle(s);
			int itemBottomHeight = ae.Location.Z;
			ae.Location.X += moveX;
			ae.Location.Y += moveY;
			for (int j = 0; j < itemsAbove.Count; j++)
			{
				itemsAbove[j].Location.X += moveX;
				itemsAbove[j].Location.Y += moveY;
			}
			Rectangle ng = ae.GetGroundAreaRectangle(s);
			for (int j = 0; j < FreeSpaces.Count; j++)
			{
				FreeSpaceLayer fs = FreeSpaces[j];
				if (fs.Z < itemBottomHeight) break;
				fs.MoveStack(gr, ng, fs.Z == itemBottomHeight);
			}
		}

		/// <summary>
		/// Changes ae's orientation while keeping the layers consistent. With nothing above, only
		/// ae's footprint is redone. If the height stays the same, the stack's footprints are
		/// removed top-down and reinserted bottom-up at unchanged positions. If the height changes,
		/// the elements above are removed as assignments and added back through AddAssignment at
		/// their current locations.
		/// </summary>
		public void RotateItem(IAssignableElement ae, Direction length, Direction width, Direction height, List<IAssignableElement> itemsAbove, Solution s)
		{
			if (itemsAbove.Count == 0)
			{
				UpdateFreeSpaceAfterRemoval(s, ae);
				ae.SetPositioning(length, width, height);
				UpdateFreeSpaceAfterInsert(s, ae);
				return;
			}
			// The height is kept when GetOriginalSide for the new height direction equals the
			// current height.
			if (ae.GetHeight(s) == ae.GetOriginalSide(s, height))
			{
				for (int i = itemsAbove.Count - 1; i >= 0; i--)
				{
					UpdateFreeSpaceAfterRemoval(s, itemsAbove[i]);
				}
				UpdateFreeSpaceAfterRemoval(s, ae);
				ae.SetPositioning(length, width, height);
				UpdateFreeSpaceAfterInsert(s, ae);
				for (int i = 0; i < itemsAbove.Count; i++)
				{
					UpdateFreeSpaceAfterInsert(s, itemsAbove[i]);
				}
				return;
			}
			for (int i = itemsAbove.Count - 1; i >= 0; i--)
			{
			    if (itemsAbove[i].Index >= Assignments.Count())
			        Console.WriteLine("Error: Rotate");
				RemoveAssignment(itemsAbove[i].Index, s);
			}
			UpdateFreeSpaceAfterRemoval(s, ae);
			ae.SetPositioning(length, width, height);
			UpdateFreeSpaceAfterInsert(s, ae);
			for (int i = 0; i < itemsAbove.Count; i++)
			{
				AddAssignment(itemsAbove[i], s);
			}
		}

		/// <summary>
		/// Bounding rectangle of the visible footprints; an empty list yields the whole package
		/// floor.
		/// </summary>
		public void GetAssignmentBounds(Solution s, out int x1, out int x2, out int y1, out int y2)
		{
			if (Assignments.Count == 0)
			{
				x1 = 0;
				y1 = 0;
				x2 = PackageType.Length;
				y2 = PackageType.Width;
				return;
			}
			x1 = PackageType.Length;
			y1 = PackageType.Width;
			x2 = 0;
			y2 = 0;
			for (int i = 0; i < Assignments.Count; i++)
			{
				IAssignableElement ai = Assignments[i];
				x1 = Math.Min(x1, ai.Location.X);
				y1 = Math.Min(y1, ai.Location.Y);
				x2 = Math.Max(x2, ai.Location.X + ai.GetLength(s));
				y2 = Math.Max(y2, ai.Location.Y + ai.GetWidth(s));
			}
		}

		/// <summary>
		/// Moves all elements and every layer by the same offset so that they stay consistent.
		/// </summary>
		public void MoveAllItems(int moveX, int moveY)
		{
			for (int i = 0; i < Assignments.Count; i++)
			{
				IAssignableElement ai = Assignments[i];
				ai.Location.X += moveX;
				ai.Location.Y += moveY;
			}
			for (int i = 0; i < FreeSpaces.Count; i++)
			{
                FreeSpaces[i].MoveAllItems(moveX, moveY);
			}
		}

		/// <summary>
		/// Volume-weighted centre of the footprints in X and Y, computed with integer arithmetic.
		/// Example: volume 100 centred at x 10 and volume 300 at x 30 give (1000 + 9000) / 400 =
		/// 25.
		/// </summary>
		public Point GetMainStress(Solution s)
		{
			long totalX = 0;
			long totalY = 0;
			long totalV = 0;
			for (int i = 0; i < Assignments.Count; i++)
			{
				IAssignableElement ai = Assignments[i];
				long v = ai.GetVolume(s);
				totalX += ai.Location.X*v + (ai.GetLength(s)*v)/2;
				totalY += ai.Location.Y*v + (ai.GetWidth(s)*v)/2;
				totalV += v;
			}
			return new Point((int) (totalX/totalV), (int) (totalY/totalV));
		}

        /// <summary>
        /// The package and element overloads pass the stacking flag and discharge priority range to
        /// the core check.
        /// </summary>
        public bool PrepareStackingObstacles(Package package, FreeSpaceLayer fs, Solution s, ref List<Rectangle> obstacles)
        {
			return PrepareStackingObstacles(
				package.PackageType.AllowsStacking.Value, package.MinDischargePriority, package.MaxDischargePriority, fs, s, ref obstacles);
        }

		public bool PrepareStackingObstacles(IAssignableElement ae, FreeSpaceLayer fs, Solution s, ref List<Rectangle> obstacles)
		{
			return PrepareStackingObstacles(
				ae.AllowsStacking(s).Value, ae.GetMinDischargePriority(s), ae.GetMaxDischargePriority(s), fs, s, ref obstacles);
		}

		/// <summary>
		/// Decides whether something with the given stacking flag and priority range may go into
		/// layer fs, and narrows obstacles so that it can only stand on matching surfaces.
		/// obstacles defaults to the layer's occupied surface.
		/// </summary>
		public bool PrepareStackingObstacles(bool allowsStacking, int minDP, int maxDP, FreeSpaceLayer fs, Solution s, ref List<Rectangle> obstacles)
		{
			if (obstacles == null) obstacles = fs.OccupiedOrEmpty;
			// Ground layers accept anything.
			if (fs.Z <= 0) return true;
			if (!allowsStacking) return false;
			if (s.Input.Configuration.AllowDifferentDischargePriorityStacking) return true;
			// Mixed-priority stacking is off here, so the candidate needs a single priority inside
			// this package's range. Example: a package range of 1–3 accepts priority 2 but not the
			// range 2–3 or priority 4.
			if (minDP != maxDP || maxDP < MinDischargePriority || minDP > MaxDischargePriority) return false;
			// A package holding one priority, or none (an empty package has its minimum above its
			// maximum), needs no extra obstacles.
			if (MinDischargePriority >= MaxDischargePriority) return true;
			List<Rectangle> pullBackObstacles = new List<Rectangle>();
			for (int i = 0; i < Assignments.Count; i++)
			{
				IAssignableElement ai = Assignments[i];
				if (ai == null) continue;
				// Elements whose top is at this layer and whose priority differs become obstacles.
				// Example: a priority 2 candidate on a layer where elements of priority 1 and 2
				// end can stand only on the priority 2 tops.
				if (ai.GetMinDischargePriority(s) == minDP && ai.GetMaxDischargePriority(s) == maxDP
				    || (ai.Location.Z + ai.GetHeight(s) != fs.Z))
					continue;
				pullBackObstacles.Add(new Rectangle(ai.Location.X, ai.Location.Y, ai.Location.X + ai.GetLength(s),
					ai.Location.Y + ai.GetWidth(s)));
			}
			if (pullBackObstacles.Count > 0)
				fs.GetObstacles(ref obstacles, pullBackObstacles);
			return true;
		}
		#endregion
	}
}
