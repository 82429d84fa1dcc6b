/*
 * A modal dialog that lets the user pick either all server entries or explicit lists of items,
 * orders and package types, closing with DialogResult true on Load and false on Cancel. Each list
 * is a dependency property bound through DataContext = this. Text typed into a selector box is
 * split by SplitSearchstring, which expands prefix-number ranges. AddEntries then merges,
 * de-duplicates and naturally sorts the result into a new collection. Remove buttons delete the
 * list box's selected entries, and the All* properties read the radio button and check boxes
 * directly.
 */
using Synoro.Products.Common.UI;
using Synoro.Products.Common.Util;
using Synoro.Products.PackagingManager.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;


namespace Synoro.Products.PackagingManager.UI
{
    /// <summary>
    /// Interaction logic for LoadServerDataWindow.xaml
    /// </summary>
    public partial class LoadServerDataWindow : synoroWindow
    {
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(ObservableCollection<string>), typeof(LoadServerDataWindow), new PropertyMetadata(new ObservableCollection<string>()));
        public ObservableCollection<string> Items
        {
            get => (ObservableCollection<string>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public static readonly DependencyProperty OrdersProperty = DependencyProperty.Register("Orders", typeof(ObservableCollection<string>), typeof(LoadServerDataWindow), new PropertyMetadata(new ObservableCollection<string>()));
        public ObservableCollection<string> Orders
        {
            get => (ObservableCollection<string>)GetValue(OrdersProperty);
            set => SetValue(OrdersProperty, value);
        }

        public static readonly DependencyProperty PackageTypesProperty = DependencyProperty.Register("PackageTypes", typeof(ObservableCollection<string>), typeof(LoadServerDataWindow), new PropertyMetadata(new ObservableCollection<string>()));
        public ObservableCollection<string> PackageTypes
        {
            get => (ObservableCollection<string>)GetValue(PackageTypesProperty);
            set => SetValue(PackageTypesProperty, value);
        }

        /// <summary>
        /// These read Nullable&lt;bool&gt;.Value, so they throw if a control's IsChecked is null.
        /// </summary>
        public bool AllEntries { get => RBAllEntries.IsChecked.Value; }
        public bool AllPackageTypes { get => CBAllPackageTypes.IsChecked.Value; }
        public bool AllItems { get => CBAllItems.IsChecked.Value; }
        public bool AllOrders { get => CBAllOrders.IsChecked.Value; }

        public LoadServerDataWindow()
        {
            InitializeComponent();

            // Each window gets its own collections here, because the metadata default registered
            // above is a single object shared by every instance.
            Items = new ObservableCollection<string>();
            Orders = new ObservableCollection<string>();
            PackageTypes = new ObservableCollection<string>();

            // Lets XAML bindings reach Items, Orders and PackageTypes on this window; replacing a
            // collection through SetValue notifies those bindings.
            DataContext = this;
        }

        private void OnRBGroupSelectionChanged(object sender, RoutedEventArgs e)
        {
            // The null checks cover the handler firing while InitializeComponent is still building
            // the tree, before the panels are assigned. The all-entries panel is enabled exactly
            // when RBAllEntries is checked, and the selected-entries panel otherwise.
            if(PanelAllEntries != null)
                PanelAllEntries.IsEnabled = RBAllEntries.IsChecked.Value;
            if(PanelSelectedEntries != null)
                PanelSelectedEntries.IsEnabled = !RBAllEntries.IsChecked.Value;
        }

        private void BtLoad_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void BtCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        #region AddRemoveButtonsClick
        private void BtAddItems_Click(object sender, RoutedEventArgs e)
        {
            var entries = SplitSearchstring(TBItemSelector.Text);
            // AddEntries gets a copy of the current list and returns a new sorted collection,
            // which replaces Items; the box is then cleared and refocused for the next input.
            var list = AddEntries(new List<string>(Items), entries);
            Items = list;
            TBItemSelector.Text = "";
            TBItemSelector.Focus();
        }

        private void BtRemoveItems_Click(object sender, RoutedEventArgs e)
        {
            // Selected entries are copied first because removing from Items changes SelectedItems,
            // and changing a collection while enumerating it throws.
            var selectedItems = LBItems.SelectedItems;
            var list = new List<string>();
            foreach (string item in selectedItems)
                list.Add(item);
            foreach (var item in list)
                Items.Remove(item);
        }

        private void BtAddOrders_Click(object sender, RoutedEventArgs e)
        {
            var entries = SplitSearchstring(TBOrderSelector.Text);
            var list = AddEntries(new List<string>(Orders), entries);
            Orders = list;
            TBOrderSelector.Text = "";
            TBOrderSelector.Focus();
        }

        private void BtRemoveOrders_Click(object sender, RoutedEventArgs e)
        {
            var selectedItems = LBOrders.SelectedItems;
            var list = new List<string>();
            foreach (string item in selectedItems)
                list.Add(item);
            foreach (var item in list)
                Orders.Remove(item);
        }

        private void BtAddPackageTypes_Click(object sender, RoutedEventArgs e)
        {
            var entries = SplitSearchstring(TBPackageTypeSelector.Text);
            var list = AddEntries(new List<string>(PackageTypes), entries);
            PackageTypes = list;
            TBPackageTypeSelector.Text = "";
            TBPackageTypeSelector.Focus();
        }

        private void BtRemovePackageTypes_Click(object sender, RoutedEventArgs e)
        {
            var selectedItems = LBPackageTypes.SelectedItems;
            var list = new List<string>();
            foreach (string item in selectedItems)
                list.Add(item);
            foreach (var item in list)
                PackageTypes.Remove(item);
        }
        #endregion

        /// <summary>
        /// Appends each entry not already present (exact, case-sensitive match), so duplicates
        /// within one input are dropped too, then sorts with NaturalSort.NatCompare. It mutates the
        /// list it receives, which is why callers pass a copy.
        /// </summary>
        private ObservableCollection<string> AddEntries(List<string> allEntries, List<string> entries)
        {
            foreach (var entry in entries)
            {
                if (!allEntries.Contains(entry))
                    allEntries.Add(entry);
            }
            allEntries.Sort(NaturalSort.NatCompare);
            return new ObservableCollection<string>(allEntries);
        }

        /// <summary>
        /// Splits on ';', trims each part and keeps it as-is unless it holds exactly one '-'. For a
        /// range, the longest common substring must start both sides and each remainder must parse
        /// as int; otherwise both sides become plain entries. Example: 'A0098-A0102' gives sequence
        /// 'A0', numbers 98 and 102 and width 5-2=3, yielding A0098 through A0102. Empty parts, as
        /// from a trailing ';', are added as empty strings.
        /// </summary>
        private List<string> SplitSearchstring(string text)
        {
            var result = new List<string>();

            var searchEntries = text.Split(';');
            foreach (var searchEntry in searchEntries)
            {
                var searchEntryTrimmed = searchEntry.Trim();
                if (searchEntryTrimmed.Count(x => x == '-') == 1)
                {
                    var subSearchEntries = searchEntryTrimmed.Split('-');
                    if (subSearchEntries.Length != 2)
                    {
                        result.Add(searchEntryTrimmed);
                        continue;
                    }
                    var leftTrimmed = subSearchEntries[0].Trim();
                    var rightTrimmed = subSearchEntries[1].Trim();
                    LongestCommonSubstring(leftTrimmed, rightTrimmed, out string sequence);

                    // No shared substring, e.g. an empty side in 'A1-', leaves the sides
                    // unrelated, so each is added on its own.
                    if (String.IsNullOrWhiteSpace(sequence))
                    {
                        result.Add(leftTrimmed);
                        result.Add(rightTrimmed);
                        continue;
                    }

                    // IndexOf finds the first occurrence, so the common part counts as a prefix
                    // only when it starts at index 0 in both sides; 'X5-AX9' with sequence 'X'
                    // fails here.
                    var iL = leftTrimmed.IndexOf(sequence);
                    var iR = rightTrimmed.IndexOf(sequence);
                    if (iL != 0 || iR != 0)
                    {
                        result.Add(leftTrimmed);
                        result.Add(rightTrimmed);
                        continue;
                    }

                    if (int.TryParse(leftTrimmed.Remove(0, sequence.Length), out int numL) &&
                        int.TryParse(rightTrimmed.Remove(0, sequence.Length), out int numR))
                    {
                        // Equal ends, such as 'P7-P07' giving sequence 'P' and 7 twice, add only
                        // the left text.
                        if (numL == numR)
                        {
                            result.Add(leftTrimmed);
                            continue;
                        }

                        // Reversed ranges are swapped, so 'A5-A2' expands upward to A2 through A5.
                        if (numR < numL)
                        {
                            var tmp = numL;
                            numL = numR;
                            numR = tmp;
                        }

                        // The shorter side sets the width: 'A9-A100' gives min(2,4)-1=1, so A9
                        // stays unpadded and the loop still reaches A100, since PadLeft only
                        // lengthens.
                        int width = Math.Min(leftTrimmed.Length, rightTrimmed.Length) - sequence.Length;
                        // Every integer from numL to numR inclusive is added, numR-numL+1 entries
                        // in all.
                        for (int i = numL; i <= numR; i++)
                        {
                            result.Add($"{sequence}{i.ToString().PadLeft(width, '0')}");
                        }
                    }
                    else
                    {
                        result.Add(leftTrimmed);
                        result.Add(rightTrimmed);
                    }
                }
                else
                {
                    result.Add(searchEntryTrimmed);
                }
            }

            return result;
        }

        /// <summary>
        /// Dynamic programming: num[i,j] holds the length of the common run ending at str1[i] and
        /// str2[j], extended from the diagonal cell. Only a strictly longer run updates maxlen, so
        /// among equal lengths the first found scanning str1 then str2 wins. Returns the length and
        /// passes the substring out through sequence; an empty input gives 0 and an empty string.
        /// </summary>
        private int LongestCommonSubstring(string str1, string str2, out string sequence)
        {
            sequence = string.Empty;
            if (string.IsNullOrEmpty(str1) || string.IsNullOrEmpty(str2))
            {
                return 0;
            }

            int[,] num = new int[str1.Length, str2.Length];
            int maxlen = 0;
            int lastSubsBegin = 0;
            StringBuilder sequenceBuilder = new StringBuilder();

            for (int i = 0; i < str1.Length; i++)
            {
                for (int j = 0; j < str2.Length; j++)
                {
                    if (str1[i] != str2[j])
                    {
                        num[i, j] = 0;
                    }
                    else
                    {
                        if ((i == 0) || (j == 0))
                        {
                            num[i, j] = 1;
                        }
                        else
                        {
                            num[i, j] = 1 + num[i - 1, j - 1];
                        }

                        if (num[i, j] > maxlen)
                        {
                            maxlen = num[i, j];
                            int thisSubsBegin = i - num[i, j] + 1;
                            // A best run that extends the previous one from the same start needs
                            // only one more character; a best run starting elsewhere rebuilds the
                            // builder from str1.
                            if (lastSubsBegin == thisSubsBegin)
                            {
                                sequenceBuilder.Append(str1[i]);
                            }
                            else
                            {
                                lastSubsBegin = thisSubsBegin;
                                sequenceBuilder.Length = 0;
                                sequenceBuilder.Append(str1.Substring(lastSubsBegin, (i + 1) - lastSubsBegin));
                            }
                        }
                    }
                }
            }
            sequence = sequenceBuilder.ToString();
            return maxlen;
        }
    }
}
