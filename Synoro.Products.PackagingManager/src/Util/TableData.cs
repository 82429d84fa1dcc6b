using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.Office.Interop.Excel;
using Synoro.Products.Common.Util;
using Synoro.Products.PackagingManager.Model;
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.PackagingManager.Model.Output;

namespace Synoro.Products.PackagingManager.Util
{
    /// <summary>
    /// Reads the workbook's input tables into an optimizer input and writes an optimizer output
    /// into its output tables. Sheet names and cell texts come from the current locale; the
    /// columns of a table are in the order of its TemplateKeys, and rows are counted from 1 below
    /// the header, as the model reports them.
    /// </summary>
    public static class TableData
    {
        private static string Text(TemplateKeys key)
        {
            return ProgramGlobals.Instance.GetCurrentLocale().GetValue(key.ToString());
        }

        private static string Text(string key)
        {
            return ProgramGlobals.Instance.GetCurrentLocale().GetValue(key);
        }

        private static ListObject GetTable(Workbook wb, TemplateKeys sheet, string tableName)
        {
            return ((Worksheet)wb.Worksheets[Text(sheet)]).ListObjects[tableName];
        }

        /// <summary>
        /// Reads the tables and the objectives into an input, checks it and prepares it for the
        /// optimizer. Returns null, with the table ("sheet|table"), row, column and message that
        /// IsValid gives, when the input is not valid.
        /// </summary>
        public static InputData ReadInput(Workbook wb, ObjectivesContainer objectives, out string tableName, out int row, out int col, out string message)
        {
            var input = new InputData();
            var name = Text(TemplateKeys.Sheet_PackageTypes) + "|Table_PackageTypes";
            ReadRows(GetTable(wb, TemplateKeys.Sheet_PackageTypes, "Table_PackageTypes"), 16, input.AddEmptyPackageTypesLine, (b, r) =>
                input.AddPackageType(Str(b, r, 1), Str(b, r, 2), Str(b, r, 3), Int(b, r, 4), Int(b, r, 5), Int(b, r, 6), Int(b, r, 7),
                    Int(b, r, 8), Int(b, r, 9), Int(b, r, 10, int.MaxValue), ToDirection(Str(b, r, 11)), YesNo(b, r, 12), YesNo(b, r, 13),
                    true, YesNo(b, r, 14), ToPositioning(Str(b, r, 15), "Table_PackageTypes_Positioning_"), Str(b, r, 16), name, r));

            name = Text(TemplateKeys.Sheet_Items) + "|Table_Items";
            ReadRows(GetTable(wb, TemplateKeys.Sheet_Items, "Table_Items"), 10, input.AddEmptyItemsLine, (b, r) =>
                input.AddItem(Str(b, r, 1), Str(b, r, 2), Int(b, r, 3), Int(b, r, 4), Int(b, r, 5), Int(b, r, 6), Int(b, r, 7),
                    Str(b, r, 8), true, YesNo(b, r, 9), ToPositioning(Str(b, r, 10), "Table_Items_Positioning_"), name, r));

            // A row with an order id starts that order; the rows below without one add their
            // items to it.
            name = Text(TemplateKeys.Sheet_Orders) + "|Table_Orders";
            Order order = null;
            ReadRows(GetTable(wb, TemplateKeys.Sheet_Orders, "Table_Orders"), 5, input.AddEmptyOrdersLine, (b, r) =>
            {
                var id = Str(b, r, 1);
                if (id != "" && (order == null || order.ID != id))
                {
                    order = input.AddOrder(id, Int(b, r, 2), YesNo(b, r, 3), name, r);
                }
                input.AddItemToOrder(order, Str(b, r, 4), Int(b, r, 5), name, r);
            });

            // The configuration values are in the Value column, one per row; an empty one of the
            // first two is -1, which IsValid reports as missing.
            var config = GetTable(wb, TemplateKeys.Sheet_Configuration, "Table_Configuration").DataBodyRange;
            input.Configuration.MinRelativeBearingSurface = Int(config, 1, 2, -1);
            input.Configuration.MaxRelativeWeightFromAbove = Int(config, 2, 2, -1);
            input.Configuration.MaxRelativeOverhang = Int(config, 3, 2);
            input.Configuration.VoidageCosts = Int(config, 4, 2);
            input.Configuration.IdleCapacityCosts = Int(config, 5, 2);

            foreach (var objective in objectives.Items)
            {
                switch ((TemplateKeys)Enum.Parse(typeof(TemplateKeys), objective.ObjectiveName))
                {
                    case TemplateKeys.Objectives_Costs: input.ImportanceCosts = objective.Importance; break;
                    case TemplateKeys.Objectives_ImportanceKeepOrdersTogether: input.ImportanceKeepOrdersTogether = objective.Importance; break;
                    case TemplateKeys.Objectives_ImportanceDischargePriority: input.ImportanceDischargePriority = objective.Importance; break;
                    case TemplateKeys.Objectives_ImportanceItemAllocation: input.ImportanceItemAllocation = objective.Importance; break;
                    case TemplateKeys.Objectives_ImportanceOrderGrouping: input.ImportanceOrderGrouping = objective.Importance; break;
                    case TemplateKeys.Objectives_ImportanceSimToInitialSol: input.ImportanceSimilarityToInitialSol = objective.Importance; break;
                    case TemplateKeys.Objectives_ImportanceRelativeFillRate: input.ImportanceRelativeFillRate = objective.Importance; break;
                }
            }

            if (!input.IsValid(ProgramGlobals.Instance.GetCurrentLocale(), out tableName, out row, out col, out message))
            {
                return null;
            }
            // IsValid works on the lists of the Add methods and links the required packings; the
            // optimizer and the initial solution need the arrays, the class levels and the
            // reference values.
            input.SetArrays();
            input.UpdatePackageClassLevelsAndClear();
            input.ComputeReferenceValues();
            return input;
        }

        /// <summary>
        /// Makes the rows of the Output table the initial solution of the input. Returns false,
        /// leaving the input without one, when the rows do not fit it.
        /// </summary>
        public static bool ReadInitialSolution(Workbook wb, InputData input)
        {
            var table = GetTable(wb, TemplateKeys.Sheet_Output, "Table_Output");
            var b = table.DataBodyRange;
            var solution = new InitialSolution(input);
            // The Package column names the packages; their type is in PackageType.
            var packages = new Dictionary<string, int>();
            for (int r = 1; r <= table.ListRows.Count; r++)
            {
                if (!packages.ContainsKey(Str(b, r, 1)))
                {
                    if (!solution.AddPackage(Str(b, r, 3)))
                        return false;
                    packages[Str(b, r, 1)] = solution.Packages.Count - 1;
                }
            }
            // A row places the package named in Assignment, or else the item of the order, at
            // x, y, z with the extents Length, Width, Height along them.
            for (int r = 1; r <= table.ListRows.Count; r++)
            {
                var index = packages[Str(b, r, 1)];
                var assignment = Str(b, r, 2);
                var item = Str(b, r, 5);
                if (Str(b, r, 6) == Text(TemplateKeys.Table_Output_TextInvalidOutput))
                    return false;
                if (assignment != "")
                {
                    if (!packages.TryGetValue(assignment, out var inner) ||
                        !solution.AddSubPackage(index, inner, Int(b, r, 6), Int(b, r, 7), Int(b, r, 8), Int(b, r, 9), Int(b, r, 10), Int(b, r, 11)))
                        return false;
                }
                else if (item != "" &&
                    !solution.AddItem(index, solution.GetItem(item), Str(b, r, 4), Int(b, r, 6), Int(b, r, 7), Int(b, r, 8), Int(b, r, 9), Int(b, r, 10), Int(b, r, 11)))
                {
                    return false;
                }
            }
            if (solution.IsIllegal(out _, out _))
                return false;
            solution.SortItems();
            input.InitialSolution = solution;
            input.AddInitialSol = true;
            return true;
        }

        /// <summary>
        /// Replaces the entries of the PackageTypes, Items and Orders tables with the chosen ones
        /// of the master data, a document in the input JSON that the URL names. With allEntries,
        /// every entry of each ticked kind; else, of each kind whose list is not empty, the listed
        /// IDs, an order with all its lines. Returns false, with the tables as they were, when the
        /// document cannot be read or parsed.
        /// </summary>
        public static bool LoadMasterData(Workbook wb, string url, bool allEntries, bool allPackageTypes, bool allItems, bool allOrders,
            ICollection<string> packageTypes, ICollection<string> items, ICollection<string> orders)
        {
            InputData data;
            try
            {
                using (var client = new WebClient())
                    data = InputData.DeserializeData(client.DownloadString(url));
            }
            catch (Exception)
            {
                return false;
            }

            if (allEntries ? allPackageTypes : packageTypes.Count > 0)
            {
                TableUtils.DeleteDataInPackageTypesTable(wb);
                var table = GetTable(wb, TemplateKeys.Sheet_PackageTypes, "Table_PackageTypes");
                foreach (var p in data.PackageTypes.Where(p => allEntries || packageTypes.Contains(p.ID)))
                    AddRow(table, p.ID, p.Description, p.PackageClass.Name, p.CostsPerUnit, p.Length, p.Width, p.Height, p.Weight, p.MaxWeight,
                        p.NrUnits == int.MaxValue ? null : (object)p.NrUnits, DirectionText(p.PackingDirection), YesNoText(p.PackSpreaded),
                        YesNoText(p.PackCentered), YesNoText(p.AllowsStackingAbove), Text("Table_PackageTypes_Positioning_" + p.AvailablePositioning),
                        p.RequiredPacking?.Name);
            }
            if (allEntries ? allItems : items.Count > 0)
            {
                TableUtils.DeleteDataInItemsTable(wb);
                var table = GetTable(wb, TemplateKeys.Sheet_Items, "Table_Items");
                foreach (var i in data.Items.Where(i => allEntries || items.Contains(i.ID)))
                    AddRow(table, i.ID, i.Description, i.HandlingCosts, i.Length, i.Width, i.Height, i.Weight, i.RequiredPacking?.Name,
                        YesNoText(i.AllowsStackingAbove), Text("Table_Items_Positioning_" + i.AvailablePositioning));
            }
            if (allEntries ? allOrders : orders.Count > 0)
            {
                TableUtils.DeleteDataInOrdersTable(wb);
                var table = GetTable(wb, TemplateKeys.Sheet_Orders, "Table_Orders");
                // The order's id, priority and multi-order packing stand in its first line only.
                foreach (var o in data.Orders.Where(o => allEntries || orders.Contains(o.ID)))
                    for (int k = 0; k < o.Items.Count; k++)
                        AddRow(table, k == 0 ? o.ID : null, k == 0 ? (object)o.DischargePriority : null, k == 0 ? YesNoText(o.MultiOrderPackagingAllowed) : null,
                            o.Items[k].Item.ID, o.Items[k].Units);
            }
            return true;
        }

        /// <summary>
        /// Appends the packages of the output to the Output table, its violations to the
        /// OutputErrors table, and puts its values into the OutputValues table.
        /// </summary>
        public static void WriteOutput(Workbook wb, Output output)
        {
            var table = GetTable(wb, TemplateKeys.Sheet_Output, "Table_Output");
            var invalid = Text(TemplateKeys.Table_Output_TextInvalidOutput);
            var ids = output.Packages.ToDictionary(p => p.Index, p => p.ID);
            foreach (var p in output.Packages)
            {
                // An empty package still gets a row, so that it is kept in an initial solution.
                if (p.Assignments.Count + p.InvisibleAssignments.Count == 0)
                    AddRow(table, p.ID, "", p.PackageType.ID);
                // Elements that could not be placed have no location.
                foreach (var e in p.Assignments.Concat(p.InvisibleAssignments))
                {
                    object x = e.Invisible ? (object)invalid : e.Location.X, y = e.Invisible ? (object)invalid : e.Location.Y, z = e.Invisible ? (object)invalid : e.Location.Z;
                    if (e is OutputAssignedPackage ap)
                    {
                        AddRow(table, p.ID, ids[ap.PackageIndex], p.PackageType.ID, "", "", x, y, z, ap.Length, ap.Width, ap.Height);
                    }
                    else
                    {
                        var ai = (AssignedItem)e;
                        var item = output.Input.Items[ai.ItemIndex];
                        var dir = ai.GetPositioning();
                        AddRow(table, p.ID, "", p.PackageType.ID, output.Input.Orders[ai.Order].ID, item.ID, x, y, z,
                            item.GetSide(dir[0]), item.GetSide(dir[1]), item.GetSide(dir[2]));
                    }
                }
            }

            table = GetTable(wb, TemplateKeys.Sheet_OutputErrors, "Table_OutputErrors");
            foreach (var v in output.Violations ?? new List<ViolationInformation>())
            {
                AddRow(table, v.Amount, v.Id ?? ElementId(output, v), Text("Table_OutputErrors_Error_" + v.Type));
            }

            // One row per value, named in the order of the values.
            table = GetTable(wb, TemplateKeys.Sheet_OutputValues, "Table_OutputValues");
            for (int i = 0; i < output.OutputValues.Length; i++)
            {
                var cells = i < table.ListRows.Count ? table.ListRows[i + 1].Range : table.ListRows.Add().Range;
                ((Range)cells.Cells[1, 1]).Value2 = Text(TemplateKeys.Table_OutputValues_PackagingCosts + i);
                ((Range)cells.Cells[1, 2]).Value2 = output.OutputValues[i];
            }
        }

        /// <summary>
        /// The id of the item a violation concerns, or the type of the package it concerns.
        /// </summary>
        private static string ElementId(Output output, ViolationInformation v)
        {
            var p = output.Packages.FirstOrDefault(x => x.Index == v.PackageIndex);
            var e = p?.Assignments.Concat(p.InvisibleAssignments).FirstOrDefault(x => x.Index == v.Index);
            if (e is AssignedItem ai)
                return output.Input.Items[ai.ItemIndex].ID;
            return e == null ? "" : output.Packages.First(x => x.Index == e.GetIndex()).PackageType.ID;
        }

        /// <summary>
        /// Hands each row of the table with a value in its first columns to read, and the number
        /// of each empty one to empty.
        /// </summary>
        private static void ReadRows(ListObject table, int columns, Action<int> empty, Action<Range, int> read)
        {
            var body = table.DataBodyRange;
            for (int r = 1; r <= table.ListRows.Count; r++)
            {
                if (ExcelTools.IsEmptyLine(body, r, 1, columns))
                    empty(r);
                else
                    read(body, r);
            }
        }

        private static void AddRow(ListObject table, params object[] values)
        {
            var cells = table.ListRows.Add().Range;
            for (int c = 0; c < values.Length; c++)
                ((Range)cells.Cells[1, c + 1]).Value2 = values[c];
        }

        private static string Str(Range body, int row, int col)
        {
            return ExcelTools.GetValueFromVSTO(body, row, col, "");
        }

        private static int Int(Range body, int row, int col, int empty = 0)
        {
            return ExcelTools.GetValueFromVSTO(body, row, col, empty);
        }

        /// <summary>
        /// True for the locale's Yes, false for its No, null for anything else.
        /// </summary>
        private static bool? YesNo(Range body, int row, int col)
        {
            var text = Str(body, row, col);
            return text == Text(TemplateKeys.x_x_x_Yes) ? true : text == Text(TemplateKeys.x_x_x_No) ? false : (bool?)null;
        }

        private static string YesNoText(bool? value)
        {
            return value == null ? null : Text(value.Value ? TemplateKeys.x_x_x_Yes : TemplateKeys.x_x_x_No);
        }

        private static string DirectionText(Direction direction)
        {
            return Text(direction == Direction.Height ? TemplateKeys.Table_PackageTypes_PackingDirection_Top
                : direction == Direction.Width ? TemplateKeys.Table_PackageTypes_PackingDirection_BroadSide
                : TemplateKeys.Table_PackageTypes_PackingDirection_LongSide);
        }

        /// <summary>
        /// Top packs along the height, BroadSide along the width and LongSide along the length.
        /// </summary>
        private static Direction ToDirection(string text)
        {
            return text == Text(TemplateKeys.Table_PackageTypes_PackingDirection_Top) ? Direction.Height
                : text == Text(TemplateKeys.Table_PackageTypes_PackingDirection_BroadSide) ? Direction.Width
                : text == Text(TemplateKeys.Table_PackageTypes_PackingDirection_LongSide) ? Direction.Length
                : Direction.Error;
        }

        /// <summary>
        /// The positioning whose text, under the key prefix followed by its name, is the cell's.
        /// </summary>
        private static PositioningType ToPositioning(string text, string keyPrefix)
        {
            foreach (var p in new[] { PositioningType.Any, PositioningType.TiltableLight, PositioningType.Rotatable, PositioningType.Fix })
            {
                if (text == Text(keyPrefix + p))
                    return p;
            }
            return PositioningType.Error;
        }
    }
}
