/*
 * Code-behind page whose constructor only loads the XAML-declared layout.
 */
using Obleza.Helpers;

namespace Obleza.Views.ItemManagement
{
    public partial class CategoryImagesPage : InitializableContentPage
    {
        public CategoryImagesPage()
        {
            InitializeComponent();
        }
    }
}
