/*
 * Holds one node of a tri-state filter tree as a WPF element, with dependency properties for its
 * parent, name and check state. ChangeState pushes a state down through the sub items and onto
 * each node's data item. CheckDownState then walks up the parents, setting each to its children's
 * shared value, or to null when they differ.
 */
namespace Synoro.Products.PackagingManager.PackageVisualization.UI
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Media;

    public class FilterItem : FrameworkElement
    {
        public static readonly DependencyProperty ParentItemProperty = DependencyProperty.Register(
        "ParentItem", typeof(FilterItem), typeof(FilterItem), new PropertyMetadata(null));
        public static readonly DependencyProperty ItemNameProperty = DependencyProperty.Register(
       "ItemName", typeof(string), typeof(FilterItem), new PropertyMetadata(""));
        /// <summary>
        /// Nullable: a null value marks a node whose children disagree.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(bool?), typeof(FilterItem), new PropertyMetadata(true));
        public SolidColorBrush Brush { get; set; }

        public FilterItem ParentItem
        {
            get { return (FilterItem)GetValue(ParentItemProperty); }
            set { SetValue(ParentItemProperty, value); }
        }

        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        /// <summary>
        /// The data item whose IsEnabled follows this node. It may be null.
        /// </summary>
        public Data.IFilterItem TheItem { get; set; }

        public FilterItem()
        {
            this.ParentItem = null;
            this.SubItems = new ObservableCollection<FilterItem>();
            this.IsChecked = true;
            this.Name = "";
        }

        public ObservableCollection<FilterItem> SubItems { get; set; }

        /// <summary>
        /// When sub items point back here through ParentItem, each one's call makes this node
        /// recompute before the later children are set. Intermediate mixed results therefore pass
        /// up the tree, and only the last recomputation sees all children equal.
        /// </summary>
        public void ChangeState(bool newState)
        {
            IsChecked = newState;
            if (TheItem != null) TheItem.IsEnabled = newState;

            foreach (var i in SubItems)
            {
                i.ChangeState(newState);
            }

            if (ParentItem != null) ParentItem.CheckDownState();
        }

        /// <summary>
        /// Takes the first child's state, and any child that is null or differs from it makes this
        /// node null. For example, children true,true give true, children true,false give null, and
        /// no children give false.
        /// </summary>
        private void CheckDownState()
        {
            bool go = true;
            bool isEnabled = false;
            bool done = false;
            foreach (var i in SubItems)
            {

                if (go)
                {
                    if (i.IsChecked == null)
                    {
                        IsChecked = null;
                        done = true;
                        break;
                    }
                    go = false;
                    isEnabled = i.IsChecked == true;
                }
                else
                {
                    if (!(isEnabled == i.IsChecked))
                    {
                        IsChecked = null;
                        done = true;
                        break;
                    }
                }
            }
            if (!done)
            {
                IsChecked = isEnabled;
                if (TheItem != null) TheItem.IsEnabled = (bool)IsChecked;
            }
            else if (TheItem != null) TheItem.IsEnabled = true;
            // Continues upward until a node has no ParentItem.
            if (ParentItem != null) ParentItem.CheckDownState();
        }
    }
}
