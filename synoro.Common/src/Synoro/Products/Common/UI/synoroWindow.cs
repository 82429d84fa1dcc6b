using System.Windows;

namespace Synoro.Products.Common.UI
{
    /// <summary>
    /// Base window of the products' windows and dialogs.
    /// </summary>
    public class synoroWindow : Window
    {
    }
}
