/*
 * Code-behind of the FontSize resource dictionary; its constructor loads the dictionary's XAML
 * resources.
 */
using Xamarin.Forms;

namespace Obleza.Styles
{
    public partial class FontSize : ResourceDictionary
    {
        public FontSize()
        {
            InitializeComponent();
        }
    }
}
