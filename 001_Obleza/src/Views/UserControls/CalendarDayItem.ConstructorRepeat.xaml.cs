/*
 * Constructs the calendar day cell; InitializeComponent builds its frame, layout and bindings, so
 * it runs before anything else.
 */
using Obleza.CustomControls;
using Obleza.Models;
using Obleza.Services;
using Privivan.ExtensionMethods.String;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.UserControls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarDayItem : ContentView
    {
        public CalendarDayItem()
        {
            InitializeComponent();
        }
    }
}
