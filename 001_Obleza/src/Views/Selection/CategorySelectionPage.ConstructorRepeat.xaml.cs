/*
 * Constructs the page and builds its XAML-defined layout through InitializeComponent.
 */
using Xamarin.Forms;

namespace Obleza.Views.Selection
{
    public partial class CategorySelectionPage : Helpers.InitializableContentPage
    {
        #region Constructor
        public CategorySelectionPage()
        {
            // Named XAML elements stay null until this call assigns them.
            InitializeComponent();
        }
        #endregion
    }
}
