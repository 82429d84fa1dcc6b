// Stand-in for HelixToolkit.Wpf (HelixViewport3D, DefaultLights and the XAML namespace), which is
// not served here. Written from what the package viewer (006) calls, on plain WPF 3-D.
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;

[assembly: XmlnsDefinition("http://helix-toolkit.org/wpf", "HelixToolkit.Wpf")]

namespace HelixToolkit.Wpf
{
    /// <summary>
    /// A plain Viewport3D hosted as the only visual child; its 3-D children are given in XAML as
    /// content. This stand-in has no built-in mouse camera control and no view cube, so the four
    /// flags only record the caller's choice (the viewer turns them all off and moves its blocks
    /// itself).
    /// </summary>
    [ContentProperty("Children")]
    public class HelixViewport3D : FrameworkElement
    {
        private readonly Viewport3D mViewport = new Viewport3D();

        public HelixViewport3D()
        {
            AddVisualChild(mViewport);
        }

        public Visual3DCollection Children { get { return mViewport.Children; } }

        public ProjectionCamera Camera
        {
            get { return mViewport.Camera as ProjectionCamera; }
            set { mViewport.Camera = value; }
        }

        public bool IsRotationEnabled { get; set; } = true;
        public bool IsPanEnabled { get; set; } = true;
        public bool IsZoomEnabled { get; set; } = true;
        public bool ShowViewCube { get; set; } = true;

        protected override int VisualChildrenCount { get { return 1; } }

        protected override Visual GetVisualChild(int index) { return mViewport; }

        protected override Size MeasureOverride(Size availableSize)
        {
            mViewport.Measure(availableSize);
            return mViewport.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            mViewport.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }

    /// <summary>
    /// A dim ambient light and three white-grey directional lights from the front, above and the
    /// side, so the faces of a box are shaded differently.
    /// </summary>
    public class DefaultLights : ModelVisual3D
    {
        public DefaultLights()
        {
            Model3DGroup lights = new Model3DGroup();
            lights.Children.Add(new AmbientLight(Color.FromRgb(60, 60, 60)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(180, 180, 180), new Vector3D(-1, -1, -2)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(120, 120, 120), new Vector3D(0, -1, 0)));
            lights.Children.Add(new DirectionalLight(Color.FromRgb(80, 80, 80), new Vector3D(1, 0, -1)));
            Content = lights;
        }
    }
}
