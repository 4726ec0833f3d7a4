/*
 * Gives the page a constructor that takes a NotifyingChildItemViewModel, passes it to the
 * InitializableContentPage base, and then loads the compiled XAML layout.
 */
using Obleza.Controls;
using Obleza.Helpers;
using Obleza.ViewModels.Item_Management;
using static Obleza.Helpers.ApplicationService;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemManagement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoryImagesPage : InitializableContentPage
    {
        /// <summary>
        /// C# runs the base constructor first, so InitializeComponent builds the XAML elements only
        /// after the base has received manager.
        /// </summary>
        public CategoryImagesPage(NotifyingChildItemViewModel manager) : base(manager) => InitializeComponent();
    }
}
