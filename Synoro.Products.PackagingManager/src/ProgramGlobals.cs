using System;
using System.Linq;
using Synoro.Products.Globalization;
using Synoro.Products.PackagingManager.Model;

namespace Synoro.Products.PackagingManager
{
    /// <summary>
    /// State shared by all workbooks of the add-in.
    /// </summary>
    public class ProgramGlobals
    {
        public static ProgramGlobals Instance { get; } = new ProgramGlobals();

        private readonly TemplateLocale mCurrentLocale;

        private ProgramGlobals()
        {
            // No language is configured, so the template texts are the default ones that the key
            // names carry: the part after the last underscore, e.g. Sheet_PackageTypes gives the
            // sheet "PackageTypes" and x_x_x_Yes the cell text "Yes".
            mCurrentLocale = new TemplateLocale(Enum.GetNames(typeof(TemplateKeys))
                .ToDictionary(key => key, key => key.Substring(key.LastIndexOf('_') + 1)));
        }

        /// <summary>
        /// The texts of the spreadsheet template: sheet names, table headers and cell values.
        /// </summary>
        public TemplateLocale GetCurrentLocale()
        {
            return mCurrentLocale;
        }
    }
}
