using System.Collections.Generic;
using Synoro.Products.Validation.Properties;

namespace Synoro.Products.Validation
{
    /// <summary>
    /// Checks over whole tables of user data. Each check gives the table ("sheet|table"), row and
    /// column to blame and a message; column -1 blames the whole row.
    /// </summary>
    public static class DataValidation
    {
        /// <summary>
        /// True if the table has empty rows; the first one is reported.
        /// </summary>
        public static bool HasEmptyLines(List<int> emptyRows, string sheetName, string elementsName, out string tableName, out int row, out int col, out string errorMessage)
        {
            tableName = sheetName + "|" + elementsName;
            row = emptyRows.Count > 0 ? emptyRows[0] : -1;
            col = -1;
            errorMessage = emptyRows.Count > 0 ? Resources.Validation_MsgBox_EmptyLine_Text : "";
            return emptyRows.Count > 0;
        }

        /// <summary>
        /// True if the table has no rows; its first row is reported.
        /// </summary>
        public static bool IsEmptyContainer(List<UIData> rows, string sheetName, string elementsName, out string tableName, out int row, out int col, out string errorMessage)
        {
            tableName = sheetName + "|" + elementsName;
            row = rows.Count == 0 ? 1 : -1;
            col = -1;
            errorMessage = rows.Count == 0 ? Resources.Validation_MsgBox_EmptyTable_Text : "";
            return rows.Count == 0;
        }

        /// <summary>
        /// False at the first row whose own check fails.
        /// </summary>
        public static bool IsValidContainer(List<UIData> rows, out string tableName, out int row, out int col, out string errorMessage)
        {
            foreach (var data in rows)
            {
                if (!data.IsValid(out errorMessage, out col))
                {
                    tableName = data.TableName;
                    row = data.Row;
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
        /// False if a unique key occurs twice; the later row is reported in column 1.
        /// </summary>
        public static bool HasUniqueItems(List<UIData> rows, out string tableName, out int row, out int col, out string errorMessage)
        {
            var keys = new HashSet<string>();
            foreach (var data in rows)
            {
                if (!keys.Add(data.GetUniqueKey()))
                {
                    tableName = data.TableName;
                    row = data.Row;
                    col = 1;
                    errorMessage = data.GetUniqueIdentifier() + " \"" + data.GetUniqueKey() + "\"" + Resources.Validation_MsgBox_MultipleUseOfItem_Text;
                    return false;
                }
            }
            tableName = "";
            row = -1;
            col = -1;
            errorMessage = "";
            return true;
        }
    }
}
