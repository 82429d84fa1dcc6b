using System.Runtime.Serialization;
using System.Web.Script.Serialization;
using Synoro.Products.Validation;

namespace Synoro.Products.PackagingManager.Model.Input
{
    /// <summary>
    /// Configuration settings for an optimization project
    /// </summary>
    [DataContract]
    public class Configuration:UIData
    {
        /// <summary>
        /// Placing relevant Items only, if relatine area of touched surface >= % value 
        /// </summary>
        [DataMember(Name = "MinRelativeBearingSurface")]
        // ReSharper disable once IdentifierTypo
        public int MinRelativeBearingSurface { get; set; }

        /// <summary>
        /// Placing relevant items only, if its weight, loaded from above in relation to the weight 
        /// does not exceed this value in %
        /// </summary>
        [DataMember(Name = "MaxRelativeWeightFromAbove")]
        public int MaxRelativeWeightFromAbove { get; set; }

        /// <summary>
        /// Placing relevant items only, if its maximum overhang in relation to the item's
        /// gravity point does not exceed this value in %
        /// </summary>
        [DataMember(Name = "MaxRelativeOverhang")]
        // ReSharper disable once IdentifierTypo
        public int MaxRelativeOverhang { get; set; }

        /// <summary>
        /// Time dependent costs for a bin filled only partially
        /// </summary>
        [DataMember(Name = "VoidageCostsPerkUnits")]
        public int VoidageCosts { get; set; }

        /// <summary>
        /// Time dependent costs for blocked capacity per weight units
        /// </summary>
        [DataMember(Name = "IdleCapacityCostsPerWeight")]
        public int IdleCapacityCosts { get; set; }

        /// <summary>
        /// For a discharge priority from aft to front - with this flag, items having different
        /// discharge priorities may stacked on top of each other. This may be for security reasons
        /// (cargo lashing) or necessary for in-sequence work flows.
        /// In this case, placements don't need the same order of discharge priorities 
        /// as the items above. This way, the algorithm has no need to sort the items but consider
        /// a different discharge priority as an additional placement restriction. 
        /// <remarks>
        /// In the optimization, further placement restrictions are considered to restrict vertical forces: 
        /// Items are not allowed to overhang more than the value defined in SettingsOptimize.MaxGravityOverhang, or are not allowed to exceed
        /// than the value defined in SettingsOptimize.MaxFactorLoadFromTop, maximum load from above in relation to the bearing object's weight.
        /// 
        /// If this flag is set to true, placements don't need the same order of discharge priorities as the items above. This means, that the vertical
        /// order of these items is unsorted. This way, the algorithm has no need to sort the items but consider a different discharge priority 
        /// as an additional placement restriction.         
        /// 
        /// </remarks>
        /// </summary>
        [DataMember(Name = "AllowDifferentDischargePriorityStacking")]
        public bool AllowDifferentDischargePriorityStacking { get; set; } = true;

        // ReSharper disable once IdentifierTypo
        /// <summary>
        /// For dispatch between different production stages, it m,ay be necessary to load and provide storage when 
        /// the item is assigned to the bin
        /// </summary>
        [DataMember(Name = "ForceImmediateDischargeSequence")]
        public bool ForceImmediateDischargeSequence { get; set; }

        /// <summary>
        /// Parameter "DiscriminateExcessivePackages" in the optimization: 
        /// Used in the criterion function to control the number of packing elements (bins plus parent objects)
        /// This value is added to the criterion, if the number of packing elements exceeds the number of 
        /// orders assigned plus 1.
        /// </summary>
        // ReSharper disable once IdentifierTypo
        public double CostsExcessivePackages { get; private set; } = 100;

        /// <summary>
        /// Parameter "PenalizeOverweightFromAbove" in the optimization: 
        /// If multiple layering of items (with differing discharge priorities
        /// is explicitly permitted (segemnts/stoppers needed) - overweight from above
        /// will be an optimization criterion, with a penalty factor of
        /// PenaltyFactorOverweightFromAbove
        /// </summary>
        public double CostsOverweightFromAbove { get; private set; } = 100;

        /// <summary>
        /// Always reports invalid with column -1, so any caller that gates on IsValid rejects every
        /// configuration until real checks are added here.
        /// </summary>
        public override bool IsValid(out string errorMessage, out int column)
        {
            // The message is returned as is; callers that show it to the user get this placeholder
            // text.
            errorMessage = @"TODO";
            // Column -1 means no single input column is to blame, unlike row-based validation
            // where a column index points at the bad field.
            column = -1;
            return false;
        }
    }
}
