/*
 * Code-behind of the Button resource dictionary; its constructor loads the dictionary's XAML
 * resources.
 */
using Xamarin.Forms;

namespace Obleza.Styles
{
    public partial class Button : ResourceDictionary
    {
        public Button()
        {
            InitializeComponent();
        }
    }
}
