using System;
using System.Runtime.Serialization;
using PackageType = Synoro.Products.PackagingManager.Model.Input.PackageType;

namespace Synoro.Products.PackagingManager.Model.Output
{
    /// <summary>
    /// One rule violation of a solution, as listed under Violations in the output: its type, its
    /// amount and what it concerns - a package type (Id), a package (PackageIndex, with its type
    /// as Id) or the element at Index in the package PackageIndex.
    /// </summary>
    [DataContract]
    public class ViolationInformation
    {
        [DataMember]
        public ViolationType Type { get; set; }
        [DataMember]
        public double Amount { get; set; }
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public Guid PackageIndex { get; set; }
        [DataMember]
        public int Index { get; set; } = -1;

        public ViolationInformation() { }

        /// <summary>
        /// More packages of this type are used than are in stock.
        /// </summary>
        public ViolationInformation(PackageType pt, int amount)
        {
            Type = ViolationType.ExcessivePackages;
            Id = pt.ID;
            Amount = amount;
        }

        public ViolationInformation(Package p, ViolationType type, double amount)
        {
            Type = type;
            Id = p.PackageType.ID;
            PackageIndex = p.Index;
            Amount = amount;
        }

        public ViolationInformation(IAssignableElement e, ViolationType type, double amount)
        {
            Type = type;
            PackageIndex = e.EnclosingPackageIndex;
            Index = e.Index;
            Amount = amount;
        }
    }
}
