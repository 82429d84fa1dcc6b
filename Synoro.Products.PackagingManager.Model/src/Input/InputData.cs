using Synoro.Products.Globalization;
using Synoro.Products.PackagingManager.Model.Properties;
using Synoro.Products.Validation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Synoro.Products.PackagingManager.Model.Input
{
	/// <summary>
	/// Container class for the input data necessary to perform an optimization, e.g. to create a childrens state for packing optimization
	/// </summary>
	[DataContract]
	public class InputData : Core.InputData
	{
		/// <summary>
		/// List of packing classes
		/// </summary>
		private List<PackageClass> PackageClassList;

		/// <summary>
		/// List of package types
		/// </summary>
		private List<PackageType> PackageTypesList;

		/// <summary>
		/// List of package types required packings
		/// </summary>
		private List<string> PackageTypesRequiredPackings;

		/// <summary>
		/// List of items
		/// </summary>
		private List<Item> ItemsList;

		/// <summary>
		/// List of orders
		/// </summary>
		private List<Order> OrdersList;

		/// <summary>
		/// Stores the configuration parameters.
		/// </summary>
		[DataMember(Name = "configuration")]
		public Configuration Configuration { get; set; }

		/// <summary>
		/// Flag to enable or disable the algorithms initial solution.
		/// Default = false
		/// </summary>
		public bool AddInitialSol { get; set; }

		/// <summary>
		/// Array of packing classes used for packing.
		/// </summary>
		[DataMember(Name = "packageClasses")]
		public PackageClass[] PackageClasses { get; set; }

		/// <summary>
		/// Array of package types used for packing.
		/// </summary>
		[DataMember(Name = "packageTypes")]
		public PackageType[] PackageTypes { get; set; }

		/// <summary>
		/// Array of items to be packed as given by the user.
		/// </summary>
		[DataMember(Name = "items")]
		public Item[] Items { get; set; }

		/// <summary>
		/// Array of the packing orders as given by the user.
		/// </summary>
		[DataMember(Name = "Orders")]
		public Order[] Orders { get; set; }

		/// <summary>
		/// Costs importance.
		/// </summary>
		[DataMember(Name = "ImportanceCosts")]
		public double ImportanceCosts { get; set; }

		/// <summary>
		/// Keep orders together importance.
		/// </summary>
		[DataMember(Name = "ImportanceKeepOrdersTogether")]
		public double ImportanceKeepOrdersTogether { get; set; }

		/// <summary>
		/// Discharge priority importance.
		/// </summary>
		[DataMember(Name = "ImportanceDischargePriority")]
		public double ImportanceDischargePriority { get; set; }

		/// <summary>
		/// Discharge priority within an order importance.
		/// </summary>
		[DataMember(Name = "ImportanceImmediateDischargeSequence")]
		public double ImportanceImmediateDischargeSequence { get; set; }

		/// <summary>
		/// Item fill rate (in influence on total fill rate) importance.
		/// </summary>
		[DataMember(Name = "ImportanceItemAllocation")]
		public double ImportanceItemAllocation { get; set; }

		/// <summary>
		/// Similarity to the given assignment importance.
		/// </summary>
		[DataMember(Name = "ImportanceSimilarityToInitialSol")]
		public double ImportanceSimilarityToInitialSol { get; set; }

		/// <summary>
		/// Order fill rate (in influence on total fill rate) importance.
		/// </summary>
		[DataMember(Name = "ImportanceOrderGrouping")]
		public double ImportanceOrderGrouping { get; set; }

		/// <summary>
		/// Gets or sets the relative fill rate importance.
		/// </summary>
		[DataMember(Name = "ImportanceRelativeFillRate")]
		public double ImportanceRelativeFillRate { get; set; }

		/// <summary>
		/// Gets the number of items to be packed.
		/// </summary>
		[DataMember(Name = "NrItems")]
		public int NrItems { get; private set; }

		/// <summary>
		/// Gets the number of items per item type
		/// </summary>
		[DataMember(Name = "NrItemTypes")]
		public int[] NrItemTypes { get; private set; }

		/// <summary>
		/// The user given initial solution.
		/// If no initial solution is given this field is null.
		/// </summary>
		[DataMember(Name = "InitialSolution")]
		public InitialSolution InitialSolution { get; set; }

		/// <summary>
		/// Message to state how an initial solution was read from a file.
		/// </summary>
		public string InitialSolutionMessage { get; set; }

		/// <summary>
		/// Flag to state if there is a package type which has a maximum amount of packages.
		/// </summary>
		[DataMember(Name = "ExistsPackageLimit")]
		public bool ExistsPackageLimit { get; private set; }

		/// <summary>
		/// Flag to state if all items have no positioning restrictions and could be positioned in any way.
		/// </summary>
		[DataMember(Name = "AllItemsAnyPositioning")]
		public bool AllItemsAnyPositioning { get; private set; }

		/// <summary>
		/// Flag to state if there exist package types that cannot be stacked on top of each other.
		/// </summary>
		[DataMember(Name = "ExistNotSpreadPackages")]
		public bool ExistNotSpreadPackages { get; private set; }

		/// <summary>
		/// Flag to state if there exist package types that can be stacked on top of each other.
		/// </summary>
		[DataMember(Name = "ExistSpreadPackages")]
		public bool ExistSpreadPackages { get; private set; }

		/// <summary>
		/// Flag to state if orders have different priorities.
		/// </summary>
		[DataMember(Name = "PrioritiesSet")]
		public bool PrioritiesSet { get; set; }

		/// <summary>
		/// Flag to state if a single order can be overweight if the package types are empty.
		/// </summary>
		[DataMember(Name = "OverweightPossible")]
		public bool OverweightPossible { get; set; }

		/// <summary>
		/// List of row numbers of all empty package type lines.
		/// </summary>
		public List<int> EmptyPackageTypes { get; set; }

		/// <summary>
		/// List of row numbers of all empty item lines.
		/// </summary>
		public List<int> EmptyItems { get; set; }

		/// <summary>
		/// List of row numbers of all empty order lines.
		/// </summary>
		public List<int> EmptyOrders { get; set; }

		/// <summary>
		/// List of all items which have no order assigned to it.
		/// </summary>
		public List<ItemCount> NoOrderItemCounts { get; set; }

		public bool IsNrItemsAboveRelevant { get; private set; }

		public bool IsAbsoluteWeightAboveRelevant { get; private set; }

		/// <summary>
		/// Default constuctor.
		/// </summary>
		public InputData()
		{
			// AllItemsAnyPositioning starts as true and is cleared by the first item that has a
			// positioning other than Any.
			Configuration = new Configuration();

			AllItemsAnyPositioning = true;

			EmptyPackageTypes = new List<int>();
			EmptyItems = new List<int>();
			EmptyOrders = new List<int>();

			NoOrderItemCounts = new List<ItemCount>();

			PackageTypesList = new List<PackageType>();
			PackageTypesRequiredPackings = new List<string>();
			ItemsList = new List<Item>();
			OrdersList = new List<Order>();
			PackageClassList = new List<PackageClass>();
			NrItems = 0;
		}

		/// <summary>
		/// Adds a new package type to the input data.
		/// Automatically keeps track of all the package types a single order contains.
		/// </summary>
		/// <param name="id">The ID of the new package type</param>
		/// <param name="description">Description text for the new package type</param>
		/// <param name="packageClassName">The package class the new package type belongs to (identified by its name string; new names are added automatically)</param>
		/// <param name="costsPerUnit">Costs that are incurred for each use of this package type</param>
		/// <param name="length">The new package type's length (x axis)</param>
		/// <param name="width">The new package type's width (y axis)</param>
		/// <param name="height">The new package type's height (z axis)</param>
		/// <param name="weight">The new package type's absolute weight in kg</param>
		/// <param name="maxWeight">The new package type's maximum weight in kg</param>
		/// <param name="inStock">Units of new package types that are available in stock</param>
		/// <param name="packingDirection">The new package type's packing direction</param>
		/// <param name="spreaded">Indicates if the new package type can be stacked with package types that are spreaded</param>
		/// <param name="centered">Indicates if there is a centering at origin</param>
		/// <param name="allowsStacking">Indicates if this package type can be stacked on top of other package types</param>
		/// <param name="allowsStackingAbove">Indicates if this package type allows stackings on top of it</param>
		/// <param name="positioning">Only important for multilevel package types used in a spreaded manner</param>
		/// <param name="requiredPacking">ID of the required package class</param>
		/// <param name="tableName">Table name defined by the sheet from which this data was read</param>
		/// <param name="row">Row defined by the excel sheet from which this data was read</param>
		/// <returns>The Package type that was added</returns>
		public PackageType AddPackageType(string id, string description, string packageClassName, int costsPerUnit, int length, int width
			, int height, int weight, int maxWeight, int inStock, Direction packingDirection, bool? spreaded, bool? centered, bool? allowsStacking
			, bool? allowsStackingAbove, PositioningType positioning, bool assignmentsRotable, string requiredPacking, string tableName, int row)
		{
			// This calls the overload without the rotation flag and then sets that flag on the
			// result.
			var pt = AddPackageType(id, description, packageClassName, costsPerUnit, length, width, height, weight, maxWeight, inStock,
				packingDirection, spreaded, centered, allowsStacking, allowsStackingAbove, positioning, requiredPacking, tableName, row);
			pt.AssignmentRotationAllowed = assignmentsRotable;
			return pt;
		}

		/// <summary>
		/// Adds a new package type to the input data.
		/// Automatically keeps track of all the package types a single order contains.
		/// </summary>
		/// <param name="id">The ID of the new package type</param>
		/// <param name="description">Description text for the new package type</param>
		/// <param name="packageClassName">The package class the new package type belongs to (identified by its name string; new names are added automatically)</param>
		/// <param name="costsPerUnit">Costs that are incurred for each use of this package type</param>
		/// <param name="length">The new package type's length (x axis)</param>
		/// <param name="width">The new package type's width (y axis)</param>
		/// <param name="height">The new package type's height (z axis)</param>
		/// <param name="weight">The new package type's absolute weight in kg</param>
		/// <param name="maxWeight">The new package type's maximum weight in kg</param>
		/// <param name="inStock">Units of new package types that are available in stock</param>
		/// <param name="packingDirection">The new package type's packing direction</param>
		/// <param name="spreaded">Indicates if the new package type can be stacked with package types that are spreaded</param>
		/// <param name="centered">Indicates if there is a centering at origin</param>
		/// <param name="allowsStacking">Indicates if this package type can be stacked on top of other package types</param>
		/// <param name="allowsStackingAbove">Indicates if this package type allows stackings on top of it</param>
		/// <param name="positioning">Only important for multilevel package types used in a spreaded manner</param>
		/// <param name="requiredPacking">ID of the required package class</param>
		/// <param name="tableName">Table name defined by the sheet from which this data was read</param>
		/// <param name="row">Row defined by the excel sheet from which this data was read</param>
		/// <returns>The Package type that was added</returns>
		public PackageType AddPackageType(string id, string description, string packageClassName, int costsPerUnit, int length, int width, 
			int height, int weight, int maxWeight, int inStock, Direction packingDirection, bool? spreaded, bool? centered, bool? allowsStacking,
			bool? allowsStackingAbove, PositioningType positioning, string requiredPacking, string tableName, int row)
		{
			//is the package type ID known yet?
			var pc = PackageClassList.Find(x => x.Name == packageClassName);
			// Package classes only come into existence here. An item whose class name was never
			// used by a package type gets no class in AddItem.
			if (pc == null)     //no --> create new package class
			{
				pc = new PackageClass(packageClassName);
				PackageClassList.Add(pc);
			}

			// int.MaxValue stands for unlimited stock. Any other value means at least one package
			// type is limited.
			if (inStock != int.MaxValue)
			{
				ExistsPackageLimit = true;
			}

			PackageType newPT = new PackageType(id, description, pc, costsPerUnit, length, width, height, weight, maxWeight, inStock,
				packingDirection, spreaded, centered, allowsStacking, allowsStackingAbove, positioning)
			{
				TableName = tableName,
				Row = row
			};
			pc.AddPackageType(newPT);       //give the new package type to its package class to group similar package types

			// A null value for spreaded counts as not spread.
			if (spreaded.HasValue && spreaded.Value)
			{
				ExistSpreadPackages = true;
			}
			else
			{
				ExistNotSpreadPackages = true;
			}

			PackageTypesList.Add(newPT);
			// This list runs parallel to PackageTypesList: entry i holds the required class name
			// of package type i. ArePackageTypesRequiredPackingsValid relies on the two lists
			// staying index-aligned, so both must always be added to together.
			PackageTypesRequiredPackings.Add(requiredPacking);
			return newPT;
		}

		/// <summary>
		/// Adds a new item to the input data.
		/// </summary>
		/// <param name="id">ID of the new item</param>
		/// <param name="description">Description text of the new item</param>
		/// <param name="handlingCosts">Costs incurred by handling (packing) this item</param>
		/// <param name="length">The new items length (x axis)</param>
		/// <param name="width">The new items width (y axis)</param>
		/// <param name="height">The new items height (z axis)</param>
		/// <param name="stackablelength">Length defining the item's stackable get inner bounding area</param>
		/// <param name="stackablewidth">Width defining the item's stackable get inner bounding area</param>
		/// <param name="stackableheight">Height defining the item's stackable get inner bounding area</param>
		/// <param name="weight">The new items absolute weight in kg</param>
		/// <param name="packageClassName">Package class the new item belongs to</param>
		/// <param name="allowsStacking">Indicates if this item can be stacked on top of other items</param>
		/// <param name="allowsStackingAbove">Indicates if this item allows other items to be packed on top of it</param>
		/// <param name="nrStackableItemsAbove">Maximum number of items allowed to be packed above this item</param>
		/// <param name="maxStackLevel">Maximum amount of item levels allowed to be packed above this item</param>
		/// <param name="absoluteWeightAbove">Maximum mass allowed to be packed above this item</param>
		/// <param name="positioning">Indicates if the item has a fixed positioning</param>
		/// <param name="tableName">Table name defined by the sheet from which this data was read</param>
		/// <param name="row">Row defined by the excel sheet from which this data was read</param>
		/// <returns>The item that was added</returns>
		public Item AddItem(string id, string description, int handlingCosts, int length, int width, int height, int stackablelength,
			int stackablewidth, int stackableheight, int weight, string packageClassName, bool? allowsStacking, bool? allowsStackingAbove,
			int nrStackableItemsAbove, int maxStackLevel, int absoluteWeightAbove, PositioningType positioning, string tableName, int row)
		{
			// pc is null when no package type has used this class name yet. The item is then kept
			// in ItemsList but is not added to any class.
			var pc = PackageClassList.Find(x => x.Name == packageClassName);
			var item = new Item(id, description, handlingCosts, length, width, height, weight, pc, allowsStacking, allowsStackingAbove, positioning)
			{
				TableName = tableName,
				Row = row
			};
			item.StackableHeight = stackableheight;
			item.StackableLength = stackablelength;
			item.StackableWidth = stackablewidth;
			item.MaxStackLevel = maxStackLevel;
			//set MaxNrItemsAbove to 0, if MaxStackLevel = 0, else set to nrStackableItemsAbove
			item.MaxNrItemsAbove = maxStackLevel == 0 ? 0 : nrStackableItemsAbove;
			// A count of zero or less forces stacking above off. A positive count turns it on only
			// when the sheet left the flag empty, so an explicit false is kept.
			if (nrStackableItemsAbove <= 0)
			{
				item.AllowsStackingAbove = false;
			}
			else if (!item.AllowsStackingAbove.HasValue)
			{
				item.AllowsStackingAbove = true;
			}
			item.MaxAbsoluteWeightAbove = absoluteWeightAbove;
			if (pc != null)
			{
				pc.AddItem(item);
			}

			ItemsList.Add(item);

			if (positioning != PositioningType.Any)
			{
				AllItemsAnyPositioning = false;
			}
			return item;
		}

		/// <summary>
		/// Adds a new item to the input data.
		/// </summary>
		/// <param name="id">ID of the new item</param>
		/// <param name="description">Description text of the new item</param>
		/// <param name="handlingCosts">Costs incurred by handling (packing) this item</param>
		/// <param name="length">The new items length (x axis)</param>
		/// <param name="width">The new items width (y axis)</param>
		/// <param name="height">The new items height (z axis)</param>
		/// <param name="weight">The new items absolute weight in kg</param>
		/// <param name="packageClassName">Package class the new item belongs to</param>
		/// <param name="allowsStacking">Indicates if this item can be stacked on top of other items</param>
		/// <param name="allowsStackingAbove">Indicates if this item allows other items to be packed on top of it</param>
		/// <param name="positioning">Indicates if the item has a fixed positioning</param>
		/// <param name="tableName">Table name defined by the sheet from which this data was read</param>
		/// <param name="row">Row defined by the excel sheet from which this data was read</param>
		/// <returns>The item that was added</returns>
		public Item AddItem(string id, string description, int handlingCosts, int length, int width, int height, int weight,
			string packageClassName, bool? allowsStacking, bool? allowsStackingAbove, PositioningType positioning, string tableName, int row)
		{
			var pc = PackageClassList.Find(x => x.Name == packageClassName);
			var item = new Item(id, description, handlingCosts, length, width, height, weight, pc, allowsStacking, allowsStackingAbove, positioning)
			{
				TableName = tableName,
				Row = row
			};
			if (pc != null)
			{
				pc.AddItem(item);
			}

			ItemsList.Add(item);

			if (positioning != PositioningType.Any)
			{
				AllItemsAnyPositioning = false;
			}
			return item;
		}

		/// <summary>
		/// Adds a new order to the input data.
		/// </summary>
		/// <param name="id">The ID of the new order</param>
		/// <param name="dischargePriority">The unloading priority of the new order</param>
		/// <param name="multiOrderPacking">False if this order must be packed using one or more single packages
		/// that only contain items of this order, true if you can add other items to this package type (if empty)
		/// </param>
		/// <param name="tableName">Table name defined by the sheet from which this data was read</param>
		/// <param name="row">Row defined by the excel sheet from which this data was read</param>
		/// <returns>The created order</returns>
		public Order AddOrder(string id, int dischargePriority, bool? multiOrderPacking, string tableName, int row)
		{
			var order = new Order(id, dischargePriority, multiOrderPacking)
			{
				TableName = tableName,
				Row = row
			};
			OrdersList.Add(order);
			return order;
		}

		/// <summary>
		/// Adds a new item to an order.
		/// </summary>
		/// <param name="order">Order which is extended by a new item</param>
		/// <param name="itemId">ID of the new item</param>
		/// <param name="units">Amount of items of this type</param>
		/// <param name="tableName">Table name defined by the sheet from which this data was read</param>
		/// <param name="row">Row defined by the excel sheet from which this data was read</param>
		public void AddItemToOrder(Order order, string itemId, int units, string tableName, int row)
		{
			// If no item has this ID, the ItemCount holds a null item. Units are added to NrItems
			// even when the row has no order.
			var item = new ItemCount(ItemsList.Find(x => x.ID == itemId), units) { TableName = tableName, Row = row };
			// Item rows that come before the first order ID have no order. CheckFirstOrderRow
			// reports them later.
			if (order == null)
			{
				NoOrderItemCounts.Add(item);
			}
			else
			{
				order.Items.Add(item);
			}
			NrItems += item.Units;
		}

		/// <summary>
		/// Stores the excel row number of an empty package type row.
		/// </summary>
		/// <param name="row">The row number</param>
		public void AddEmptyPackageTypesLine(int row)
		{
			EmptyPackageTypes.Add(row);
		}

		/// <summary>
		/// Stores the excel row number of an empty item row.
		/// </summary>
		/// <param name="row">The row number</param>
		public void AddEmptyItemsLine(int row)
		{
			EmptyItems.Add(row);
		}

		/// <summary>
		/// Stores the excel row number of an empty order row.
		/// </summary>
		/// <param name="row">The row number</param>
		public void AddEmptyOrdersLine(int row)
		{
			EmptyOrders.Add(row);
		}

		/// <summary>
		/// Checks if the input data is valid.
		/// </summary>
		/// <param name="loc">The excel template locale</param>
		/// <param name="tableName">Excel sheet name and table name, separated by "|"</param>
		/// <param name="row">Row number of the element to blame</param>
		/// <param name="col">Column number of the element to blame</param>
		/// <param name="errorMessage">Error message that explains the problem</param>
		/// <returns>Value indicating the validity of the input data</returns>
		public bool IsValid(TemplateLocale loc, out string tableName, out int row, out int col, out string errorMessage)
		{
			tableName = "";
			row = 0;
			col = 0;
			errorMessage = "";

			// Empty rows are reported first, so that the later checks never see gaps in the
			// tables.
			if (DataValidation.HasEmptyLines(EmptyPackageTypes, loc.GetValue(TemplateKeys.Sheet_PackageTypes.ToString()), 
				"Table_PackageTypes", out tableName, out row, out col, out errorMessage))
			{
				return false;
			}
			if (DataValidation.HasEmptyLines(EmptyItems, loc.GetValue(TemplateKeys.Sheet_Items.ToString()),
				"Table_Items", out tableName, out row, out col, out errorMessage))
			{
				return false;
			}
			if (DataValidation.HasEmptyLines(EmptyOrders, loc.GetValue(TemplateKeys.Sheet_Orders.ToString()),
				"Table_Orders", out tableName, out row, out col, out errorMessage))
			{
				return false;
			}

			//can only be checked not in ordersContainer_eventHandler because the table is still in parsing progress
			if (!CheckFirstOrderRow(loc.GetValue(TemplateKeys.Sheet_Orders.ToString()), "Table_Orders", out tableName, out row, out col, out errorMessage))
			{
				return false;
			}

			if (DataValidation.IsEmptyContainer(PackageTypesList.ConvertAll<UIData>(x => x), 
				loc.GetValue(TemplateKeys.Sheet_PackageTypes.ToString()), "Table_PackageTypes", out tableName, out row, out col, out errorMessage))
			{
				return false;
			}
			if (DataValidation.IsEmptyContainer(ItemsList.ConvertAll<UIData>(x => x),
				loc.GetValue(TemplateKeys.Sheet_Items.ToString()), "Table_Items", out tableName, out row, out col, out errorMessage))
			{
				return false;
			}
			if (DataValidation.IsEmptyContainer(OrdersList.ConvertAll<UIData>(x => x),
				loc.GetValue(TemplateKeys.Sheet_Orders.ToString()), "Table_Orders", out tableName, out row, out col, out errorMessage))
			{
				return false;
			}

			if (!IsValidConfiguration(loc, out tableName, out row, out col, out errorMessage))
			{
				return false;
			}

			if (!DataValidation.IsValidContainer(PackageTypesList.ConvertAll<UIData>(x => x), out tableName, out row, out col, out errorMessage))
			{
				return false;
			}
			if (!DataValidation.HasUniqueItems(PackageTypesList.ConvertAll<UIData>(x => x), out tableName, out row, out col, out errorMessage))
			{
				return false;
			}

			if (!DataValidation.IsValidContainer(ItemsList.ConvertAll<UIData>(x => x), out tableName, out row, out col, out errorMessage))
			{
				return false;
			}
			if (!DataValidation.HasUniqueItems(ItemsList.ConvertAll<UIData>(x => x), out tableName, out row, out col, out errorMessage))
			{
				return false;
			}

			if (!DataValidation.IsValidContainer(OrdersList.ConvertAll<UIData>(x => x), out tableName, out row, out col, out errorMessage))
			{
				return false;
			}
			if (!AreValidContainerItems(OrdersList, out tableName, out row, out col, out errorMessage))
			{
				return false;
			}

			if (!DataValidation.HasUniqueItems(OrdersList.ConvertAll<UIData>(x => x), out tableName, out row, out col, out errorMessage))
			{
				return false;
			}

			if (!AreOrderItemsUnique(OrdersList, out tableName, out row, out col, out errorMessage))
			{
				return false;
			}

			// This step assigns RequiredPacking on the package types, and the circular-reference
			// check inside it depends on those assignments.
			if (!ArePackageTypesRequiredPackingsValid(loc, out tableName, out row, out col, out errorMessage))
			{
				return false;
			}

			// This runs last, after RequiredPacking has been assigned by the previous step.
			if (!ArePackageSubTypeDimensionsValid(out tableName, out row, out col, out errorMessage))
            {
				return false;
            }

			return true;
		}

		/// <summary>
		/// Check if the first filled row of the orders sheet has a valid order ID.
		/// If not display a message to insert one.
		/// </summary>
		/// <param name="sheetName">The orders sheet's name</param>
		/// <param name="elementsName">The name of the data container containg all order elements</param>
		/// <param name="tableName">Excel sheet name and table name, separated by "|"</param>
		/// <param name="row">Row number of the element to blame</param>
		/// <param name="col">Column number of the element to blame</param>
		/// <param name="errorMessage">Error message that explains the problem</param>
		/// <returns>Value indicating the position</returns>
		private bool CheckFirstOrderRow(string sheetName, string elementsName, out string tableName, out int row, out int col, out string errorMessage)
		{
			tableName = sheetName + "|" + elementsName;
			row = -1;
			col = -1;
			errorMessage = "";

			//gibt es in der ersten befüllten Zeile von Aufträgen kein orderId-Feld?
			if (NoOrderItemCounts.Count != 0)
			{
				row = 1;
				col = 1;
				errorMessage = Resources.DataValidation_MsgBox_InsertOrderIdFirstRow_Text;
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks if each item of the entered orders has unique order item ids.
		/// </summary>
		/// <param name="orders">List of orders to check</param>
		/// <param name="tableName">Excel sheet name and table name, separated by "|"</param>
		/// <param name="row">Row number of the element to blame</param>
		/// <param name="col">Column number of the element to blame</param>
		/// <param name="errorMessage">Error message that explains the problem</param>
		/// <returns>Value indicating the uniqueness of orders' items</returns>
		private static bool AreOrderItemsUnique(List<Order> orders, out string tableName, out int row, out int col, out string errorMessage)
		{
			foreach (var order in orders)
			{
				// Each pair of items in an order is compared once. The later row of a duplicate is
				// the one reported, in column 4.
				for (int i = 0; i < order.Items.Count - 1; ++i)
				{
					for (int j = i + 1; j < order.Items.Count; ++j)
					{
						if (order.Items[i].GetUniqueKey() == order.Items[j].GetUniqueKey())
						{
							tableName = order.Items[j].TableName;
							row = order.Items[j].Row;
							col = 4;
							errorMessage = "\"" + order.Items[i].GetUniqueKey() + "\"" + Validation.Properties.Resources.Validation_MsgBox_MultipleUseOfItem_Text;
							return false;
						}
					}
				}
			}

			tableName = "";
			row = -1;
			col = -1;
			errorMessage = "";
			return true;
		}

		/// <summary>
		/// Checks if all items of all orders are valid.
		/// </summary>
		/// <param name="orders">List of orders to check</param>
		/// <param name="tableName">Excel sheet name and table name, separated by "|"</param>
		/// <param name="row">Row number of the element to blame</param>
		/// <param name="col">Column number of the element to blame</param>
		/// <param name="errorMessage">Error message that explains the problem</param>
		/// <returns>Value indicating the validity of orders' items</returns>
		private static bool AreValidContainerItems(List<Order> orders, out string tableName, out int row, out int col, out string errorMessage)
		{
			foreach (var order in orders)
			{
				// row and col come from the order. Only tableName is filled in here.
				if (!order.AreItemsValid(out errorMessage, out col, out row))
				{
					tableName = order.TableName;
					return false;
				}
			}

			tableName = "";
			row = -1;
			col = -1;
			errorMessage = "";
			return true;
		}

		/// <summary>
		/// Checks if the input configuration parameters are valid.
		/// </summary>
		/// <param name="loc">The excel template locale</param>
		/// <param name="tableName">Excel sheet name and table name, separated by "|"</param>
		/// <param name="row">Row number of the element to blame</param>
		/// <param name="col">Column number of the element to blame</param>
		/// <param name="errorMessage">Error message that explains the problem</param>
		/// <returns>Value indicating the validity of the input configuration</returns>
		private bool IsValidConfiguration(TemplateLocale loc, out string tableName, out int row, out int col, out string errorMessage)
		{
			row = 0;
			col = 0;
			errorMessage = "";

			tableName = loc.GetValue(TemplateKeys.Sheet_Configuration.ToString()) + "|Table_Configuration";
			row = 1;
			col = 2;
			errorMessage = Resources.DataValidation_MsgBox_InsertMinRelBearingSurface_Text;
			// A value of -1 marks a configuration value that was not entered. Row 1 is checked
			// first, then row 2; both are in column 2.
			if (Configuration.MinRelativeBearingSurface == -1)
			{
				return false;
			}

			row++;
			errorMessage = Resources.DataValidation_MsgBox_InsertMaxRelWeightFromAbove_Text;
			if (Configuration.MaxRelativeWeightFromAbove == -1)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Checks if the package subtypes are valid
		/// </summary>
		/// <param name="tableName">Excel sheet name and table name, separated by "|"</param>
		/// <param name="row">Row number of the element to blame</param>
		/// <param name="col">Column number of the element to blame</param>
		/// <param name="errorMessage">Error message that explains the problem</param>
		/// <returns>Value indicating the validity</returns>
		private bool ArePackageSubTypeDimensionsValid(out string tableName, out int row, out int col, out string errorMessage)
		{
			foreach (PackageType pt in PackageTypesList)
			{
				if (!pt.IsOverpackagingPossible(out tableName, out row, out col, out errorMessage))
					return false;
			}
			tableName = errorMessage = "";
			row = col = -1;
			return true;
		}

		/// <summary>
		/// Checks if the packure required package types IDs are valid
		/// </summary>
		/// <param name="loc">The locale container</param>
		/// <param name="tableName">Excel sheet name and table name, separated by "|"</param>
		/// <param name="row">Row number of the element to blame</param>
		/// <param name="col">Column number of the element to blame</param>
		/// <param name="errorMessage">Error message that explains the problem</param>
		/// <returns>Value indicating the validity</returns>
		private bool ArePackageTypesRequiredPackingsValid(TemplateLocale loc, out string tableName, out int row, out int col, out string errorMessage)
		{
			tableName = loc.GetValue(TemplateKeys.Sheet_PackageTypes.ToString()) + "|Table_PackageTypes";
			col = 16;
			row = 0;
			errorMessage = "";

			// Index i matches PackageTypesList[i] because of the parallel Add in AddPackageType. A
			// blank name means that no packing is required.
			for (int i = 0; i < PackageTypesRequiredPackings.Count; ++i)
			{
				var requiredPacking = PackageTypesRequiredPackings[i];

				if (!string.IsNullOrWhiteSpace(requiredPacking))
				{
					var pt = PackageTypesList[i];
					foreach (var pc in PackageClassList)
					{
						if (pc.Name == requiredPacking)
						{
							pt.RequiredPacking = pc;
							break;
						}
					}
					// The name did not match any package class, so it is reported at the package
					// type's row in column 16.
					if (pt.RequiredPacking == null)
					{
						row = PackageTypesList[i].Row;
						errorMessage = Resources.DataValidation_MsgBox_RequiredPackingUnknownPackageClass_Text;
						return false;
					}
				}
			}

			//Prüft ob Verweise auf die requiredPacking endlos hintereinander auftreten. zB: pt1 --> requiredPacking2; pt2 --> requiredPacking3; pt3 --> requiredPacking1
			var pcsChecked = new List<string>();
			// The chain from each package type is followed at most PackageClassList.Count steps. A
			// longer chain must revisit a class.
			for (int i = 0; i < PackageClassList.Count; ++i)
			{
				PackageClass pc = PackageClassList[i];
				var pcName = pc.Name;
				if (pcsChecked.Find(x => x == pcName) == null)
				{
					foreach (PackageType pt in pc.PackageTypes)
					{
						if (!RecursiveRequiredPackingsCheck(pt, pc, 1, PackageClassList.Count, ref pcsChecked))
						{
							row = pt.Row;
							errorMessage = Resources.DataValidation_MsgBox_RequiredPackingCircularReference_Text;
							return false;
						}
					}
					pcsChecked.Add(pcName);
				}
			}

			return true;
		}

		/// <summary>
		/// Checks if there are infinite circular package type assignments
		/// </summary>
		/// <param name="pt">The current package type</param>
		/// <param name="pc">The package class of the initial package type</param>
		/// <param name="index">Current recursion index</param>
		/// <param name="maxChainLength">Maximum length of the chain to check (could be exceeded otherwise)</param>
		/// <param name="packageClassesChecked">List of package class names that were checked previously</param>
		/// <returns>Value indicating if an infinite loop was found</returns>
		private bool RecursiveRequiredPackingsCheck(PackageType pt, PackageClass pc, int index, int maxChainLength, ref List<string> packageClassesChecked)
		{
			PackageClass nextPc = pt.RequiredPacking;
			if (nextPc == null)
				return true;

			// Reaching the starting class again, or reaching the step limit, is treated as a
			// circular reference.
			if (index >= maxChainLength || nextPc == pc)
				return false;

			if (packageClassesChecked.Find(x => x == nextPc.Name) == null)
				return true;

			//pc contains pt --> pt contains pc
			foreach (var pt_ in nextPc.PackageTypes)
			{
				if (!RecursiveRequiredPackingsCheck(pt_, pc, index + 1, maxChainLength, ref packageClassesChecked))
					return false;
			}
			packageClassesChecked.Add(nextPc.Name);

			return true;
		}

		/// <summary>
		/// Serializes the object state to string.
		/// </summary>
		/// <param name="orderPackageTypes">True if the package type will be serialized first</param>
		/// <param name="fmt">Desired JSON output formatting</param>
		/// <returns>The JSON-Code</returns>
		public string SerializeData(bool orderPackageTypes = false, Formatting fmt = Formatting.Indented)
		{
			// Package types are reordered so that every type whose RequiredPacking is set comes
			// after a type of that required class. Each pass moves every type whose required class
			// has already been pushed. For example, if pt1 requires class C2 and pt2 belongs to
			// C2, pass 1 emits pt2 and pass 2 emits pt1.
			if (orderPackageTypes)
			{
				List<PackageType> leftPTs = new List<PackageType>(PackageTypes.ToList());
				List<PackageType> newOrder = new List<PackageType>();
				HashSet<PackageClass> pushedPCs = new HashSet<PackageClass>();
				while (leftPTs.Count > 0)
				{
					//remember pt's to remove because things are going wrong when doing so directly in the foreach
					List<PackageType> toRemove = new List<PackageType>();
					for (int i = 0; i < leftPTs.Count; ++i)
					{
						//can this pt be processed in the deserialize method?
						if (leftPTs[i].RequiredPacking == null || pushedPCs.Contains(leftPTs[i].RequiredPacking))
						{
							newOrder.Add(leftPTs[i]);
							toRemove.Add(leftPTs[i]);
							pushedPCs.Add(leftPTs[i].PackageClass);
						}
					}
					for (int i = 0; i < toRemove.Count; ++i)
					{
						leftPTs.Remove(toRemove[i]);
					}
				}
				// The array and the list are both replaced so that they keep the same order after
				// sorting.
				this.PackageTypes = newOrder.ToArray();
				this.PackageTypesList = newOrder;
			}

			// PreserveReferencesHandling keeps shared objects, such as a PackageClass used by
			// several package types and items, as one instance after a round trip. It must match
			// the settings in DeserializeData.
			return JsonConvert.SerializeObject(this, fmt, new JsonSerializerSettings
			{
				PreserveReferencesHandling = PreserveReferencesHandling.Objects,
				//required to serialize derived classes so we can use class Cuboid instead of IBoundingArea and ItemCount instead of IndexContainer
				TypeNameHandling = TypeNameHandling.Objects
			});
		}
		
		/// <summary>
		/// Writes the serialized object state to a file.
		/// </summary>
		/// <param name="filename">Output file</param>
		public void SerializeData(string filename, bool orderPackageTypes = false, Formatting fmt = Formatting.Indented)
		{
			var data = SerializeData(orderPackageTypes, fmt);
			System.IO.File.WriteAllText(filename, data);
		}

		/// <summary>
		/// Deserializes a JSON-Code and generates a new object state
		/// </summary>
		/// <param name="data">The JSON-Code</param>
		/// <returns>InputData object</returns>
		public static InputData DeserializeData(string data)
		{
			// The type names are checked on the raw text before deserialization, so no type named
			// in the JSON is created unless it passes IsModelTypeName.
			CheckTypeNames(data);
			var input = JsonConvert.DeserializeObject<InputData>(data, new JsonSerializerSettings
			{
				PreserveReferencesHandling = PreserveReferencesHandling.Objects,
				//required to serialize derived classes so we can use class Cuboid instead of IBoundingArea and ItemCount instead of IndexContainer
				TypeNameHandling = TypeNameHandling.Objects
			});
			// Deserialized objects have no package class membership, inner dimensions or relevance
			// flags yet, so Initialize must run before the data is used.
			Initialize(input);
			return input;
		}

		/// <summary>
		/// Ensures that every type name given in the JSON-Code belongs to the packaging model.
		/// </summary>
		/// <param name="data">The JSON-Code</param>
		private static void CheckTypeNames(string data)
		{
			// Only a container root can carry "$type" properties, so a bare scalar JSON value is
			// passed on to the deserializer without any type check.
			var root = JToken.Parse(data) as JContainer;
			if (root == null)
				return;

			// Every "$type" property at any depth is checked, not only the top one, because
			// TypeNameHandling.Objects lets nested objects name their own types as well.
			foreach (var property in root.DescendantsAndSelf().OfType<JProperty>())
			{
				// A "$type" whose value is not a string is rejected too. Any rejection throws
				// before JsonConvert creates an object.
				if (property.Name == "$type" &&
					(property.Value.Type != JTokenType.String || !IsModelTypeName((string)property.Value)))
				{
					throw new JsonSerializationException("Type is not part of the packaging model: " + property.Value);
				}
			}
		}

		/// <summary>
		/// Checks that the type name and all of its generic argument names lie in the product namespaces.
		/// </summary>
		/// <param name="typeName">The type name as written in the JSON-Code</param>
		/// <returns>Value indicating if the type name belongs to the packaging model</returns>
		private static bool IsModelTypeName(string typeName)
		{
			// Splitting on '[' gives the outer name and each generic argument name as separate
			// parts. For example, "A`1[[B, Asm]], Asm" gives "A`1", "", "B, Asm]], Asm". Each part
			// is cut at the first ',' or ']', so only the type name is compared and the assembly
			// name is ignored.
			foreach (var part in typeName.Split('['))
			{
				var name = part.Split(',', ']')[0].Trim();
				// Empty parts, which come from the "[[" of generic arguments, are skipped. Every
				// other name must start with the product namespace prefix, and the comparison is
				// ordinal, so letter case must match exactly.
				if (name.Length > 0 && !name.StartsWith("Synoro.Products.", StringComparison.Ordinal))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Deserializes a JSON-Code and generates a new object state
		/// </summary>
		/// <param name="filename">The filename of the file containing JSON-Code</param>
		/// <returns>InputData object or null if an exception was thrown</returns>
		public static InputData Deserialize(string filename)
		{
			// Any failure, including a rejected "$type" or an unreadable file, is written to the
			// console and turns into a null result, so callers must check for null.
			try
			{
				return InputData.DeserializeData(System.IO.File.ReadAllText(filename));
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message + "\n" + ex.StackTrace);
			}
			return null;
		}

		/// <summary>
		/// Does all the computations necessary after the object was created or deserialized.
		/// </summary>
		/// <param name="input">The InputData object</param>
		public static void Initialize(InputData input)
		{
			// This has to come first: it fills the package classes and sorts PackageClasses by
			// Level before the steps that read the items and package types.
			input.UpdatePackageClasses();
			
			input.ComputeItemAreas();

			//if stackable dimensions are not assigned they are to be set to the dimensions of the affiliated item or package type
			input.UpdateInnerDimensions();

			//is there any relevance in checking for the maximmum number of items above an item or package type?
			input.CheckNrItemsAboveRelevance();

			//is there any relevance in checking for the maximum absolute weight above an item or package type?
			input.CheckAbsoluteWeightAboveRelevance();

			input.UpdateImportances();
		} //Initialize()

		/// <summary>
		/// Converts and stores the added package types, items and orders in array lists that are used for calculation
		/// </summary>
		public void SetArrays()
		{
			// The lists collected by the Add methods are frozen into the arrays the optimiser
			// reads. Add calls made after this point are not reflected in the arrays until
			// SetArrays is called again.
			PackageTypes = PackageTypesList.ToArray();
			Items = ItemsList.ToArray();
			Orders = OrdersList.ToArray();
			PackageClasses = PackageClassList.ToArray();

			// This has one slot per item type. Item indices are assigned below, before the order
			// loop uses them as slots. Units of items without an order, which sit in
			// NoOrderItemCounts, are not counted here.
			NrItemTypes = new int[Items.Count()];     //number of items per type
			for (int i = 0; i < PackageTypes.Length; ++i)
			{
				PackageTypes[i].Index = i;
			}
			for(int i = 0; i < Items.Length; ++i)
			{
				Items[i].Index = i;
			}
			for(int i = 0; i < Orders.Length; ++i)
			{
				var curOrder = Orders[i];
				curOrder.Index = i;
				for (int j = 0; j < curOrder.Items.Count(); ++j)
				{
					// For example, if two orders hold 3 and 2 units of the item with index 1, then
					// NrItemTypes[1] is 5.
					NrItemTypes[curOrder.Items[j].Item.Index] += curOrder.Items[j].Units;
				}
			}

			// The class lists filled by AddPackageType and AddItem are emptied, so that
			// UpdatePackageClasses can refill them from the arrays without adding anything twice.
			for(int i = 0; i < PackageClasses.Length; ++i)
			{
				PackageClasses[i].PackageTypes.Clear();
				PackageClasses[i].Items.Clear();
			}
		}

		/// <summary>
		/// For each item, computes the base area, the maximum number of items of this type you can fit into it and the absolute volume of the item.
		/// </summary>
		public void ComputeItemAreas()
		{
			foreach (var item in Items)
			{
				item.ComputeAreas();
			}
		}

		/// <summary>
		/// Updates the package classes: assigns all the items and package types to their respective packing classes, sorts all the lists of items and package types.
		/// Afterwards clears each items and package types list.
		/// (This is relevant if an input data object is created as a sub container which is recursively passed to GetChildrenStates)
		/// </summary>
		public void UpdatePackageClassLevelsAndClear()
		{
			//before working with the package class containers every item and package type must be assigned to its corresponding package class
			foreach (var pt in PackageTypes)    //each package type to its package class
			{
				pt.PackageClass.AddPackageType(pt);
				// Types that require a packing are also registered as sub types of the required
				// class.
				if (pt.RequiredPacking != null)
				{
					pt.RequiredPacking.AddSubPackageType(pt);
				}
			}

			foreach (var pc in PackageClasses)
			{
				pc.Clear();
			}

			//sort packing classes so deepPcs are created first 
			Array.Sort(PackageClasses, (x, y) => x.Level.CompareTo(y.Level));
		}

		/// <summary>
		/// Updates the package classes: assigns all the items and package types to their respective packing classes, sorts all the lists of items and package types, 
		/// assigns unique indices to the items and package types
		/// (This is relevant if an input data object is created as a sub container which is recursively passed to GetChildrenStates)
		/// </summary>
		public void UpdatePackageClasses()
		{
			//before working with the package class containers every item and package type must be assigned to its corresponding package class
			foreach (var pt in PackageTypes)    //each package type to its package class
			{
				pt.PackageClass.AddPackageType(pt);
				if (pt.RequiredPacking != null)
				{
					pt.RequiredPacking.AddSubPackageType(pt);
				}
			}
			foreach (var item in Items)         //each item to its package class
			{
				// Items are added to the class given by their RequiredPacking, which must not be
				// null here.
				item.RequiredPacking.AddItem(item);
			}

			foreach (var pc in PackageClasses)
			{
				pc.SortPackageTypes();
			}

			//sort packing classes so deepPcs are created first 
			Array.Sort(PackageClasses, (x, y) => x.Level.CompareTo(y.Level));
		}

		/// <summary>
		/// Computes reference values for optimization, such as the lowest maximum package type weight.
		/// </summary>
		public void ComputeReferenceValues()
		{
			int lowestMaxWeight = int.MaxValue;
			foreach (var pt in PackageTypes)
			{
				if (lowestMaxWeight > pt.MaxWeight)
					lowestMaxWeight = pt.MaxWeight;
			}

			// Orders must not be empty. A priority that differs from the first order's priority
			// sets PrioritiesSet.
			int curPriority = Orders[0].DischargePriority;
			int totalWeight = 0;
			foreach (var order in Orders)
			{
				if (curPriority != order.DischargePriority)
					PrioritiesSet = true;

				foreach (var item in order.Items)
				{
					// totalWeight is not reset for each order, so it adds up over all orders
					// visited. For example, with a lowest max weight of 100 and orders weighing 60
					// and 50, the total reaches 110 at the second order and sets
					// OverweightPossible.
					totalWeight += item.Item.Weight * item.Units;
				}
				if (totalWeight > lowestMaxWeight)
					OverweightPossible = true;

				// Once both flags are set, no later order can change them.
				if (PrioritiesSet && OverweightPossible)
					break;
			}
		}

		/// <summary>
		/// Updates the inner dimensions of the items and package types. Is called when an input data object is created or deserialized.
		/// If a stackable dimension value or the value of an outer dimension of an item or package type is not specified, it is set to the dimension values of the other one.
		/// </summary>
		private void UpdateInnerDimensions()
		{
			//if stackable dimensions are not assigned they are to be set to the dimensions of the affiliated item or package type
			foreach (var item in Items)
			{
				// A stackable dimension of 0 means it was not given, so the outer dimension is
				// used instead.
				if (item.StackableWidth == 0)
				{
					item.StackableWidth = item.Width;
				}
				if (item.StackableLength == 0)
				{
					item.StackableLength = item.Length;
				}
				if (item.StackableHeight == 0)
				{
					item.StackableHeight = item.Height;
				}
			}

			//repeat for package classes
			foreach(var packageType in PackageTypes)
			{
				if (packageType.StackableWidth == 0)
				{
					packageType.StackableWidth = packageType.Width;
				}
				if (packageType.StackableLength == 0)
				{
					packageType.StackableLength = packageType.Length;
				}
				if (packageType.StackableHeight == 0)
				{
					packageType.StackableHeight = packageType.Height;
				}
			}
		}

		/// <summary>
		/// Analyzes the items and package types and decides whether the maximum number of items above an item or package type is relevant.
		/// </summary>
		private void CheckNrItemsAboveRelevance()
		{
			//is there any relevance in checking for the maximmum number of items above an item or package type?
			IsNrItemsAboveRelevant = false;        //assume there is no need in doing so
			foreach (var item in Items)
			{
				// Int32.MaxValue means no limit. Any smaller value, on an item or on a package
				// type, makes the check relevant.
				if (item.MaxNrItemsAbove < Int32.MaxValue)
				{
					IsNrItemsAboveRelevant = true;         //yes there is!
					break;
				}
			}
			if (!IsNrItemsAboveRelevant)       //no relevant item restriction found, so look for relevant restrictions in package types
			{
				foreach (var packageType in PackageTypes)
				{
					if (packageType.MaxNrItemsAbove < Int32.MaxValue)
					{
						IsNrItemsAboveRelevant = true;             //yes eventhough for items it's not. the test for package types has a result
						break;
					}
				}
			}
		}

		/// <summary>
		/// Analyzes the items and package types and decides whether the maximum absolute weight above an item or package type is relevant.
		/// </summary>
		private void CheckAbsoluteWeightAboveRelevance()
		{
			//is there any relevance in checking for the absolute weight above an item or package type?
			IsAbsoluteWeightAboveRelevant = false;        //assume there is no need in doing so
			foreach (var item in Items)
			{
				// As above, Int32.MaxValue means no weight limit.
				if (item.MaxAbsoluteWeightAbove < Int32.MaxValue)
				{
					IsAbsoluteWeightAboveRelevant = true;         //yes there is!
					break;
				}
			}
			if (!IsAbsoluteWeightAboveRelevant)       //no relevant item restriction found, so look for relevant restrictions in package types
			{
				foreach (var packageType in PackageTypes)
				{
					if (packageType.MaxAbsoluteWeightAbove < Int32.MaxValue)
					{
						IsAbsoluteWeightAboveRelevant = true;             //yes eventhough for items it's not. the test for package types has a result
						break;
					}
				}
			}
		}

		/// <summary>
		/// Updates importance values that are pointless if there is only one order.
		/// </summary>
		private void UpdateImportances()
		{
			// When every order holds exactly one unit, for example 3 orders and NrItems 3,
			// grouping orders has no effect, so both weights are set to 0.
			if (Orders.Length == 1 || Orders.Length == NrItems)
			{
				//if there is either only one order or each order only contains one item, an update is required
				ImportanceOrderGrouping = 0.0f;
				ImportanceKeepOrdersTogether = 0.0f;
			}
		}

	}
}
