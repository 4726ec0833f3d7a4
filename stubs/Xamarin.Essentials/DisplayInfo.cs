// Stand-in for Xamarin.Essentials DisplayInfo: size, density and rotation of a screen.
namespace Xamarin.Essentials
{
    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayRotation rotation)
        {
            Width = width;
            Height = height;
            Density = density;
            Rotation = rotation;
        }

        public double Width { get; }

        public double Height { get; }

        public double Density { get; }

        public DisplayRotation Rotation { get; }
    }
}
