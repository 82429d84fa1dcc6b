using System.Collections.Generic;

namespace Synoro.Products.Globalization
{
    /// <summary>
    /// The texts of the spreadsheet template in one language, by key (the names of TemplateKeys).
    /// </summary>
    public class TemplateLocale
    {
        private readonly Dictionary<string, string> mValues;

        public TemplateLocale(Dictionary<string, string> values)
        {
            mValues = values;
        }

        public string GetValue(string key)
        {
            return mValues[key];
        }
    }
}
