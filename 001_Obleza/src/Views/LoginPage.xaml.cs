/*
 * Code-behind for the login page; its constructor only loads the compiled XAML layout through
 * InitializeComponent.
 */
using Obleza.Helpers;
using Obleza.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views
{
    [XamlCompilation ( XamlCompilationOptions.Compile )]
    public partial class LoginPage : InitializableContentPage
    {
        public LoginPage ( )
        {
            this.InitializeComponent ( );
        }
    }
}
