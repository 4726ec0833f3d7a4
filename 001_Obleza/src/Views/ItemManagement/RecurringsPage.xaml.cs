using Obleza.Helpers;

namespace Obleza.Views.ItemManagement
{
    public partial class RecurringsPage: InitializableContentPage
    {
        #region Constructor
        public RecurringsPage()
        {
            // InitializeComponent must run first, because it creates the XAML-named
            // recurringsCollectionView; setting its templates beforehand would hit a null
            // reference.
            InitializeComponent();
            recurringsCollectionView.ItemTemplate = LoadDataTemplate;
            recurringsCollectionView.GroupHeaderTemplate = CreateGroupHeaderTemplate();
        }
        #endregion
    }
}
