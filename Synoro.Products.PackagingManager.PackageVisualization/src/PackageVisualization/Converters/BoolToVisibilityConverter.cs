/*
 * One-way WPF binding converter that shows an element for true and collapses it for false;
 * converting back is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Synoro.Products.PackageVisualization.Converters
{
    public class BoolToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value makes the nullable's Value throw InvalidOperationException, so bound
            // sources must supply true or false.
            return ((bool?) value).Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Throws unconditionally, so bindings using this converter must be one-way.
            throw new Exception();
        }
    }
}
