/*
 * Shows a help window whose text block is filled from a resource string when it is constructed.
 * Its button closes it, and its hyperlinks open either a bundled PDF manual or the clicked web
 * address through Process.Start, marking each event as handled.
 */
using Synoro.Products.Common.UI;
using Synoro.Products.Common.Util;
using Synoro.Products.PackagingManager.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace Synoro.Products.PackagingManager.UI
{
    /// <summary>
    /// Interaction logic for HelpWindow.xaml
    /// </summary>
    public partial class HelpWindow : synoroWindow
    {
        public HelpWindow()
        {
            InitializeComponent();
            // The help-text resource is passed through StringToInlineConverter with this window as
            // Container, and the result is appended to TBHelpContent's inlines.
            TBHelpContent.Inlines.Add(new StringToInlineConverter { Container = this }.Transform(Synoro.Products.PackagingManager.Properties.Resources.HelpWindow_Help_Block));
        }

        private void BtClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.ScrollViewer).ScrollToTop();
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var culture = System.Globalization.CultureInfo.CurrentUICulture;
            var fn = "UserManual.pdf";
            // Only a German UI language switches to the German manual. Every other language opens
            // UserManual.pdf from the Documents folder under the application base directory.
            if (culture.TwoLetterISOLanguageName == "de")
            {
                fn = "Benutzerhandbuch.pdf";
            }
            var path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Documents", fn);
            Process.Start(path);
            e.Handled = true;
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }
    }
}
