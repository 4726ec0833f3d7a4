/*
 * Code-behind for a XAML resource dictionary that is compiled ahead of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Styles
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendar : ResourceDictionary
    {
        public Calendar()
        {
            // Loads the resources declared in XAML into this dictionary.
            InitializeComponent();
        }
    }
}
