/*
 * Wraps a CurrencyEntry in a view and picks one culture when constructed, either the current UI
 * culture or one named in settings. The other properties derive the currency symbol and which side
 * it appears on from that culture.
 */
using System.Globalization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Obleza.Services;

namespace Obleza.CustomControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CurrencyEntryView : ContentView
    {
        #region Fields

        /// <summary>
        /// Assigned once in the constructor, before InitializeComponent, so anything the XAML reads
        /// from the derived properties already sees it.
        /// </summary>
        private CultureInfo _cultureInfo;

        #endregion

        #region Dependency Properties R/W

        //Text
        public static readonly BindableProperty TextProperty =
        BindableProperty.Create("Text",
            typeof(string),
            typeof(CurrencyEntryView),
            string.Empty);

        public string Text
        {
            get => ((string)GetValue(TextProperty))?.ToString();
            set => SetValue(TextProperty, value);
        }

        //CurrencySymbol
        public string CurrencySymbol
        {
            get => _cultureInfo != null ? _cultureInfo.NumberFormat.CurrencySymbol : string.Empty;
        }

        //CustomEntry
        public CurrencyEntry InternalEntry
        {
            get => customEntry;
            set => customEntry = value;
        }

        #endregion

        #region Dependency Properties Read

        //IsLeftSymbolVisible
        public bool IsLeftSymbolVisible => _cultureInfo != null ? (_cultureInfo.NumberFormat.CurrencyPositivePattern == 0 || _cultureInfo.NumberFormat.CurrencyPositivePattern == 2) : false;

        //IsRightSymbolVisible
        public bool IsRightSymbolVisible => _cultureInfo != null ? (_cultureInfo.NumberFormat.CurrencyPositivePattern != 0 && _cultureInfo.NumberFormat.CurrencyPositivePattern != 2) : false;

        #endregion

        #region Constructor

        public CurrencyEntryView()
        {
            if (SettingsService.UseLocalCurrency)
            {
                _cultureInfo = CultureInfo.CurrentUICulture;
            }
            else
            {
                try
                {
                    // An unknown or null name makes the CultureInfo constructor throw, which falls
                    // back to the UI culture.
                    _cultureInfo = new CultureInfo(SettingsService.CustomCurrencyName);
                }
                catch
                {
                    _cultureInfo = CultureInfo.CurrentUICulture;
                }
            }

            InitializeComponent();
        }

        #endregion
    }
}
