// Stand-in for FFImageLoading.Svg.Forms: SvgCachedImage, the SVG image view.
using FFImageLoading.Forms;

namespace FFImageLoading.Svg.Forms
{
    public class SvgCachedImage : CachedImage
    {
    }
}
