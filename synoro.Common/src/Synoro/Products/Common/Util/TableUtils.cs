using Microsoft.Office.Interop.Excel;

namespace Synoro.Products.Common.Util
{
    /// <summary>
    /// Finds worksheets and tables by name; a product derives its own table helpers from it.
    /// </summary>
    public class TableUtils
    {
        /// <summary>
        /// The sheet of the active workbook with this name, or null.
        /// </summary>
        public static Worksheet GetSheet(Application app, string sheetName)
        {
            return GetSheet(app.ActiveWorkbook, sheetName);
        }

        /// <summary>
        /// The table with this name on the named sheet of the active workbook, or null.
        /// </summary>
        public static ListObject GetTable(Application app, string sheetName, string tableName)
        {
            return GetTable(GetSheet(app, sheetName), tableName);
        }

        /// <summary>
        /// Like <see cref="GetTable"/>, as the extended table object of the factory.
        /// </summary>
        public static Microsoft.Office.Tools.Excel.ListObject GetVstoTable(Application app, Microsoft.Office.Tools.Excel.ApplicationFactory factory, string sheetName, string tableName)
        {
            var table = GetTable(app, sheetName, tableName);
            return table == null ? null : factory.GetVstoObject(table);
        }

        /// <summary>
        /// Whether the two ranges share a cell.
        /// </summary>
        public static bool RangeIntersect(Application app, Range range1, Range range2)
        {
            return app.Intersect(range1, range2) != null;
        }

        /// <summary>
        /// Deletes all data rows of the named table on the named sheet of the workbook, if it has
        /// that table.
        /// </summary>
        public static void DeleteTableItems(Workbook wb, string sheetName, string tableName)
        {
            var table = GetTable(GetSheet(wb, sheetName), tableName);
            if (table == null)
                return;
            for (int i = table.ListRows.Count; i >= 1; i--)
                table.ListRows[i].Delete();
        }

        private static Worksheet GetSheet(Workbook wb, string sheetName)
        {
            if (wb == null)
                return null;
            foreach (Worksheet sheet in wb.Worksheets)
                if (sheet.Name == sheetName)
                    return sheet;
            return null;
        }

        private static ListObject GetTable(Worksheet sheet, string tableName)
        {
            if (sheet == null)
                return null;
            foreach (ListObject table in sheet.ListObjects)
                if (table.Name == tableName)
                    return table;
            return null;
        }
    }
}
