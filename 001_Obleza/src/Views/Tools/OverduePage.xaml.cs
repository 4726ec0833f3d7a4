/*
 * Page whose layout is built in the constructor or loaded from XAML at runtime; nested closures
 * route data template requests back to the page.
 */
using Xamarin.Essentials;
using Obleza.Helpers;
using Obleza.Resources;
using Obleza.ViewModels;
using Shiny;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tools
{
    public partial class OverduePage : InitializableContentPage
    {
        private CollectionView transactionsCollectionView;

        public OverduePage()
        {
            // Builds the layout (the generated code in OverduePage.Layout); named elements stay null until this runs.
            InitializeComponent();
        }

        private void __InitComponentRuntime()
        {
            // Parses the XAML tied to the OverduePage type and applies it to this instance.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(OverduePage));
        }

        /// <summary>
        /// Template loads call back into root, so root must be set first.
        /// </summary>
        private sealed class ItemTemplateClosure
        {
            internal object[] parentValues;
            internal OverduePage root;

            internal object LoadDataTemplate() => root.CreateOverdueItemView();
        }

        /// <summary>
        /// Routes group-header template requests to the page's LoadDataTemplate.
        /// </summary>
        private sealed class GroupHeaderTemplateClosure
        {
            internal object[] parentValues;
            internal OverduePage root;

            internal object LoadDataTemplate() => root.LoadDataTemplate();
        }
    }
}
