/*
 * Abstract base for filter entries that can be switched on or off; each subclass supplies a
 * display block and accepts a brush, and IsEnabledChanged tells listeners of every switch.
 */
using Synoro.Products.PackagingManager.PackageVisualization.UI;

using System;
using System.Windows.Media;
namespace Synoro.Products.PackagingManager.PackageVisualization.Data
{
    public abstract class IFilterItem
    {
        /// <summary>
        /// Starts true; set it through IsEnabled so the event fires.
        /// </summary>
        protected bool mIsEnabled;
        public event EventHandler IsEnabledChanged;

        public IFilterItem()
        {
            mIsEnabled = true;
        }

        public virtual bool IsEnabled
        {
            get { return mIsEnabled; }
            // Raises IsEnabledChanged on every set, even when the value does not change.
            set
            {
                mIsEnabled = value;
                OnIsEnabledChanged();
            }
        }

        public abstract Block GetBlock(FilterItem fi = null, bool invalid = false);

        public abstract void SetBrush(SolidColorBrush brush);

        private void OnIsEnabledChanged()
        {
            if (IsEnabledChanged != null) IsEnabledChanged(this, EventArgs.Empty);
        }
    }
}
