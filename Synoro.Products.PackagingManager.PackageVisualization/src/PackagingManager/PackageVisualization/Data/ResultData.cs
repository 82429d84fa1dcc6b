/*
 * Container for one packing result: orders, packages and overall cost and fill figures.
 */
using System.Collections.Generic;

namespace Synoro.Products.PackagingManager.PackageVisualization.Data
{
    public class ResultData
    {
        public List<Order> Orders { get; set; }
        public List<Package> Packages { get; set; }
        /// <summary>
        /// Static, so one value is shared by every ResultData instance.
        /// </summary>
        static public string Hull { get; set; }
        public double OverallPackagingCosts { get; set; }
        public double OverallHandlingCosts { get; set; }
        public double OverallVoidageCosts { get; set; }
        public double OverallIdleCapacityCosts { get; set; }
        public double OverallCosts { get; set; }
        public double AvgFillRate { get; set; }
        public int MinRelativeBearingSurface { get; set; }
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public ResultData()
        {
            Orders = new List<Order>();
            Packages = new List<Package>();
        }


    }
}
