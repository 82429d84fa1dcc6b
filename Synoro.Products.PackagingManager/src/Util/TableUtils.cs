/*
 * Five public or internal static wrappers each pick one sheet of an Excel workbook and hand it to
 * the inherited DeleteTableItems together with a fixed table name. In each wrapper, the sheet name
 * is looked up through the current locale, and the table name is a literal. The wrappers differ
 * only in which template key and which table name they pass.
 */
using Microsoft.Office.Interop.Excel;

namespace Synoro.Products.PackagingManager.Util
{
    /// <summary>
    /// Extends Common.Util.TableUtils, which supplies DeleteTableItems, so the members of both
    /// classes are reachable under this class name.
    /// </summary>
    class TableUtils : Common.Util.TableUtils
    {
        public static void DeleteDataInOutputTable(Workbook wb)
        {
            // The locale is fetched on every call, so the sheet name follows whichever locale is
            // current when the method runs.
            var locale = ProgramGlobals.Instance.GetCurrentLocale();
            DeleteTableItems(wb,
                locale.GetValue(Model.TemplateKeys.Sheet_Output.ToString()),
                "Table_Output");
        }

        /// <summary>
        /// Only this wrapper is internal, so code outside this assembly cannot call it.
        /// </summary>
        internal static void DeleteDataInErrorsTable(Workbook wb)
        {
            var locale = ProgramGlobals.Instance.GetCurrentLocale();
            DeleteTableItems(wb,
                locale.GetValue(Model.TemplateKeys.Sheet_OutputErrors.ToString()),
                "Table_OutputErrors");
        }

        public static void DeleteDataInPackageTypesTable(Workbook wb)
        {
            var locale = ProgramGlobals.Instance.GetCurrentLocale();
            DeleteTableItems(wb,
                locale.GetValue(Model.TemplateKeys.Sheet_PackageTypes.ToString()),
                "Table_PackageTypes");
        }

        public static void DeleteDataInItemsTable(Workbook wb)
        {
            var locale = ProgramGlobals.Instance.GetCurrentLocale();
            DeleteTableItems(wb, 
                locale.GetValue(Model.TemplateKeys.Sheet_Items.ToString()),
                "Table_Items");
        }

        public static void DeleteDataInOrdersTable(Workbook wb)
        {
            var locale = ProgramGlobals.Instance.GetCurrentLocale();
            // The sheet name comes from the locale, but "Table_Orders" is passed unchanged
            // whatever the locale.
            DeleteTableItems(wb,
                locale.GetValue(Model.TemplateKeys.Sheet_Orders.ToString()),
                "Table_Orders");
        }
    }
}
