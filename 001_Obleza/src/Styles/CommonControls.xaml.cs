/*
 * Code-behind of the CommonControls resource dictionary; its constructor loads the dictionary's
 * XAML resources.
 */
using Xamarin.Forms;

namespace Obleza.Styles
{
    public partial class CommonControls : ResourceDictionary
    {
        public CommonControls()
        {
            InitializeComponent();
        }
    }
}
