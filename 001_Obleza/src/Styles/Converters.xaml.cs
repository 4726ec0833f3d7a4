/*
 * Code-behind of the Converters resource dictionary; its constructor loads the dictionary's XAML
 * resources.
 */
using Xamarin.Forms;

namespace Obleza.Styles
{
    public partial class Converters : ResourceDictionary
    {
        public Converters()
        {
            InitializeComponent();
        }
    }
}
