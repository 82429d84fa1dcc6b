/*
 * Models the packing input: items with their sizes and stacking limits, orders that list how many
 * units of each item they hold, package classes that group package types, and the package types
 * themselves. Each row type derives from UIData and validates itself by returning the first
 * failing check as a resource message plus a column number. Fit tests start in
 * PackageClass.RequiredSizeAvailable or PackageType.IsOverpackagingPossible and end in
 * PackageType.HasRequiredSize, which picks the orientations to try from the inner object's
 * PositioningType. PackageClass levels only rise: AddSubPackageType lifts a class above its sub
 * package type's class, and each raise passes on to the classes its own package types require.
 */
using Synoro.Products.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Versioning;

namespace Synoro.Products.PackagingManager.Model.Input
{
    /// <summary>
    /// An item to be packed; its three sides feed both the fit tests and the areas and volume that
    /// ComputeAreas derives.
    /// </summary>
    [DataContract]
    public class Item : UIData
    {
        [DataMember(Name = "id")]
        public string ID { get; set; }
        [DataMember]
        public int Index { get; set; }
        [DataMember(Name = "handlingCosts")]
        public int HandlingCosts { get; set; }
        [DataMember(Name = "length")]
        public int Length { get; set; }
        [DataMember(Name = "width")]
        public int Width { get; set; }
        [DataMember(Name = "height")]
        public int Height { get; set; }
        [DataMember(Name = "weight")]
        public int Weight { get; set; }
        [DataMember(Name = "stackableLength")]
        public int StackableLength { get; set; }
        [DataMember(Name = "stackableWidth")]
        public int StackableWidth { get; set; }
        [DataMember(Name = "stackableHeight")]
        public int StackableHeight { get; set; }
        [DataMember(Name = "packageClass")]
        public PackageClass RequiredPacking { get; set; }
        [DataMember(Name = "allowsStacking")]
        public bool? AllowsStacking { get; set; }
        [DataMember(Name = "allowsStackingAbove")]
        public bool? AllowsStackingAbove { get; set; }
        [DataMember(Name = "availablePositioning")]
        public PositioningType AvailablePositioning { get; set; }

        /// <summary>
        /// These limits default to Int32.MaxValue when not set, so no int count or weight is ever
        /// above them.
        /// </summary>
        [DataMember(Name = "maxNrItemsAbove")]
        public int MaxNrItemsAbove { get; set; } = Int32.MaxValue;
        [DataMember(Name = "maxStackLevel")]
        public int MaxStackLevel { get; set; } = Int32.MaxValue;
        [DataMember(Name = "maxAbsoluteWeightAbove")]
        public int MaxAbsoluteWeightAbove { get; set; } = Int32.MaxValue;
        [DataMember]
        public long GroundArea { get; private set; }
        [DataMember]
        public long BroadsideArea { get; private set; }
        [DataMember]
        public long LongsideArea { get; private set; }
        [DataMember]
        public long StackableGroundArea { get; private set; }
        [DataMember]
        public long StackableBroadsideArea { get; private set; }
        [DataMember]
        public long StackableLongsideArea { get; private set; }
        [DataMember]
        public long Volume { get; private set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        /// <summary>
        /// Each factor is cast to long before multiplying so large sides don't overflow int: 2000 ×
        /// 1500 × 1000 gives 3,000,000,000, above Int32.MaxValue of 2,147,483,647. The stored
        /// values don't follow later changes to the sides, so call this again after changing any of
        /// them.
        /// </summary>
        public void ComputeAreas()
        {
            this.GroundArea = ((long)Length) * ((long)Width);
            this.BroadsideArea = ((long)Width) * ((long)Height);
            this.LongsideArea = ((long)Length) * ((long)Height);
            StackableGroundArea = ((long)StackableLength) * ((long)StackableWidth);
            StackableBroadsideArea = ((long)StackableWidth) * ((long)StackableHeight);
            StackableLongsideArea = ((long)StackableLength) * ((long)StackableHeight);
            this.Volume = ((long)Length) * ((long)Width) * ((long)Height);
        }

        /// <summary>
        /// Sets only the basic fields: stackable sides keep 0, stacking limits keep Int32.MaxValue,
        /// and the area and volume properties stay 0 because ComputeAreas is not called here.
        /// </summary>
        public Item(string id, string description, int handlingCosts, int length, int width, int height, int weight, PackageClass packageClass, bool? allowsStacking, bool? allowsStackingAbove, PositioningType positioning)
        {
            ID = id;
            Description = description;
            HandlingCosts = handlingCosts;
            Length = length;
            Width = width;
            Height = height;
            Weight = weight;
            RequiredPacking = packageClass;
            AllowsStacking = allowsStacking;
            AllowsStackingAbove = allowsStackingAbove;
            AvailablePositioning = positioning;
        }

        /// <summary>
        /// Returns the side along the given axis, or the stackable side when stackableDimension is
        /// true; Direction.Error falls to the default and gives -1.
        /// </summary>
        public int GetSide(Direction i, bool stackableDimension = false)
        {
            switch (i)
            {
                case Direction.Height:
                    if (stackableDimension)
                        return StackableHeight;
                    return Height;
                case Direction.Width:
                    if (stackableDimension)
                        return StackableWidth;
                    return Width;
                case Direction.Length:
                    if (stackableDimension)
                        return StackableLength;
                    return Length;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns the area of the face at right angles to the given axis: Height gives the ground
        /// face Length × Width, Width gives Length × Height, and Length gives Width × Height. For
        /// Length 4, Width 3 and Height 2 that is 12, 8 and 6. The values are 0 until ComputeAreas
        /// has run, and Error gives -1.
        /// </summary>
        public long GetArea(Direction i)
        {
            switch (i)
            {
                case Direction.Height:
                    return GroundArea;
                case Direction.Width:
                    return LongsideArea;
                case Direction.Length:
                    return BroadsideArea;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Uses the same axis-to-face mapping as GetArea, but reads the stackable areas.
        /// </summary>
        public long GetStackableArea(Direction i)
        {
            switch (i)
            {
                case Direction.Height:
                    return StackableGroundArea;
                case Direction.Width:
                    return StackableLongsideArea;
                case Direction.Length:
                    return StackableBroadsideArea;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Checks run in a fixed order, and the first one that fails sets the message and column;
        /// on success they are "" and -1. Only a side of exactly 0 is rejected here.
        /// </summary>
        public override bool IsValid(out string errorMessage, out int column)
        {
            column = -1;
            errorMessage = "";

            if (String.IsNullOrWhiteSpace(ID))
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertItemId_Text;
                column = 1;
                return false;
            }

            if (Length == 0)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertItemLength_Text;
                column = 4;
                return false;
            }
            if (Width == 0)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertItemWidth_Text;
                column = 5;
                return false;
            }
            if (Height == 0)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertItemHeight_Text;
                column = 6;
                return false;
            }

            // This null check has to come before the fit check below, which calls a method on
            // RequiredPacking.
            if (RequiredPacking == null)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertItemValidPackageClass_Text;
                column = 8;
                return false;
            }

            if (AllowsStackingAbove == null)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertItemIsStackable_Text;
                column = 9;
                return false;
            }
            if (AvailablePositioning == PositioningType.Error)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertItemPositioning_Text;
                column = 10;
                return false;
            }
            // Passes only if at least one package type in the required class can hold the item
            // under the item's positioning rule; a class with no package types fails here.
            if (!RequiredPacking.RequiredSizeAvailable(this))
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_NoPackageInItemDimension_Text;
                column = 8;
                return false;
            }
            return true;
        }

        public override string GetUniqueKey()
        {
            return ID;
        }

        public override string GetUniqueIdentifier()
        {
            return "Item id";
        }
    }

    /// <summary>
    /// Pairs an item with the number of units an order needs of it.
    /// </summary>
    [DataContract]
    public class ItemCount : UIData
    {
        [DataMember]
        public Item Item { get; set; }
        [DataMember]
        public int Units { get; set; }
        [DataMember]
        public int CheckUnits { get; set; }
        
        public ItemCount(Item item, int units)
        {
            this.Item = item;
            Units = units;
            // CheckUnits starts as a copy of Units; later changes to Units don't update it.
            CheckUnits = Units;
        }

        public override bool IsValid(out string errorMessage, out int column)
        {
            column = -1;
            errorMessage = "";

            if (this.Item == null)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertOrderValidItem_Text;
                column = 4;
                return false;
            }

            if (Units < 1)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertOrderItemCount_Text;
                column = 5;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads Item.ID, so it needs a non-null Item; IsValid is where a null Item is reported.
        /// </summary>
        public override string GetUniqueKey()
        {
            return Item.ID;
        }

        public override string GetUniqueIdentifier()
        {
            return "Item ID";
        }
    }

    /// <summary>
    /// An order groups ItemCount rows; the constructor starts it with an empty list.
    /// </summary>
    [DataContract]
    public class Order : UIData
    {
        [DataMember(Name = "ID")]
        public string ID { get; set; }

        [DataMember(Name = "Index")]
        public int Index { get; set; }

        [DataMember(Name = "DischargePriority")]
        public int DischargePriority { get; set; }

        [DataMember(Name = "Items")]
        public List<ItemCount> Items { get; set; }

        [DataMember(Name = "MultiOrderPackagingAllowed")]
        public bool? MultiOrderPackagingAllowed { get; set; }

        public Order(string id, int dischargePriority, bool? multiOrderPacking)
        {
            ID = id;
            DischargePriority = dischargePriority;
            MultiOrderPackagingAllowed = multiOrderPacking;
            Items = new List<ItemCount>();
        }

        /// <summary>
        /// Only the multi-order flag is checked here; AreItemsValid checks the item rows
        /// separately.
        /// </summary>
        public override bool IsValid(out string errorMessage, out int column)
        {
            column = -1;
            errorMessage = "";
            if (MultiOrderPackagingAllowed == null)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertOrderMultiOrderPackaging_Text;
                column = 3;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops at the first invalid ItemCount and reports that entry's Row. Each IsValid call
        /// overwrites errorMessage and column, so on success they hold "" and -1 from the last
        /// check. An empty list returns true with row -1.
        /// </summary>
        public bool AreItemsValid(out string errorMessage, out int column, out int row)
        {
            column = -1;
            row = -1;
            errorMessage = "";
            foreach (var itemCount in Items)
            {
                if (!itemCount.IsValid(out errorMessage, out column))
                {
                    row = itemCount.Row;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the units of the first entry whose Item compares equal with ==, or 0 when the
        /// item is not in the order.
        /// </summary>
        public int GetItemUnits(Item item)
        {
            foreach (var itemCount in Items)
            {
                if (itemCount.Item == item)
                    return itemCount.Units;
            }
            return 0;
        }

        public override string GetUniqueKey()
        {
            return ID;
        }

        public override string GetUniqueIdentifier()
        {
            return "Order id";
        }
    }

	/// <summary>
	/// Groups the package types and items that belong to one class, and ranks classes by Level.
	/// </summary>
	[DataContract]
	public class PackageClass
	{
		/// <summary>
		/// Starts at 0 and never goes down, because the setter of Level ignores values that are not
		/// higher.
		/// </summary>
		private int mLevel;
		[DataMember]
		public string Name { get; }
		public List<PackageType> PackageTypes{ get; set; }
		public List<Item> Items { get; }
        public List<PackageType> SubPackageTypes { get; set; }
		/// <summary>
		/// A raise also lifts the required class of each of this class's package types to at least
		/// the new level plus one, and their setters pass the change on in the same way. For
		/// example, raising a class to 2 lifts the classes its package types require to at least 3.
		/// </summary>
		public int Level 
		{ 
			get{ return mLevel; }
			private set
			{ 
				if(mLevel < value)
				{
					mLevel = value;
					foreach(PackageType p in PackageTypes)
					{
						if(p.RequiredPacking!=null)
							p.RequiredPacking.Level = mLevel + 1;
					}
				}
			}
		}

		/// <summary>
		/// Sets up the empty lists but leaves Name null, since Name has no setter.
		/// </summary>
		private PackageClass()
		{
			PackageTypes = new List<PackageType>();
			Items = new List<Item>();
			SubPackageTypes = new List<PackageType>();
		}

		public PackageClass(string name)
		{
			Name = name;
			PackageTypes = new List<PackageType>();
			Items = new List<Item>();
			SubPackageTypes = new List<PackageType>();
		}

		internal void AddPackageType(PackageType p)
		{
			PackageTypes.Add(p);
		}

		internal void AddItem(Item i)
		{
			Items.Add(i);
		}

		/// <summary>
		/// Places this class above the sub package type's class: if that class is at level 1, this
		/// one becomes at least 2, and the raise then spreads through the Level setter.
		/// </summary>
		internal void AddSubPackageType(PackageType p)
		{
			SubPackageTypes.Add(p);
			Level = p.PackageClass.Level+1;
		}

		/// <summary>
		/// Sorts by volume in ascending order, breaking ties by cost per unit. ToList builds new
		/// lists and assigns them, so any reference taken earlier to either list keeps the old
		/// order.
		/// </summary>
		internal void SortPackageTypes()
		{
			PackageTypes = PackageTypes.OrderBy(x => x.Volume).ThenBy(x => x.CostsPerUnit).ToList();
			SubPackageTypes = SubPackageTypes.OrderBy(x => x.Volume).ThenBy(x => x.CostsPerUnit).ToList();
		}

		/// <summary>
		/// Empties the three lists in place; Name and Level stay unchanged.
		/// </summary>
		public void Clear()
		{
			PackageTypes.Clear();
			Items.Clear();
			SubPackageTypes.Clear();
		}

		/// <summary>
		/// Returns true as soon as one package type fits the item, and false when the list is
		/// empty.
		/// </summary>
		internal bool RequiredSizeAvailable(Item item)
		{
			foreach(PackageType p in PackageTypes)
			{
				if(p.HasRequiredSize(item))
					return true;
			}
			return false;
		}

        public bool HasSubPackageTypes()
        {
            return SubPackageTypes.Any();
        }
	}

    /// <summary>
    /// A package (container) type: its size and weight limits, stacking and positioning rules, and
    /// the class it may itself need to be packed into.
    /// </summary>
    [DataContract]
    public class PackageType : UIData
    {
        [DataMember(Name = "id")]
        public string ID { get; set; }

        [DataMember]
        public int Index { get; set; }

        [DataMember(Name = "packageClass")]
        public PackageClass PackageClass { get; set; }

        [DataMember(Name = "costsPerUnit")]
        public int CostsPerUnit { get; set; }

        [DataMember(Name = "length")]
        public int Length { get; set; }

        [DataMember(Name = "width")]
        public int Width { get; set; }

        [DataMember(Name = "height")]
        public int Height { get; set; }

        [DataMember(Name = "stackableLength")]
        public int StackableLength { get; set; }

        [DataMember(Name = "stackableWidth")]
        public int StackableWidth { get; set; }

        [DataMember(Name = "stackableHeight")]
        public int StackableHeight { get; set; }

        [DataMember]
        public long GroundArea { get; set; }

        [DataMember]
        public long BroadsideArea { get; private set; }

        [DataMember]
        public long LongsideArea { get; private set; }

        [DataMember]
        public long StackableGroundArea { get; set; }

        [DataMember]
        public long StackableBroadsideArea { get; private set; }

        [DataMember]
        public long StackableLongsideArea { get; private set; }

        [DataMember]
        public long Volume { get; set; }

        [DataMember(Name = "weight")]
        public int Weight { get; set; }

        [DataMember(Name = "maxWeight")]
        public int MaxWeight { get; set; }

        [DataMember(Name = "nrUnits")]
        public int NrUnits { get; set; }

        [DataMember(Name = "packagingDirection")]
        public Direction PackingDirection { get; set; }

        [DataMember(Name = "spreaded")]
        public bool? PackSpreaded { get; set; }

        [DataMember(Name = "centered")]
        public bool? PackCentered { get; set; }

        [DataMember(Name = "allowsStacking")]
        public bool? AllowsStacking { get; set; }

        [DataMember(Name = "allowsStackingAbove")]
        public bool? AllowsStackingAbove { get; set; }

        [DataMember(Name = "availablePositioning")]
        public PositioningType AvailablePositioning { get; set; }

        [DataMember(Name = "maxNrItemsAbove")]
        public int MaxNrItemsAbove { get; set; } = Int32.MaxValue;
        [DataMember(Name = "maxStackLevel")]
        public int MaxStackLevel { get; set; } = Int32.MaxValue;
        [DataMember(Name = "maxAbsoluteWeightAbove")]
        public int MaxAbsoluteWeightAbove { get; set; } = Int32.MaxValue;

        /// <summary>
        /// Defaults to true unless set.
        /// </summary>
        [DataMember(Name = "assignmentRotationAllowed")]
        public bool AssignmentRotationAllowed { get; set; } = true;

        [DataMember(Name = "requiredPackaging")]
        public PackageClass RequiredPacking { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }

        [DataMember]
        public double QDiagonal { get; set; }

        /// <summary>
        /// Areas and volume are computed once here with long casts. They don't follow later changes
        /// to Length, Width or Height, and unlike Item this type has no method to recompute them.
        /// </summary>
        public PackageType(string id, string description, PackageClass packageClass, int costsPerUnit, int length, int width, int height, int weight,int maxWeight, int nrUnits, Direction packingDirection, bool? spreaded, bool? centered, bool? allowsStacking, bool? allowsStackingAbove, PositioningType positioning)
        {
            ID = id;
            Description = description;
            PackageClass = packageClass;
            CostsPerUnit = costsPerUnit;
            Length = length;
            Width = width;
            Height = height;
            GroundArea = ((long)Width) * ((long)Length);
            BroadsideArea = ((long)Width) * ((long)Height);
            LongsideArea = ((long)Length) * ((long)Height);
            StackableGroundArea = ((long)StackableWidth) * ((long)StackableLength);
            StackableBroadsideArea = ((long)StackableWidth) * ((long)StackableHeight);
            StackableLongsideArea = ((long)StackableLength) * ((long)StackableHeight);
            Weight = weight;
            MaxWeight = maxWeight;
            NrUnits = nrUnits;
            PackingDirection = packingDirection;
            PackSpreaded = spreaded;
            PackCentered = centered;
            AllowsStacking = allowsStacking;
            AllowsStackingAbove = allowsStackingAbove;
            AvailablePositioning = positioning;

            Volume = ((long)Length) * ((long)Width) * ((long)Height);
            // This is the squared space diagonal, L² + W² + H², with no square root applied. For
            // 3, 4 and 12 it gives 169. Each term is cast to double before multiplying.
            QDiagonal = (double)length * length + (double)width * width + (double)height * height;
        }       
        
        /// <summary>
        /// Tests whether subPackage fits inside this type, trying only the orientations its
        /// positioning allows; Error or any other value gives false.
        /// </summary>
        public bool HasRequiredSize(PackageType subPackage)
        {
            switch (subPackage.AvailablePositioning)
            {
                case PositioningType.Fix:
                    return HasRequiredSize(subPackage.Length, this.Length, subPackage.Width, this.Width, subPackage.Height, this.Height);
                case PositioningType.Rotatable:
                    return HasRequiredSizeRotatable(subPackage.Length, this.Length, subPackage.Width, this.Width, subPackage.Height, this.Height);
                case PositioningType.Any:
                    return HasRequiredSizeAnyPositioning(subPackage.Length, this.Length, subPackage.Width, this.Width, subPackage.Height, this.Height);
                case PositioningType.TiltableLight:
                    return HasRequiredSizeTiltableLight(subPackage.Length, this.Length, subPackage.Width, this.Width, subPackage.Height, this.Height);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Does the same as the overload above, but for an item, using the item's positioning rule.
        /// </summary>
        public bool HasRequiredSize(Item item)
        {
            switch (item.AvailablePositioning)
            {
                case PositioningType.Fix:
                    return HasRequiredSize(item.Length, this.Length, item.Width, this.Width, item.Height, this.Height);
                case PositioningType.Rotatable:
                    return HasRequiredSizeRotatable(item.Length, this.Length, item.Width, this.Width, item.Height, this.Height);
                case PositioningType.Any:
                    return HasRequiredSizeAnyPositioning(item.Length, this.Length, item.Width, this.Width, item.Height, this.Height);
                case PositioningType.TiltableLight:
                    return HasRequiredSizeTiltableLight(item.Length, this.Length, item.Width, this.Width, item.Height, this.Height);
                default:
                    return false;
            }
        }

        /// <summary>
        /// TiltableLight first tries the upright orientations, then one tipped orientation in which
        /// the smaller of length and width becomes the height. For a 10 × 4 × 20 item in a 25 × 12
        /// × 8 box, upright fails because 20 &gt; 8. Since 10 is not below 4, the next try is 10,
        /// 20, 4 against 25, 12, 8, which fails on 20 &gt; 12 but passes once rotated to 20, 10, 4.
        /// </summary>
        private bool HasRequiredSizeTiltableLight(int x1, int x1_max, int x2, int x2_max, int x3,  int x3_max)
        {
            if (HasRequiredSizeRotatable(x1, x1_max, x2, x2_max, x3, x3_max))
                return true;
            if (x1 < x2)
                return HasRequiredSizeRotatable(x2, x1_max, x3, x2_max, x1, x3_max);
            else
                return HasRequiredSizeRotatable(x1, x1_max, x3, x2_max, x2, x3_max);
        }

        /// <summary>
        /// Any tries each of the three sides as the height (x3, then x2, then x1), each with both
        /// floor rotations, which makes six orientations in all.
        /// </summary>
        private bool HasRequiredSizeAnyPositioning(int x1, int x1_max, int x2, int x2_max, int x3,  int x3_max)
        {
            return HasRequiredSizeRotatable(x1, x1_max, x2, x2_max, x3, x3_max) ||
                   HasRequiredSizeRotatable(x1, x1_max, x3, x2_max, x2, x3_max) ||
                   HasRequiredSizeRotatable(x2, x1_max, x3, x2_max, x1, x3_max);
        }

        /// <summary>
        /// Rotatable keeps x3 as the height and tries the two floor sides both as given and
        /// swapped.
        /// </summary>
        private bool HasRequiredSizeRotatable(int x1, int x1_max, int x2, int x2_max, int x3, int x3_max)
        {
            return HasRequiredSize(x1, x1_max, x2, x2_max, x3, x3_max) ||
                   HasRequiredSize(x2, x1_max, x1, x2_max, x3, x3_max);
        }

        /// <summary>
        /// Each side must be at most its maximum, and equal sizes fit: 5, 3, 2 against 5, 4, 2
        /// gives true.
        /// </summary>
        public bool HasRequiredSize(int x1, int x1Max, int x2, int x2Max, int x3, int x3Max)
        {
            return x1Max >= x1 && x2Max >= x2 && x3Max >= x3;
        }

        /// <summary>
        /// Follows the same pattern as Item.IsValid: the first failing check sets the message and
        /// column, and only a side of exactly 0 is rejected.
        /// </summary>
        public override bool IsValid(out string errorMessage, out int column)
        {
            column = -1;
            errorMessage = "";

            if (String.IsNullOrWhiteSpace(ID))
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertPackageTypeId_Text;
                column = 1;
                return false;
            }

            if (Length == 0)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertPackageTypeLength_Text;
                column = 5;
                return false;
            }
            if (Width == 0)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertPackageTypeWidth_Text;
                column = 6;
                return false;
            }
            if (Height == 0)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertPackageTypeHeight_Text;
                column = 7;
                return false;
            }

            if (PackingDirection == Direction.Error)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertPackageTypePackingDirection_Text;
                column = 11;
                return false;
            }
            if (PackSpreaded == null)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertPackageTypeIsSpreaded_Text;
                column = 12;
                return false;
            }
            if (PackCentered == null)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertPackageTypeIsCentered_Text;
                column = 13;
                return false;
            }
            if (AllowsStackingAbove == null)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertPackageTypeIsStackable_Text;
                column = 14;
                return false;
            }
            if (AvailablePositioning == PositioningType.Error)
            {
                errorMessage = Properties.Resources.DataValidation_MsgBox_InsertPackageTypePositioning_Text;
                column = 15;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when no required packing is set, or when some package type of the required
        /// class can hold this type under this type's positioning rule. Otherwise it fills in the
        /// message with the class name, column 16, this row and the table name, and returns false.
        /// </summary>
        public bool IsOverpackagingPossible(out string tableName, out int row, out int column, out string errorMessage)
        {
            errorMessage = "";
            tableName = "";
            row = -1;
            column = -1;

            if (RequiredPacking == null)
                return true;
            foreach (var pt in RequiredPacking.PackageTypes)
            {
                if (pt.HasRequiredSize(this))
                	return true;
            }

            errorMessage = String.Format(Properties.Resources.DataValidation_MsgBox_NoPackageInSubPackageDimension_Text, RequiredPacking.Name);
            column = 16; 
            row = this.Row;
            tableName = TableName;
            return false;
        }

        public override string GetUniqueKey()
        {
            return ID;
        }

        public override string GetUniqueIdentifier()
        {
            return "Package type id";
        }
    }

    /// <summary>
    /// Selects an axis for GetSide, GetArea and PackingDirection. Error marks an unusable value:
    /// IsValid rejects it for PackingDirection, and GetSide and GetArea return -1 for it.
    /// </summary>
    public enum Direction
    {
        Height,
        Width,
        Length,
        Error
    }

    /// <summary>
    /// Sets which orientations the fit tests may try. IsValid rejects Error, and HasRequiredSize
    /// returns false for it.
    /// </summary>
    public enum PositioningType
    {
        Any,
        TiltableLight,
        Rotatable,
        Fix,
        Error
    }
}
