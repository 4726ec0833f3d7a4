// Stand-in for FFImageLoading.Svg.Forms: SvgImageSource, an image source read from a stream and
// marked as SVG.
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgImageSource : StreamImageSource
    {
        public static new SvgImageSource FromStream(Func<Stream> stream)
        {
            return new SvgImageSource { Stream = token => Task.Run(stream, token) };
        }
    }
}
