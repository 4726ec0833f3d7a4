/*
 * Theme choice: Default, Light or Dark; Default is the zero value.
 */
namespace Obleza.Contracts.Enums
{
    public enum Theme
    {
        Default,
        Light,
        Dark
    }
}
