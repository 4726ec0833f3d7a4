/*
 * Turns a XAML Source value into an embedded image resource name under the "Obleza.Images."
 * prefix, using the object that FileExtensionFactory returns for the source to supply the path and
 * the extension.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Helpers
{
    [ContentProperty ("Source")]
    public class ImageExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue ( IServiceProvider serviceProvider )
        {
            // A blank or whitespace-only source yields null, so the image gets no source.
            if ( string.IsNullOrWhiteSpace ( this.Source ) )
                return null;

            string BasePath = "Obleza.Images.";

            IFileExtension fileExtension = FileExtensionFactory.Create ( this.Source );

            // A source with no recognised extension is taken as a PNG name, e.g. "Icon" becomes
            // "Obleza.Images.Icon.png".
            if ( fileExtension == null )
                return $"{BasePath}{this.Source}.png";

            string result = $"{BasePath}{fileExtension.GetFilePath ( )}.{fileExtension.GetExtension ( )}";

            return result;
        }
    }
}
