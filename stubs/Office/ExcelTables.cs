// Stand-in for the Excel interop table types (ListObject and its rows and columns), which are not served
// here: a table is a header row plus data rows over the sheet's own cells, and adding or deleting rows
// and columns shifts the cells (and the tables) beneath or beside it, as in the program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlListObjectSourceType
    {
        xlSrcRange = 1
    }

    public enum XlYesNoGuess
    {
        xlGuess = 0,
        xlYes = 1,
        xlNo = 2
    }

    public class ListObjects : IEnumerable<ListObject>
    {
        private readonly Worksheet mSheet;
        private readonly List<ListObject> mTables = new List<ListObject>();

        internal ListObjects(Worksheet sheet)
        {
            mSheet = sheet;
        }

        public int Count => mTables.Count;

        public ListObject this[object Index] => Collections.Find(mTables, Index, t => t.Name);

        /// <summary>
        /// Makes a table of the range: its first row is the header (empty header cells get
        /// "Column1", "Column2", ...), the other rows are the data.
        /// </summary>
        public ListObject Add(XlListObjectSourceType SourceType, object Source, object LinkSource = null,
            XlYesNoGuess XlListObjectHasHeaders = XlYesNoGuess.xlYes)
        {
            if (XlListObjectHasHeaders == XlYesNoGuess.xlNo || !(Source is Range range) || range.Sheet != mSheet)
                throw new COMException("Only a range of this sheet with a header row can become a table.");
            var table = new ListObject(mSheet, "Table" + (mTables.Count + 1), range.R1, range.C1, range.C2 - range.C1 + 1, range.R2 - range.R1);
            for (int c = 1; c <= table.ColCount; c++)
                if (table.Header(c).Value2 == null)
                    table.Header(c).Value2 = "Column" + c;
            mTables.Add(table);
            return table;
        }

        public IEnumerator<ListObject> GetEnumerator() => mTables.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// A table. With no data rows it still owns the empty row under its header, and DataBodyRange is
    /// null.
    /// </summary>
    public class ListObject
    {
        internal readonly Worksheet Sheet;
        internal int HeaderRow, FirstCol, ColCount, RowCount;
        internal object VstoObject;

        internal ListObject(Worksheet sheet, string name, int headerRow, int firstCol, int colCount, int rowCount)
        {
            Sheet = sheet;
            Name = name;
            HeaderRow = headerRow;
            FirstCol = firstCol;
            ColCount = colCount;
            RowCount = rowCount;
            ListRows = new ListRows(this);
            ListColumns = new ListColumns(this);
        }

        internal int LastCol => FirstCol + ColCount - 1;

        internal int LastRow => HeaderRow + Math.Max(RowCount, 1);

        public string Name { get; set; }

        public Range Range => new Range(Sheet, HeaderRow, FirstCol, LastRow, LastCol);

        public Range HeaderRowRange => new Range(Sheet, HeaderRow, FirstCol, HeaderRow, LastCol);

        public Range DataBodyRange => RowCount == 0 ? null : new Range(Sheet, HeaderRow + 1, FirstCol, HeaderRow + RowCount, LastCol);

        public ListRows ListRows { get; }

        public ListColumns ListColumns { get; }

        internal Range Header(int column) => new Range(Sheet, HeaderRow, FirstCol + column - 1, HeaderRow, FirstCol + column - 1);
    }

    public class ListRows
    {
        private readonly ListObject mTable;

        internal ListRows(ListObject table)
        {
            mTable = table;
        }

        public int Count => mTable.RowCount;

        public ListRow this[object Index]
        {
            get
            {
                int i = Convert.ToInt32(Index);
                if (i < 1 || i > Count)
                    throw new COMException("No table row " + i);
                return new ListRow(mTable, i);
            }
        }

        /// <summary>
        /// Inserts an empty row before the 1-based Position, or at the end when none is given.
        /// </summary>
        public ListRow Add(object Position = null, object AlwaysInsert = null)
        {
            int p = Position is IConvertible && !(Position is DBNull) ? Convert.ToInt32(Position) : Count + 1;
            if (p < 1 || p > Count + 1)
                throw new COMException("No table row " + p);
            // An empty table's row under the header becomes its first row.
            if (mTable.RowCount > 0)
                mTable.Sheet.ShiftRows(mTable.HeaderRow + p, mTable.FirstCol, mTable.LastCol, 1, mTable);
            mTable.RowCount++;
            return new ListRow(mTable, p);
        }

        public ListRow AddEx(object Position, object AlwaysInsert) => Add(Position, AlwaysInsert);
    }

    public class ListRow
    {
        private readonly ListObject mTable;

        internal ListRow(ListObject table, int index)
        {
            mTable = table;
            Index = index;
        }

        public int Index { get; }

        public Range Range => new Range(mTable.Sheet, mTable.HeaderRow + Index, mTable.FirstCol, mTable.HeaderRow + Index, mTable.LastCol);

        /// <summary>
        /// Removes the row and moves the cells beneath up; the last row is only emptied.
        /// </summary>
        public void Delete()
        {
            if (mTable.RowCount == 1)
                Range.Clear();
            else
                mTable.Sheet.ShiftRows(mTable.HeaderRow + Index + 1, mTable.FirstCol, mTable.LastCol, -1, mTable);
            mTable.RowCount--;
        }
    }

    public class ListColumns
    {
        private readonly ListObject mTable;

        internal ListColumns(ListObject table)
        {
            mTable = table;
        }

        public int Count => mTable.ColCount;

        public ListColumn this[object Index]
        {
            get
            {
                int i = Index is string name
                    ? Enumerable.Range(1, Count).FirstOrDefault(c => Equals(mTable.Header(c).Value2, name))
                    : Convert.ToInt32(Index);
                if (i < 1 || i > Count)
                    throw new COMException("No table column " + Index);
                return new ListColumn(mTable, i);
            }
        }

        /// <summary>
        /// Inserts a column before the 1-based Position, or at the right end when none is given; its
        /// header is the first free "ColumnN".
        /// </summary>
        public ListColumn Add(object Position = null)
        {
            int p = Position is IConvertible && !(Position is DBNull) ? Convert.ToInt32(Position) : Count + 1;
            if (p < 1 || p > Count + 1)
                throw new COMException("No table column " + p);
            mTable.Sheet.ShiftColumns(mTable.FirstCol + p - 1, mTable.HeaderRow, mTable.LastRow, 1, mTable);
            mTable.ColCount++;
            var names = Enumerable.Range(1, Count).Select(c => mTable.Header(c).Value2 as string).ToList();
            int n = Count;
            while (names.Contains("Column" + n))
                n++;
            mTable.Header(p).Value2 = "Column" + n;
            return new ListColumn(mTable, p);
        }
    }

    public class ListColumn
    {
        private readonly ListObject mTable;

        internal ListColumn(ListObject table, int index)
        {
            mTable = table;
            Index = index;
        }

        public int Index { get; }

        public string Name
        {
            get => mTable.Header(Index).Value2?.ToString();
            set => mTable.Header(Index).Value2 = value;
        }

        public Range Range => new Range(mTable.Sheet, mTable.HeaderRow, mTable.FirstCol + Index - 1, mTable.LastRow, mTable.FirstCol + Index - 1);

        public Range DataBodyRange => mTable.RowCount == 0 ? null
            : new Range(mTable.Sheet, mTable.HeaderRow + 1, mTable.FirstCol + Index - 1, mTable.HeaderRow + mTable.RowCount, mTable.FirstCol + Index - 1);

        /// <summary>
        /// Removes the column and moves the cells to its right in the table's rows left.
        /// </summary>
        public void Delete()
        {
            mTable.Sheet.ShiftColumns(mTable.FirstCol + Index, mTable.HeaderRow, mTable.LastRow, -1, mTable);
            mTable.ColCount--;
        }
    }
}
