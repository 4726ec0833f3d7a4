using Xamarin.Essentials;
using Obleza.Controls;
using Obleza.Helpers;
using Obleza.Interfaces;
using Obleza.Resources;
using Obleza.ViewModels;
using Shiny;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tools
{
    public partial class OverduePage : InitializableContentPage
    {
        public OverduePage()
        {
            // Loads the XAML layout; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
