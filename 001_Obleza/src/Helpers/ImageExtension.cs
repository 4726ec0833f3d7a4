using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Helpers
{
    [ContentProperty("Source")]
    public class ImageExtension : IMarkupExtension
    {
        string resourcesPath = "resource://Obleza.Resources.Images";

        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Source == null)
            {
                return null;
            }
            else
            {
                // Relative path is Source and the dot separator, so the dotted path is:
                // resourcesPath + "." + Source + ".svg"
                //
                // Do not forget the '.' separator between the path and the image file name
                return resourcesPath + "." + Source + ".svg";
            }
        }
    }
}
