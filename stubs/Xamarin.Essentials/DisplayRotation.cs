// Stand-in for Xamarin.Essentials DisplayRotation: how far the screen is turned.
namespace Xamarin.Essentials
{
    public enum DisplayRotation
    {
        Unknown,
        Rotation0,
        Rotation90,
        Rotation180,
        Rotation270,
    }
}
