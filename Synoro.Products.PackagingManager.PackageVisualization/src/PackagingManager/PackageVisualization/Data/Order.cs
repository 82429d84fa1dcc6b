/*
 * Order record that takes part in filtering but has no 3D box and ignores brush changes. It builds
 * a description text for display.
 */
using Synoro.Products.PackagingManager.PackageVisualization.UI;
using System;
using System.Windows.Media;

namespace Synoro.Products.PackagingManager.PackageVisualization.Data
{
    public class Order : IFilterItem
    {
        public string ID { get; set; }
        public int Index { get; set; }
        public int DischargePriority { get; set; }
        public bool? MultiOrderPackagingAllowed { get; set; }
        private string mInfo;

        /// <summary>
        /// Orders are never drawn, so callers must handle a null block.
        /// </summary>
        public override Block GetBlock(FilterItem fi = null, bool invalid = false) { return null; }

        public override void SetBrush(SolidColorBrush brush) { }
        /// <summary>
        /// The first Format leaves the literal "{0}" in slot 3 of the cached template, so the
        /// second Format can fill that slot; it is always filled with 0.
        /// </summary>
        public string Info(Package p)
        {
            if (string.IsNullOrEmpty(mInfo))
            {
                mInfo = String.Format(
"Order {0} \nDischarge priority: {1} \nMulti order packing is {2}allowed \n{3} of {4} items are in the current package",
    ID, DischargePriority, MultiOrderPackagingAllowed.Value ? "" : "not ", "{0}", "TODO");
            }
            return String.Format(mInfo, 0);
        }
    }
}
