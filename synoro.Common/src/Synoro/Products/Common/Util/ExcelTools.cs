/*
 * Excel interop helpers that check and reshape list tables on worksheets, keep table cells at one
 * standard format, control which cells a selection may touch, and convert between A1-style
 * references and numbers. The check methods report a problem through an out message, which
 * ViewErrorMessage can show after selecting the offending cell. CheckColumns, CheckRows and
 * UpdateTableFormat work as a group: callers pass the table's previous size, the table is grown or
 * shrunk to a list of names, and the cells it no longer covers are then cleared. Cell reads go
 * through InternalGetValue, which turns any failure into null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Excel;
using Synoro.Products.Common.Properties;
using Font = Microsoft.Office.Interop.Excel.Font;
using ListObject = Microsoft.Office.Tools.Excel.ListObject;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;

namespace Synoro.Products.Common.Util
{
    /// <summary>
    /// Stateless static helpers; the only shared value is the font name constant.
    /// </summary>
    public class ExcelTools
    {
        /// <summary>
        /// Font name that KeepCellFormat compares against and writes back when it resets a cell.
        /// </summary>
        private const string SheetFontName = "Calibri";

        #region Table validity check

        /// <summary>
        /// The message box is shown in every case, even when tableName is empty or the sheet can't
        /// be found; selecting the cell is only a convenience before it.
        /// </summary>
        public static void ViewErrorMessage(Microsoft.Office.Interop.Excel.Application app, ApplicationFactory factory, string applicationName, string tableName, string errorMessage, int row, int col)
        {
            if (!string.IsNullOrEmpty(tableName))
            {
                // A "sheet|table" name addresses a list table on that sheet, and row is then read
                // against the table; a plain name is a sheet, and row and col are sheet
                // coordinates.
                if (tableName.Contains("|"))
                { 
                    var names = tableName.Split('|');
                    var sheetName = names[0];
                    var subTableName = names[1];
                    var sheet = TableUtils.GetSheet(app, sheetName);
                    if (sheet != null)
                    {
                        sheet.Activate();

                        var table = TableUtils.GetVstoTable(app, factory, sheetName, subTableName);
                        // Row 0, or a table without body rows, selects relative to the header row.
                        // A row past the body's last sheet row is taken as a sheet row. Any other
                        // row counts from the body: with a body on sheet rows 6 to 10, row 3
                        // selects sheet row 8 and row 12 selects sheet row 12.
                        if (table.DataBodyRange == null || row == 0)
                            sheet.Cells[table.HeaderRowRange.Row + row, col].Select();
                        else if (row > table.DataBodyRange.Row + table.DataBodyRange.Rows.Count - 1)
                            sheet.Cells[row, col].Select();
                        else
                            table.DataBodyRange.Cells[row, col].Select();
                    }
                }
                else
                {
                    var sheet = TableUtils.GetSheet(app, tableName);
                    if (sheet != null)
                    {
                        sheet.Activate();
                        // Only cells of a real Range are selected; the cast guards the dynamic
                        // result of the Cells indexer.
                        if (sheet.Cells[row, col] is Range range)
                            range.Select();
                    }
                }
            }
            System.Windows.MessageBox.Show(errorMessage,
                applicationName,
                System.Windows.MessageBoxButton.OK,
                System.Windows.MessageBoxImage.Exclamation);
        }

        /// <summary>
        /// A matrix table has a header row plus one row per data column, so data rows + 1 must
        /// equal the column count: 4 columns need exactly 3 data rows. It must also have at least
        /// minCols columns.
        /// </summary>
        public static bool IsMatrixTableValid(Microsoft.Office.Interop.Excel.Application app, string sheetName, string tableName, int minCols, out string message)
        {
            var table = TableUtils.GetTable(app, sheetName, tableName);
            if (table == null)
            {
                message = string.Format(CommonResources.Message_Table_Missing, tableName, sheetName);
                return false;
            }

            var rCount = table.ListRows.Count + 1;
            var cCount = table.ListColumns.Count;
            if (cCount < minCols || rCount != cCount)
            {
                message = string.Format(CommonResources.Message_Table_Matrix_Invalid, tableName, minCols);
                return false;
            }

            message = "";
            return true;
        }

        /// <summary>
        /// Only the column count is checked; the row count and header texts may be anything.
        /// </summary>
        public static bool IsTableValid(Microsoft.Office.Interop.Excel.Application app, string sheetName, string tableName, int colCount, out string message)
        {
            var table = TableUtils.GetTable(app, sheetName, tableName);
            if (table == null)
            {
                message = string.Format(CommonResources.Message_Table_Missing, tableName, sheetName);
                return false;
            }

            if (table.ListColumns.Count != colCount)
            {
                message = string.Format(CommonResources.Message_Table_ColumnCount_Invalid, tableName, colCount);
                return false;
            }

            message = "";
            return true;
        }
        #endregion
        #region Internal methods

        /// <summary>
        /// col is relative to range, and every row of range is visited, including a header row if
        /// the range contains one.
        /// </summary>
        public static void UpdateColumns(Range range, Dictionary<string, string> translateDictionary, int col)
        {
            if (range == null)
                return;
            for (var r = 1; r <= range.Rows.Count; r++)
            {
                var cell = range.Cells[r, col] as Range;
                string cVal = null;
                // Only cells whose Value2 is exactly a dictionary key are replaced. Numbers, dates
                // and booleans are no text and stay as they are.
                if (cell.Value2 is string key && translateDictionary.TryGetValue(key, out cVal))
                    cell.Value2 = cVal;
            }
        }

        /// <summary>
        /// Same lookup as UpdateColumns for a single cell, with row and col relative to range.
        /// </summary>
        public static void UpdateCell(Range range, Dictionary<string, string> translateDictionary, int row, int col)
        {
            if (range == null)
                return;
            var cell = range.Cells[row, col] as Range;
            string cVal = null;
            if (cell.Value2 is string key && translateDictionary.TryGetValue(key, out cVal))
                cell.Value2 = cVal;
        }

        /// <summary>
        /// cols must be the table's current column count, as it isn't read from the table. Returns
        /// the number of columns added, or 0 when columns were removed or none changed.
        /// </summary>
        public static int CheckColumns(ListObject table, List<string> names, int cols)
        {
            var count = 0;
            if (cols < names.Count)
            {
                // Example: cols 3 and 5 names add 2 columns at the end and return 2.
                count = names.Count - cols;
                for (int i = 0; i < count; i++)
                    table.ListColumns.Add(System.Type.Missing);
            }
            if (cols > names.Count)
            {
                // Columns are deleted from the last one back, so the indexes of the columns still
                // to be deleted don't shift.
                for (var i = cols; i >= names.Count + 1; i--)
                    table.ListColumns[i].Delete();
            }
            for (var i = 1; i <= names.Count; i++)
            {
                dynamic val = (table.HeaderRowRange.Cells[1, i] as Range)?.Value2;
                // Only headers that hold a value and differ from the name are rewritten.
                if (val != null && val.ToString() != names[i - 1])
                {
                    (table.HeaderRowRange.Cells[1, i] as Range).Value2 = names[i - 1];
                }
            }
            return count;
        }
        /// <summary>
        /// Works like CheckColumns on data rows and the body's first column. rows must be the
        /// current row count, and the return value is the number of rows added.
        /// </summary>
        public static int CheckRows(ListObject table, List<string> names, int rows, bool force=false)
        {
            var count = 0;
            if (rows < names.Count)
            {
                count = names.Count - rows;
                for (int i = 0; i < count; i++)
                {
                    // force picks AddEx with true instead of Add for each new row.
                    if (force == true)
                        table.ListRows.AddEx(System.Type.Missing, true);
                    else
                        table.ListRows.Add(System.Type.Missing);
                }
            }
            if (rows > names.Count)
            {
                // Rows are deleted from the bottom up for the same index reason as in
                // CheckColumns.
                for (var i = rows; i >= names.Count + 1; i--)
                    table.ListRows[i].Delete();
            }
            for (var i = 1; i <= names.Count; i++)
            {
                dynamic val = (table.DataBodyRange.Cells[i, 1] as Range)?.Value2;
                // Unlike the header check, an empty first cell is also filled with its name.
                if (val == null || val.ToString() == "" || val.ToString() != names[i - 1])
                {
                    (table.DataBodyRange.Cells[i, 1]).Value2 = names[i - 1];
                }
            }
            return count;
        }

        /// <summary>
        /// curRow and curCol are the table's new last sheet row and column, and lastRow and lastCol
        /// its previous ones. Only cells the table no longer covers are cleared, contents and
        /// formatting together.
        /// </summary>
        public static void UpdateTableFormat(Microsoft.Office.Interop.Excel.Application app, Worksheet sheet, ListObject table, int curRow, int curCol, int lastRow, int lastCol, int nrColumns, bool unmerge, int colSelection=1)
        {
            // Example: a table that ended at row 20, column 8 and now ends at row 15, column 6
            // clears rows 16 to 20 up to column 8, then columns 7 and 8 from the top row down to
            // row 20.
            if (curRow < lastRow || curCol < lastCol)
            {
                if (curRow < lastRow)
                {
                    var start = curRow + 1;
                    var col = 1;
                    if (table.DataBodyRange != null)
                        col = table.DataBodyRange.Column;
                    var end = lastRow;
                    var endCol = lastCol;
                    var range = sheet.Range[sheet.Cells[start, col], sheet.Cells[end, endCol]];
                    range.Clear();
                }
                if (curCol < lastCol)
                {
                    //Table top aligned
                    var row = table.DataBodyRange?.Row - 1 ?? table.HeaderRowRange.Row;
                    var end = lastRow;
                    var endCol = lastCol;
                    var startCol = curCol + 1;
                    var range = sheet.Range[sheet.Cells[row, startCol], sheet.Cells[end, endCol]];
                    range.Clear();
                }
            }
            // Only when this sheet is active is the selection moved, and only when it reaches past
            // the new bottom or right edge.
            if (app.ActiveSheet == sheet)
            {
                var selCells = app.Selection as Range;
                if (selCells.Column + selCells.Columns.Count - 1 > curCol || // Selection out of previous range?
                    selCells.Row + selCells.Rows.Count - 1 > curRow)
                {
                    // The fallback order is the body's first row, then the row under the header,
                    // then sheet row 6, always in column colSelection.
                    var cell = table.DataBodyRange == null
                        ? (table.HeaderRowRange == null
                            ? sheet.Cells[6, colSelection] as Range
                            : sheet.Cells[table.HeaderRowRange.Row + 1, colSelection] as Range)
                        : table.DataBodyRange.Cells[1, colSelection] as Range;

                    cell?.Select();
                }
            }
        }

        /// <summary>
        /// Resets a cell in a table's body to the standard look: the standard font at size 10 with
        /// no effects, centered both ways, no fill pattern. The header row itself is left alone.
        /// </summary>
        public static void KeepCellFormat(Microsoft.Office.Interop.Excel.Application app, ApplicationFactory factory, ListObject table, Range rng, bool isDirty, string output, string outputTable)
        {
            if (table != null && table.HeaderRowRange.Row < rng.Row)
            {
                var font = rng.Font;
                var interior = rng.Interior;
                try
                {
                    // The cell is rewritten only when at least one property differs from its
                    // expected value, so cells that already match get no writes.
                    if (!IsValidProperty(font.ColorIndex, -4105) ||
                        !IsValidProperty(font.TintAndShade, 0) ||
                        !IsValidProperty(rng.HorizontalAlignment, -4108) ||
                        !IsValidProperty(rng.VerticalAlignment, -4108) ||
                        !IsValidProperty(font.Underline, -4142) ||
                        !IsValidProperty(interior.Pattern, -4142) ||
                        AsBool(font.Subscript) ||
                        AsBool(font.Superscript) ||
                        AsBool(font.Strikethrough) ||
                        (double)font.Size != 10d ||
                        AsBool(font.Strikethrough) ||
                        AsBool(font.Shadow) ||
                        AsBool(font.Bold) ||
                        AsBool(font.Italic) ||
                        !IsValidProperty(interior.TintAndShade, 0) ||
                        !font.Name.Equals(SheetFontName))
                    {
                        font.Name = SheetFontName;
                        // Size is set only when it isn't DBNull.
                        if (!(font.Size is DBNull))
                            font.Size = 10;
                        font.Strikethrough = false;
                        font.Superscript = false;
                        font.Subscript = false;
                        font.OutlineFont = false;
                        font.Shadow = false;
                        font.Underline = XlUnderlineStyle.xlUnderlineStyleNone;
                        // The font color is reset on every table except the output table; there it
                        // is reset only when isDirty is false, so a dirty output table keeps its
                        // font colors.
                        if (table != TableUtils.GetVstoTable(app, factory, output, outputTable) ||
                            (table == TableUtils.GetVstoTable(app, factory, output, outputTable) && isDirty == false))
                            font.ColorIndex = -4105;
                        font.TintAndShade = 0;
                        // Interior
                        interior.Pattern = XlPattern.xlPatternNone;
                        interior.TintAndShade = 0;
                        font.Italic = false;
                        font.Bold = false;
                        rng.HorizontalAlignment = Microsoft.Office.Core.XlHAlign.xlHAlignCenter;
                        rng.VerticalAlignment = Microsoft.Office.Core.XlVAlign.xlVAlignCenter;
                    }
                }
                catch
                {
                }
            }
        }
#endregion
        #region Private methods

        /// <summary>
        /// A null value counts as false.
        /// </summary>
        private static bool AsBool(dynamic val)
        {
            return val != null && Convert.ToBoolean(val);
        }

        /// <summary>
        /// Checks the intersection union.
        /// </summary>
        public static void CheckIntersection(Microsoft.Office.Interop.Excel.Application app, Worksheet sheet, ListObject table, Range allowedDataRange, Range curPosition, IList<Range> listRange, Range otherAllowedTable, int selectedColumn=1)
        {
            if (table != null)
            {
                // Without an explicit zone, the table body is used, or for an empty table the
                // single row under the header across the header's width.
                if (allowedDataRange == null)
                {
                    if (table.DataBodyRange != null)
                        allowedDataRange = table.DataBodyRange;
                    else
                        allowedDataRange =
                            sheet.Range[sheet.Cells[table.HeaderRowRange.Row + 1, table.HeaderRowRange.Column],
                                sheet.Cells[table.HeaderRowRange.Row + 1,
                                        table.HeaderRowRange.Column + table.HeaderRowRange.Columns.Count - 1]] as Range;
                }
                var titleRange = table.HeaderRowRange;
                var inAllowZone = false;
                Range noSelectionLabel;
                if (allowedDataRange != null)
                {
                    if (TableUtils.RangeIntersect(app, curPosition, allowedDataRange) ||
                        (otherAllowedTable != null && TableUtils.RangeIntersect(app, curPosition, otherAllowedTable)))
                    {
                        inAllowZone = true;
                    }
                }
                // Cell B1 and the header row are added to the ranges that ExceptRange leaves
                // untouched.
                noSelectionLabel = sheet.Cells[1, 2] as Range;
                listRange.Add(noSelectionLabel);
                listRange.Add(titleRange);
                if (!inAllowZone  )
                {
                    for (var r = 1; r <= curPosition.Rows.Count; r++)
                    {
                        for (var c = 1; c <= curPosition.Columns.Count; c++)
                        {
                            // Each non-blank cell goes to ExceptRange, which tests the whole
                            // selection rather than the single cell; if the selection touches any
                            // range in listRange, nothing at all is cleared.
                            var currentCell = curPosition[r, c] as Range;
                            if (currentCell.Value2 != null && 
                                !string.IsNullOrWhiteSpace(currentCell.Value2.ToString()))
                                ExceptRange(app, curPosition, listRange, r, c);
                        }
                    }
                    if (table.DataBodyRange != null)
                    {
                        var range = table.DataBodyRange.Cells[1, selectedColumn] as Range;
                        range?.Select();
                    }
                    else
                    {
                        // With no body, the target is the cell under the header in selectedColumn;
                        // if that fails, the header's first cell is selected instead.
                        try
                        {
                            var range = sheet.Cells[table.HeaderRowRange.Row + 1, table.HeaderRowRange.Column + selectedColumn - 1] as Range;
                            range?.Select();
                        }
                        catch
                        {
                            var range = table.HeaderRowRange.Cells[1, 1] as Range;
                            range?.Select();
                        }
                    }
                }
                else
                {
                    try
                    {
                        // Reselecting a selection that is already allowed may fail, and the error
                        // is ignored.
                        curPosition.Select();
                    }
                    catch
                    {

                    }
                }
            }
           
        }

        /// <summary>
        /// Clears cell [r, c] of selectedCell and sets the style of the whole selection to Normal,
        /// unless the selection intersects one of the ranges in listRange.
        /// </summary>
        private static void ExceptRange(Microsoft.Office.Interop.Excel.Application app, Range selectedCell, IEnumerable<Range> listRange, int r, int c)
        {
            var sel = false;
            foreach (var range in listRange)
                if (TableUtils.RangeIntersect(app, selectedCell, range))
                    sel = true;
            if (sel) return;
            ((Range) selectedCell[r, c]).Value2 = "";
            selectedCell.Style = "Normal";
        }

        /// <summary>
        /// A DBNull value can never equal DBNull.Value on the first test, so it always yields false
        /// and the caller resets the cell. Other values are compared through dynamic equality.
        /// </summary>
        private static bool IsValidProperty(dynamic value, dynamic defaultValue)
        {
            if (value is DBNull)
            {
                return (value != DBNull.Value && value == defaultValue);
            }
            return (value == defaultValue);
        }

        /// <summary>
        /// row and the column bounds are relative to rng. True only if every cell in the span has a
        /// null Value2; with startCol greater than endCol there are no cells, so the result is
        /// true.
        /// </summary>
        public static bool IsEmptyLine(Range rng, int row, int startCol, int endCol)
        {
            var res = true;
            var r = rng;
            for (var c = startCol; c <= endCol; c++)
            {
                res &= (r[row, c].Value2 == null);
            }
            return res;
        }

        /// <summary>
        /// Value2 returns numbers as double, so converting to int rounds to the nearest even value:
        /// 3.7 gives 4, 2.5 gives 2. A text cell converts only if it parses in the invariant
        /// culture. A null cell or a failed conversion returns defaultVal.
        /// </summary>
        public static T GetValueFromVSTO<T>(Range rng, int row, int col, T defaultVal )
        {
            var val = InternalGetValue(rng, row, col);
            if (val == null)
                return defaultVal;
            try
            {
                return (T)Convert.ChangeType(val, typeof(T), CultureInfo.InvariantCulture);
            }
            catch
            {
                return defaultVal;
            }
        }
        /// <summary>
        /// Reads the cell as an OLE Automation serial number, so a date cell's Value2 double or
        /// numeric text both work. Empty cells and values that aren't numbers give
        /// DateTime.MinValue.
        /// </summary>
        public static DateTime GetValue(Range rng, int row, int col)
        {
            var val = InternalGetValue(rng, row, col);
            if (val == null)
                return DateTime.MinValue;
            try
            {
                return DateTime.FromOADate(Convert.ToDouble(val, CultureInfo.InvariantCulture));
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Any COM or indexing error returns null, so the typed readers above treat bad coordinates
        /// like empty cells.
        /// </summary>
        private static dynamic InternalGetValue(Range rng, int row, int col)
        {
            try
            {
                var val = (rng.Cells[row, col] as Range)?.Value2;
                if (val == null)
                {
                    return null;
                }
                else
                    return (rng.Cells[row, col] as Range).Value2;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Clamps the selection's rows to the table's data rows, keeps its columns, selects the
        /// result and hands it back through rng. Example: a header on row 4 and 5 body rows give
        /// rows 5 to 9. Rows 2 to 7 become 5 to 7, rows 7 to 12 become 7 to 9, and rows 2 to 3
        /// collapse to row 5.
        /// </summary>
        public static void AdaptSelectionVertically(ref Range rng, ListObject table, Worksheet sheet)
        {
            var topRow = table.HeaderRowRange.Row + 1;
            // With no body the bottom equals the top, so only the row under the header is allowed.
            var bottomRow = topRow + (table.DataBodyRange?.Rows.Count-1 ?? 0) ;
            var rngRow = rng.Row;
            var rngCol = rng.Column;
            var lastCol = rngCol + rng.Columns.Count - 1;
            var lastRow = rngRow + rng.Rows.Count - 1;
            if (rngRow < topRow)
            {
                Range firstCell = sheet.Cells[topRow, rngCol] as Range;
                Range lastCell = sheet.Cells[Math.Max(topRow, lastRow), lastCol] as Range;
                var newRange = sheet.Range[firstCell, lastCell];
                newRange.Select();
                rng = newRange;
                // Updating rngRow lets the bottom clamp start from the new top when both edges are
                // out of range.
                rngRow = topRow;
            }

            if (lastRow > bottomRow)
            {
                // Min keeps a selection lying fully below the table from being inverted: rows 11
                // to 12 become row 9 alone.
                Range firstCell = sheet.Cells[Math.Min(bottomRow, rngRow), rngCol] as Range;
                Range lastCell = sheet.Cells[bottomRow, lastCol] as Range;
                Range newRange = sheet.Range[firstCell, lastCell];

                newRange.Select();
                rng = newRange;
            }
        }

        /// <summary>
        /// col is compared zero-based: "C5" matches col 2.
        /// </summary>
        public static bool IsCorrectColumn(string excelRef, int col)
        {
            GetCell(excelRef, out var _, out var c);
            return col == c;
        }

        /// <summary>
        /// Returns zero-based indexes: "B3" gives row 2 and col 1. A string that isn't letters
        /// followed by digits has no match, so the Matches indexer throws.
        /// </summary>
        public static void GetCell(string excelRef, out int row, out int col)
        {
            var rgx = new Regex(@"^(?<c>[a-zA-Z]+)(?<r>\d+)$");
            var match = rgx.Matches(excelRef)[0];
            var rStr = match.Groups["r"].Value;
            var cStr = match.Groups["c"].Value.ToUpper();

            row = Convert.ToInt32(rStr) - 1;
            col = ColumnNumber(cStr) - 1;
        }

        /// <summary>
        /// Same zero-based parsing for a two-cell range: "A1:C10" gives r1 0, c1 0, r2 9, c2 2.
        /// </summary>
        public static void GetTableRange(string range, out int r1, out int c1, out int r2, out int c2)
        {
            var rgx = new Regex(@"^(?<c1>[a-zA-Z]+)(?<r1>\d+):(?<c2>[a-zA-Z]+)(?<r2>\d+)$");
            var match = rgx.Matches(range)[0];
            var rr1 = match.Groups["r1"].Value;
            var rr2 = match.Groups["r2"].Value;
            var cc1 = match.Groups["c1"].Value.ToUpper();
            var cc2 = match.Groups["c2"].Value.ToUpper();

            r1 = Convert.ToInt32(rr1) - 1;
            r2 = Convert.ToInt32(rr2) - 1;
            c1 = ColumnNumber(cc1) - 1;
            c2 = ColumnNumber(cc2) - 1;
        }

        /// <summary>
        /// Turns a 1-based column number into letters, with A to Z as the digits 1 to 26 and no
        /// zero digit. A remainder of 0 means the last digit is Z, so one is borrowed from the
        /// quotient: 28 gives "AB", 52 gives "AZ", 702 gives "ZZ".
        /// </summary>
        public static string ColumnAdress(int col)
        {
            if (col <= 26)
            {
                return Convert.ToChar(col + 64).ToString();
            }
            int div = col / 26;
            int mod = col % 26;
            if (mod == 0)
            {
                mod = 26;
                div--;
            }
            return ColumnAdress(div) + ColumnAdress(mod);
        }

        /// <summary>
        /// Expects upper-case letters, since each character code minus 64 is used as its digit; the
        /// parsers above upper-case their input first. Example: "AB" gives 2 + 1 × 26 = 28.
        /// </summary>
        public static int ColumnNumber(string colAdress)
        {
            int[] digits = new int[colAdress.Length];
            for (int i = 0; i < colAdress.Length; ++i)
            {
                digits[i] = Convert.ToInt32(colAdress[i]) - 64;
            }
            int mul = 1; int res = 0;
            for (int pos = digits.Length - 1; pos >= 0; --pos)
            {
                res += digits[pos] * mul;
                mul *= 26;
            }
            return res;
        }

        #endregion
    }
}
