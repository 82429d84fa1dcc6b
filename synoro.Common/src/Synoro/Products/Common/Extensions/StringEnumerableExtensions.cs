/*
 * Adds a string to a list only when it has visible content, so null, empty and whitespace-only
 * values are skipped.
 */
using System.Collections.Generic;

namespace Synoro.Products.Common.Extensions
{
    public static class StringEnumerableExtensions
    {
        public static void AddIfNotNullOrEmpty(this List<string> source, string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                source.Add(value);
            }
        }
    }
}
