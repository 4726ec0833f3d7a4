/*
 * Code-behind of the Labels resource dictionary; its constructor loads the dictionary's XAML
 * resources.
 */
using Xamarin.Forms;

namespace Obleza.Styles
{
    public partial class Labels : ResourceDictionary
    {
        public Labels()
        {
            InitializeComponent();
        }
    }
}
