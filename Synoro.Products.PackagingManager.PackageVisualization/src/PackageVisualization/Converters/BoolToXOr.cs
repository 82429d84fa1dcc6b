/*
 * One-way WPF binding converter that returns the logical negation of a bool, for binding to the
 * opposite state.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Synoro.Products.PackageVisualization.Converters
{
    public class BoolToXOr : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws on null or any non-bool value.
            return !((bool)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new Exception();
        }
    }
}
