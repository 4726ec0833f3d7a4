/*
 * Code-behind of the Picker resource dictionary; its constructor loads the dictionary's XAML
 * resources.
 */
using Xamarin.Forms;

namespace Obleza.Styles
{
    public partial class Picker : ResourceDictionary
    {
        public Picker()
        {
            InitializeComponent();
        }
    }
}
