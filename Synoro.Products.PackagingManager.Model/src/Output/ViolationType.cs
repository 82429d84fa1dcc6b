/*
 * Lists the kinds of rule violation that packing output can report, from overweight packages to
 * internal errors.
 */
using Synoro.Products.PackagingManager.Model.Input;
using Synoro.Products.Validation;

namespace Synoro.Products.PackagingManager.Model.Output
{
    /// <summary>
    /// Members are numbered from 0 in the order they are declared, so inserting one shifts the
    /// numbers of all later members.
    /// </summary>
    public enum ViolationType
    {
        PackageOverweight,
        UnallowedMultiOrderPackaging,
        OverweightFromAbove,
        ExcessivePackages,
        PackageClassError,
        LocationError,
        PositioningError,
        Internal
    }
}
