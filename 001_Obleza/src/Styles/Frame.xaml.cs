/*
 * Code-behind of the Frame resource dictionary; its constructor loads the dictionary's XAML
 * resources.
 */
using Xamarin.Forms;

namespace Obleza.Styles
{
    public partial class Frame : ResourceDictionary
    {
        public Frame()
        {
            InitializeComponent();
        }
    }
}
