/*
 * Lets a CurrencyEntry accept digits, a minus sign and both '.' and ','. Whichever of the two is
 * not the locale's decimal separator is then rewritten into it, so either key gives a usable
 * decimal.
 */
using Android.Content;
using Obleza.CustomControls;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using EntryRenderer = Xamarin.Forms.Platform.Android.EntryRenderer;

[assembly: ExportRenderer(typeof(CurrencyEntry), typeof(Obleza.Droid.Renderers.CurrencyEntryRenderer))]
namespace Obleza.Droid.Renderers
{
    class CurrencyEntryRenderer : EntryRenderer
    {
        char decimalSeparator;
        char nonDecimalSeparator;
        CurrencyEntry Entry;

        public CurrencyEntryRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Entry = this.Element as CurrencyEntry;
                decimalSeparator = ',';
                nonDecimalSeparator = '.';
                // Comma and period are the defaults. When ICU symbols are available, the decimal
                // separator comes from the current locale, and the other of the two characters
                // becomes the one to replace.
                if (Android.Icu.Text.DecimalFormatSymbols.Instance != null)
                {
                    decimalSeparator = Android.Icu.Text.DecimalFormatSymbols.Instance.DecimalSeparator;
                    nonDecimalSeparator = decimalSeparator == ',' ? '.' : ',';
                }

                Control.KeyListener = Android.Text.Method.DigitsKeyListener.GetInstance("-0123456789" + decimalSeparator + nonDecimalSeparator);
                Control.TextChanged += OnTextChanged;
            }
        }

        void OnTextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (Entry != null && !String.IsNullOrEmpty(Entry.Text))
            {
                // With a comma locale, typing 1.5 leaves Entry.Text as 1,5. Text without the other
                // separator is assigned back unchanged.
                Entry.Text = Entry.Text.Replace(nonDecimalSeparator, decimalSeparator);
            }
        }
    }
}
