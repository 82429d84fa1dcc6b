namespace Synoro.Products.PackagingManager.Model.Output
{
    /// <summary>
    /// A point on the ground area of a package.
    /// </summary>
    public class Point
    {
        public int X { get; set; }
        public int Y { get; set; }

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }
}
