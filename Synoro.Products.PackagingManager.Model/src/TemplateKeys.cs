/*
 * Holds the keys for the template's sheets and labels. Each sheet has a key for the sheet itself,
 * one for its header, and one for each table column or allowed cell value, grouped by a shared
 * name prefix. Members are numbered from 0 in the order they are declared, so inserting or moving
 * one changes the numbers of every later key.
 */
using Synoro.Products.PackagingManager.Model;

namespace Synoro.Products.PackagingManager.Model
{
    public enum TemplateKeys
    {
        /// <summary>
        /// Yes and No labels, shared across sheets rather than tied to one of them.
        /// </summary>
        x_x_x_Yes,
        x_x_x_No,

        Sheet_PackageTypes,
        Sheet_PackageTypes_Header,
        Table_PackageTypes_Id,
        Table_PackageTypes_Description,
        Table_PackageTypes_PackageClass,
        Table_PackageTypes_CostsPerUnit,
        Table_PackageTypes_Length,
        Table_PackageTypes_Width,
        Table_PackageTypes_Height,
        Table_PackageTypes_Weight,
        Table_PackageTypes_MaxWeight,
        Table_PackageTypes_InStock,
        Table_PackageTypes_PackingDirection,
        /// <summary>
        /// Labels for the three choices of the packing direction column.
        /// </summary>
        Table_PackageTypes_PackingDirection_Top,
        Table_PackageTypes_PackingDirection_BroadSide,
        Table_PackageTypes_PackingDirection_LongSide,
        Table_PackageTypes_Spreaded,
        Table_PackageTypes_Centered,
        Table_PackageTypes_Stackable,
        Table_PackageTypes_Positioning,
        /// <summary>
        /// Four positioning labels, named after the PositioningType members other than Error.
        /// </summary>
        Table_PackageTypes_Positioning_Fix,
        Table_PackageTypes_Positioning_Any,
        Table_PackageTypes_Positioning_TiltableLight,
        Table_PackageTypes_Positioning_Rotatable,
        Table_PackageTypes_RequiresPackingTo,


        Sheet_Items,
        Sheet_Items_Header,
        Table_Items_Id,
        Table_Items_Description,
        Table_Items_HandlingCosts,
        Table_Items_Length,
        Table_Items_Width,
        Table_Items_Height,
        Table_Items_Weight,
        Table_Items_PackageClass,
        Table_Items_Stackable,
        Table_Items_Positioning,
        /// <summary>
        /// Uses the same four positioning labels as the package type sheet, named after the
        /// PositioningType members other than Error.
        /// </summary>
        Table_Items_Positioning_Fix,
        Table_Items_Positioning_Any,
        Table_Items_Positioning_TiltableLight,
        Table_Items_Positioning_Rotatable,

        Sheet_Orders,
        Sheet_Orders_Header,
        Table_Orders_Id,
        Table_Orders_DischargePriority,
        Table_Orders_MultiOrderPackaging,
        Table_Orders_IdItem,
        Table_Orders_Units,

        Sheet_Configuration,
        Sheet_Configuration_Header,
        Table_Configuration_Name,
        Table_Configuration_Value,
        /// <summary>
        /// Keys for the named settings listed on the configuration sheet as name and value pairs.
        /// </summary>
        Table_Configuration_MinBearingSurface,
        Table_Configuration_MaxWeightFromAbove,
        Table_Configuration_MaxOverhang,
        Table_Configuration_VoidageCostsPer1000,
        Table_Configuration_IdleCapacityCosts,
        Sheet_OutputValues,
        Sheet_OutputValues_Header,
        Table_OutputValues_Name,
        Table_OutputValues_Value,
        /// <summary>
        /// Keys for the named result figures shown on the output values sheet.
        /// </summary>
        Table_OutputValues_PackagingCosts,
        Table_OutputValues_HandlingCosts,
        Table_OutputValues_VoidageCosts,
        Table_OutputValues_IdleCapacityCosts,
        Table_OutputValues_OverallCosts,
        Table_OutputValues_WeightDistribution,
        Table_OutputValues_DischargePriorityObserved,

        Sheet_Output,
        Sheet_Output_Header,
        Table_Output_Package,
        Table_Output_Assignment,
        Table_Output_PackageType,
        Table_Output_Order,
        Table_Output_Item,
        Table_Output_x,
        Table_Output_y,
        Table_Output_z,
        Table_Output_Length,
        Table_Output_Width,
        Table_Output_Height,
        Table_Output_TextInvalidOutput,

        Sheet_OutputErrors,
        Sheet_OutputErrors_Header,
        Table_OutputErrors_Amount,
        Table_OutputErrors_Id,
        Table_OutputErrors_Error,
        /// <summary>
        /// One error label for each of the eight ViolationType members, under matching names.
        /// </summary>
        Table_OutputErrors_Error_PackageOverweight,
        Table_OutputErrors_Error_OverweightFromAbove,
        Table_OutputErrors_Error_ExcessivePackages,
        Table_OutputErrors_Error_UnallowedMultiOrderPackaging,
        Table_OutputErrors_Error_PackageClassError,
        Table_OutputErrors_Error_LocationError,
        Table_OutputErrors_Error_PositioningError,
        Table_OutputErrors_Error_Internal,

        /// <summary>
        /// These keys stand apart from the sheet groups and have no Sheet or Table prefix.
        /// </summary>
        Visualization_Filter_Hull,

        Objectives_Costs,
        Objectives_ImportanceKeepOrdersTogether,
        Objectives_ImportanceDischargePriority,
        Objectives_ImportanceItemAllocation,
        Objectives_ImportanceOrderGrouping,
        Objectives_ImportanceSimToInitialSol,
        Objectives_ImportanceRelativeFillRate,
    }
}
