/*
 * Names the three axes used for positions, sizes and axis remapping.
 */
namespace Synoro.Products.PackagingManager.PackageVisualization.UI
{
    public enum Direction
    {
        X, Y, Z
    }
}
