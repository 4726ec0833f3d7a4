/*
 * Code-behind of the Entry resource dictionary; its constructor loads the dictionary's XAML
 * resources.
 */
using Xamarin.Forms;

namespace Obleza.Styles
{
    public partial class Entry : ResourceDictionary
    {
        public Entry()
        {
            InitializeComponent();
        }
    }
}
