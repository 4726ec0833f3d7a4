// Stand-in for Mono.Android (Android.Graphics.Color): an ARGB colour.
namespace Android.Graphics
{
    /// <summary>
    /// Keeps the four bytes as given.
    /// </summary>
    public struct Color
    {
        public Color(byte r, byte g, byte b, byte a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public byte A { get; }
    }
}
