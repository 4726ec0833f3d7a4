using Obleza.Resources.Translations;
using System;
using System.Globalization;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Helpers
{
    /// <summary>
    /// This class handles the conversion from a translation string into the
    /// value that was assigned dynamically by the CultureInfo (if any)
    /// </summary>
    [ContentProperty ( "Text" )]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue ( IServiceProvider serviceProvider )
        {
            // Null text gives an empty string without a lookup.
            if ( this.Text == null )
                return "";

            ResourceManager resxId = new ResourceManager ( typeof ( AppResources ) );
            // A missing key shows as "#Key", so untranslated text stays visible instead of blank.
            string result = resxId.GetString ( this.Text, AppResources.Culture ) ?? $"#{this.Text}";

            return result;
        }
    }
}
