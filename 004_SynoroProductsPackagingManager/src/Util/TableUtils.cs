using Microsoft.Office.Interop.Excel;

namespace Synoro.Products.PackagingManager.Util
{
    /// <summary>
    /// Sheet names come from the current locale on each call, so a language change targets a
    /// differently named sheet; table names are passed unlocalized.
    /// </summary>
    class TableUtils : Common.Util.TableUtils
    {
        /// <summary>
        /// The output sheet's name is read under the ProcessCloseAndSaveExcel key.
        /// </summary>
        public static void DeleteDataInOutputTable(Workbook wb)
        {
            var locale = ProgramGlobals.Instance.GetCurrentLocale();
            DeleteTableItems(wb,
                locale.GetValue(Model.TemplateKeys.ProcessCloseAndSaveExcel.ToString()),
                "Table_Output");
        }

        /// <summary>
        /// The errors sheet's name is read under the ProcessGenerateOutputDataErrors key.
        /// </summary>
        internal static void DeleteDataInErrorsTable(Workbook wb)
        {
            var locale = ProgramGlobals.Instance.GetCurrentLocale();
            DeleteTableItems(wb,
                locale.GetValue(Model.TemplateKeys.ProcessGenerateOutputDataErrors.ToString()),
                "Table_OutputErrors");
        }

        public static void DeleteDataInPackageTypesTable(Workbook wb)
        {
            var locale = ProgramGlobals.Instance.GetCurrentLocale();
            DeleteTableItems(wb,
                locale.GetValue(Model.TemplateKeys.TemplatePackageTypes.ToString()),
                "Table_PackageTypes");
        }

        public static void DeleteDataInItemsTable(Workbook wb)
        {
            var locale = ProgramGlobals.Instance.GetCurrentLocale();
            DeleteTableItems(wb, 
                locale.GetValue(Model.TemplateKeys.TemplateItemSheetName.ToString()),
                "Table_Items");
        }

        public static void DeleteDataInOrdersTable(Workbook wb)
        {
            var locale = ProgramGlobals.Instance.GetCurrentLocale();
            DeleteTableItems(wb,
                locale.GetValue(Model.TemplateKeys.TemplateItemListOrders.ToString()),
                "Table_Orders");
        }
    }
}
