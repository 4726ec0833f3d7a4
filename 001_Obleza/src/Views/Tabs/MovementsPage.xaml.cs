/*
 * Loads the page's XAML layout, then sets the movements list's date group headers and item
 * template in code.
 */
using Obleza.Helpers;
using Xamarin.Forms;

namespace Obleza.Views.Tabs
{
    public partial class MovementsPage : InitializableContentPage
    {
        public MovementsPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the named collection view field is
            // null until the XAML loads.
            movementsCollectionView.GroupHeaderTemplate = CreateDateHeaderTemplate();
            movementsCollectionView.ItemTemplate = new DataTemplate(LoadDataTemplate);
        }
    }
}
