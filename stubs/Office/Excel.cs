// Stand-in for the Excel interop types (Microsoft.Office.Interop.Excel), which are not served here:
// an in-memory application with workbooks, worksheets of cells and ranges over them. Members that the
// interop library hands out as object are typed dynamic here, as the callers use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlUnderlineStyle
    {
        xlUnderlineStyleNone = -4142
    }

    public enum XlPattern
    {
        xlPatternNone = -4142
    }

    /// <summary>
    /// The running spreadsheet program: its open workbooks, the active one and its selection.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }

        public Workbook ActiveWorkbook { get; internal set; }

        public dynamic ActiveSheet => ActiveWorkbook?.Active;

        public dynamic Selection => ActiveWorkbook?.Active.Selected;

        public Window ActiveWindow => ActiveWorkbook?.Window;

        /// <summary>
        /// The cells both ranges cover, or null when they share none or lie on different sheets.
        /// </summary>
        public Range Intersect(Range Arg1, Range Arg2)
        {
            if (Arg1.Sheet != Arg2.Sheet)
                return null;
            int r1 = Math.Max(Arg1.R1, Arg2.R1), c1 = Math.Max(Arg1.C1, Arg2.C1);
            int r2 = Math.Min(Arg1.R2, Arg2.R2), c2 = Math.Min(Arg1.C2, Arg2.C2);
            return r1 <= r2 && c1 <= c2 ? new Range(Arg1.Sheet, r1, c1, r2, c2) : null;
        }
    }

    /// <summary>
    /// The window a workbook is shown in.
    /// </summary>
    public class Window
    {
    }

    public class Workbooks : IEnumerable<Workbook>
    {
        private readonly Application mApp;
        private readonly List<Workbook> mBooks = new List<Workbook>();

        internal Workbooks(Application app)
        {
            mApp = app;
        }

        public int Count => mBooks.Count;

        public Workbook this[object Index] => Collections.Find(mBooks, Index, b => b.Name);

        /// <summary>
        /// Opens a new empty workbook with one sheet and makes it the active one.
        /// </summary>
        public Workbook Add()
        {
            var book = new Workbook(mApp, "Book" + (mBooks.Count + 1));
            mBooks.Add(book);
            mApp.ActiveWorkbook = book;
            return book;
        }

        public IEnumerator<Workbook> GetEnumerator() => mBooks.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Workbook
    {
        internal Workbook(Application app, string name)
        {
            Application = app;
            Name = name;
            Worksheets = new Sheets(this);
            Worksheets.Add();
        }

        public Application Application { get; }

        public string Name { get; set; }

        public Sheets Worksheets { get; }

        public dynamic ActiveSheet => Active;

        internal Worksheet Active;

        public Window Window { get; } = new Window();

        public void Activate()
        {
            Application.ActiveWorkbook = this;
        }
    }

    public class Sheets : IEnumerable<Worksheet>
    {
        private readonly Workbook mBook;
        private readonly List<Worksheet> mSheets = new List<Worksheet>();

        internal Sheets(Workbook book)
        {
            mBook = book;
        }

        public int Count => mSheets.Count;

        public Worksheet this[object Index] => Collections.Find(mSheets, Index, s => s.Name);

        /// <summary>
        /// Appends a new empty sheet and activates it.
        /// </summary>
        public Worksheet Add()
        {
            var sheet = new Worksheet(mBook, "Sheet" + (mSheets.Count + 1));
            mSheets.Add(sheet);
            sheet.Activate();
            return sheet;
        }

        public IEnumerator<Worksheet> GetEnumerator() => mSheets.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// A sheet of cells, 1-based like the program's own, holding values and formats only where set.
    /// </summary>
    public class Worksheet
    {
        internal const int MaxRows = 1048576, MaxColumns = 16384;

        internal readonly Dictionary<(int Row, int Col), Cell> Store = new Dictionary<(int, int), Cell>();
        internal Range Selected;

        internal Worksheet(Workbook book, string name)
        {
            Parent = book;
            Name = name;
            Range = new RangeIndexer(this);
            ListObjects = new ListObjects(this);
            Selected = new Range(this, 1, 1, 1, 1);
        }

        public Workbook Parent { get; }

        public Application Application => Parent.Application;

        public string Name { get; set; }

        public Range Cells => new Range(this, 1, 1, MaxRows, MaxColumns);

        /// <summary>
        /// The sheet's ranges by corner cells or A1 references: <c>sheet.Range[cell1, cell2]</c>.
        /// </summary>
        public RangeIndexer Range { get; }

        public ListObjects ListObjects { get; }

        public void Activate()
        {
            Parent.Active = this;
            Parent.Activate();
        }

        internal Cell GetCell(int row, int col, bool create)
        {
            if (!Store.TryGetValue((row, col), out var cell) && create)
                Store[(row, col)] = cell = new Cell();
            return cell;
        }

        /// <summary>
        /// Moves the cells in rows from fromRow on, within columns c1..c2, by delta rows; a negative
        /// delta first drops the rows that are overwritten. Tables wholly below follow.
        /// </summary>
        internal void ShiftRows(int fromRow, int c1, int c2, int delta, ListObject mover)
        {
            Shift(k => k.Row >= fromRow && k.Col >= c1 && k.Col <= c2, k => (k.Row + delta, k.Col),
                k => delta < 0 && k.Row >= fromRow + delta && k.Row < fromRow && k.Col >= c1 && k.Col <= c2);
            foreach (var lo in ListObjects.Where(l => l != mover && l.HeaderRow >= fromRow && l.FirstCol <= c2 && l.LastCol >= c1))
                lo.HeaderRow += delta;
        }

        /// <summary>
        /// Moves the cells in columns from fromCol on, within rows r1..r2, by delta columns.
        /// </summary>
        internal void ShiftColumns(int fromCol, int r1, int r2, int delta, ListObject mover)
        {
            Shift(k => k.Col >= fromCol && k.Row >= r1 && k.Row <= r2, k => (k.Row, k.Col + delta),
                k => delta < 0 && k.Col >= fromCol + delta && k.Col < fromCol && k.Row >= r1 && k.Row <= r2);
            foreach (var lo in ListObjects.Where(l => l != mover && l.FirstCol >= fromCol && l.HeaderRow <= r2 && l.LastRow >= r1))
                lo.FirstCol += delta;
        }

        private void Shift(Func<(int Row, int Col), bool> moves, Func<(int Row, int Col), (int, int)> to, Func<(int Row, int Col), bool> dropped)
        {
            foreach (var key in Store.Keys.Where(dropped).ToList())
                Store.Remove(key);
            var moved = Store.Where(e => moves(e.Key)).ToList();
            foreach (var e in moved)
                Store.Remove(e.Key);
            foreach (var e in moved)
                Store[to(e.Key)] = e.Value;
        }
    }

    /// <summary>
    /// The value and the formats set on one cell; a format not set has its default.
    /// </summary>
    internal class Cell
    {
        internal static readonly Dictionary<string, object> Defaults = new Dictionary<string, object>
        {
            { "Font.Name", "Calibri" }, { "Font.Size", 11d }, { "Font.Bold", false }, { "Font.Italic", false },
            { "Font.Underline", -4142 }, { "Font.Strikethrough", false }, { "Font.Superscript", false },
            { "Font.Subscript", false }, { "Font.OutlineFont", false }, { "Font.Shadow", false },
            { "Font.ColorIndex", -4105 }, { "Font.TintAndShade", 0d },
            { "Interior.Pattern", -4142 }, { "Interior.TintAndShade", 0d },
            { "HorizontalAlignment", 1 }, { "VerticalAlignment", -4107 }, { "Style", "Normal" }
        };

        internal object Value;
        internal readonly Dictionary<string, object> Formats = new Dictionary<string, object>();

        internal object GetFormat(string name) => Formats.TryGetValue(name, out var v) ? v : Defaults[name];
    }

    /// <summary>
    /// Gives the sheet's ranges by two corner cells (ranges or A1 references) or one A1 reference.
    /// </summary>
    public class RangeIndexer
    {
        private readonly Worksheet mSheet;

        internal RangeIndexer(Worksheet sheet)
        {
            mSheet = sheet;
        }

        public Range this[object Cell1, object Cell2 = null]
        {
            get
            {
                var a = ToRange(Cell1);
                var b = Cell2 == null ? a : ToRange(Cell2);
                return new Range(mSheet, Math.Min(a.R1, b.R1), Math.Min(a.C1, b.C1), Math.Max(a.R2, b.R2), Math.Max(a.C2, b.C2));
            }
        }

        private Range ToRange(object cell)
        {
            if (cell is Range range)
                return range;
            var m = Regex.Match(cell.ToString().ToUpperInvariant(), @"^([A-Z]+)(\d+)(?::([A-Z]+)(\d+))?$");
            if (!m.Success)
                throw new COMException("Not a cell reference: " + cell);
            int r1 = int.Parse(m.Groups[2].Value), c1 = ColumnOf(m.Groups[1].Value);
            return m.Groups[3].Success
                ? new Range(mSheet, r1, c1, int.Parse(m.Groups[4].Value), ColumnOf(m.Groups[3].Value))
                : new Range(mSheet, r1, c1, r1, c1);
        }

        private static int ColumnOf(string letters) => letters.Aggregate(0, (n, ch) => n * 26 + ch - 'A' + 1);
    }

    /// <summary>
    /// A rectangle of cells on one sheet. Got through Rows or Columns it counts and indexes rows or
    /// columns; otherwise cells.
    /// </summary>
    public class Range
    {
        private enum Kind { Cells, Rows, Columns }

        internal readonly Worksheet Sheet;
        internal readonly int R1, C1, R2, C2;
        private readonly Kind mKind;

        internal Range(Worksheet sheet, int r1, int c1, int r2, int c2) : this(sheet, r1, c1, r2, c2, Kind.Cells)
        {
        }

        private Range(Worksheet sheet, int r1, int c1, int r2, int c2, Kind kind)
        {
            if (r1 < 1 || c1 < 1 || r2 > Worksheet.MaxRows || c2 > Worksheet.MaxColumns || r1 > r2 || c1 > c2)
                throw new COMException("The range lies outside the sheet.");
            Sheet = sheet;
            R1 = r1; C1 = c1; R2 = r2; C2 = c2;
            mKind = kind;
        }

        public Worksheet Worksheet => Sheet;

        public Application Application => Sheet.Application;

        public int Row => R1;

        public int Column => C1;

        public int Count => mKind == Kind.Rows ? R2 - R1 + 1 : mKind == Kind.Columns ? C2 - C1 + 1 : (R2 - R1 + 1) * (C2 - C1 + 1);

        public Range Cells => new Range(Sheet, R1, C1, R2, C2, Kind.Cells);

        public Range Rows => new Range(Sheet, R1, C1, R2, C2, Kind.Rows);

        public Range Columns => new Range(Sheet, R1, C1, R2, C2, Kind.Columns);

        /// <summary>
        /// The cell at (RowIndex, ColumnIndex) counted from this range's top-left cell, 1-based; with
        /// one index, the n-th row, column or cell (row by row) of this range.
        /// </summary>
        public dynamic this[object RowIndex, object ColumnIndex = null]
        {
            get
            {
                int i = Convert.ToInt32(RowIndex);
                if (ColumnIndex != null)
                    return At(R1 + i - 1, C1 + Convert.ToInt32(ColumnIndex) - 1);
                if (mKind == Kind.Rows)
                    return new Range(Sheet, R1 + i - 1, C1, R1 + i - 1, C2);
                if (mKind == Kind.Columns)
                    return new Range(Sheet, R1, C1 + i - 1, R2, C1 + i - 1);
                int width = C2 - C1 + 1;
                return At(R1 + (i - 1) / width, C1 + (i - 1) % width);
            }
        }

        /// <summary>
        /// One cell's value (null when empty; numbers and dates as double), or for several cells a
        /// 1-based [row, column] array. Setting an array fills the cells from it; setting anything
        /// else puts that value in every cell, and "" empties them.
        /// </summary>
        public dynamic Value2
        {
            get
            {
                if (R1 == R2 && C1 == C2)
                    return Sheet.GetCell(R1, C1, false)?.Value;
                var values = Array.CreateInstance(typeof(object), new[] { R2 - R1 + 1, C2 - C1 + 1 }, new[] { 1, 1 });
                foreach (var (r, c) in Positions())
                    values.SetValue(Sheet.GetCell(r, c, false)?.Value, r - R1 + 1, c - C1 + 1);
                return values;
            }
            set
            {
                object v = value;
                if (v is Array array && array.Rank == 2)
                {
                    foreach (var (r, c) in Positions())
                    {
                        int i = r - R1 + array.GetLowerBound(0), j = c - C1 + array.GetLowerBound(1);
                        if (i <= array.GetUpperBound(0) && j <= array.GetUpperBound(1))
                            Sheet.GetCell(r, c, true).Value = Stored(array.GetValue(i, j));
                    }
                    return;
                }
                foreach (var (r, c) in Positions())
                    Sheet.GetCell(r, c, true).Value = Stored(v);
            }
        }

        public Font Font => new Font(this);

        public Interior Interior => new Interior(this);

        public dynamic HorizontalAlignment
        {
            get => GetFormat("HorizontalAlignment");
            set => SetFormat("HorizontalAlignment", value);
        }

        public dynamic VerticalAlignment
        {
            get => GetFormat("VerticalAlignment");
            set => SetFormat("VerticalAlignment", value);
        }

        /// <summary>
        /// Only the "Normal" style exists; setting it takes every other format off the cells.
        /// </summary>
        public dynamic Style
        {
            get => GetFormat("Style");
            set
            {
                if ((string)value != "Normal")
                    throw new COMException("Unknown style: " + value);
                foreach (var (r, c) in Positions())
                    Sheet.GetCell(r, c, false)?.Formats.Clear();
            }
        }

        /// <summary>
        /// Makes this range the selection; its sheet must be the active one.
        /// </summary>
        public void Select()
        {
            if (Sheet.Parent.Active != Sheet || Sheet.Application.ActiveWorkbook != Sheet.Parent)
                throw new COMException("The range's sheet is not the active one.");
            Sheet.Selected = this;
        }

        /// <summary>
        /// Empties the cells of values and formats.
        /// </summary>
        public void Clear()
        {
            foreach (var key in Sheet.Store.Keys.Where(k => k.Row >= R1 && k.Row <= R2 && k.Col >= C1 && k.Col <= C2).ToList())
                Sheet.Store.Remove(key);
        }

        internal object GetFormat(string name)
        {
            object first = null;
            bool any = false;
            foreach (var (r, c) in Positions())
            {
                var v = Sheet.GetCell(r, c, false)?.GetFormat(name) ?? Cell.Defaults[name];
                if (any && !Equals(v, first))
                    return DBNull.Value;
                first = v;
                any = true;
            }
            return first;
        }

        internal void SetFormat(string name, object value)
        {
            var v = Convert.ChangeType(value, Cell.Defaults[name].GetType());
            foreach (var (r, c) in Positions())
                Sheet.GetCell(r, c, true).Formats[name] = v;
        }

        private Range At(int row, int col) => new Range(Sheet, row, col, row, col);

        private IEnumerable<(int, int)> Positions()
        {
            for (int r = R1; r <= R2; r++)
                for (int c = C1; c <= C2; c++)
                    yield return (r, c);
        }

        private static object Stored(object v)
        {
            if (v is DateTime d)
                return d.ToOADate();
            if (v is string s)
                return s.Length == 0 ? null : s;
            if (v is bool || v == null)
                return v;
            return v is IConvertible ? Convert.ToDouble(v) : v;
        }
    }

    /// <summary>
    /// The font formats of a range: a value shared by all its cells, or DBNull when they differ.
    /// </summary>
    public class Font
    {
        private readonly Range mRange;

        internal Font(Range range)
        {
            mRange = range;
        }

        public dynamic Name { get => Get("Name"); set => Set("Name", value); }
        public dynamic Size { get => Get("Size"); set => Set("Size", value); }
        public dynamic Bold { get => Get("Bold"); set => Set("Bold", value); }
        public dynamic Italic { get => Get("Italic"); set => Set("Italic", value); }
        public dynamic Underline { get => Get("Underline"); set => Set("Underline", value); }
        public dynamic Strikethrough { get => Get("Strikethrough"); set => Set("Strikethrough", value); }
        public dynamic Superscript { get => Get("Superscript"); set => Set("Superscript", value); }
        public dynamic Subscript { get => Get("Subscript"); set => Set("Subscript", value); }
        public dynamic OutlineFont { get => Get("OutlineFont"); set => Set("OutlineFont", value); }
        public dynamic Shadow { get => Get("Shadow"); set => Set("Shadow", value); }
        public dynamic ColorIndex { get => Get("ColorIndex"); set => Set("ColorIndex", value); }
        public dynamic TintAndShade { get => Get("TintAndShade"); set => Set("TintAndShade", value); }

        private object Get(string name) => mRange.GetFormat("Font." + name);

        private void Set(string name, object value) => mRange.SetFormat("Font." + name, value);
    }

    /// <summary>
    /// The fill formats of a range, read like <see cref="Font"/>.
    /// </summary>
    public class Interior
    {
        private readonly Range mRange;

        internal Interior(Range range)
        {
            mRange = range;
        }

        public dynamic Pattern
        {
            get => mRange.GetFormat("Interior.Pattern");
            set => mRange.SetFormat("Interior.Pattern", value);
        }

        public dynamic TintAndShade
        {
            get => mRange.GetFormat("Interior.TintAndShade");
            set => mRange.SetFormat("Interior.TintAndShade", value);
        }
    }

    internal static class Collections
    {
        /// <summary>
        /// An item by 1-based position or by name, as the program's collections give them.
        /// </summary>
        internal static T Find<T>(IList<T> items, object index, Func<T, string> name)
        {
            if (index is string s)
                return items.FirstOrDefault(i => name(i) == s) ?? throw new COMException("No item named " + s);
            int n = Convert.ToInt32(index);
            if (n < 1 || n > items.Count)
                throw new COMException("No item at " + n);
            return items[n - 1];
        }
    }
}
