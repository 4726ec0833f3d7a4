/*
 * Checks a fresh start with no password. The shell's first content is the login page, yet the
 * current page is balances. Both database files exist in the harness data folder, and the welcome
 * flag is on both in GlobalData and in the balances view model.
 */
using System.IO;
using System.Threading.Tasks;
using Obleza.Contracts;
using Obleza.Helpers;
using Obleza.ViewModels.Tabs;
using Obleza.Views;
using Obleza.Views.Tabs;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task TheAppOpensOnLoginAndWithoutPasswordGoesOnToBalancesWithItsDataAndTheWelcome()
        {
            await using var app = await new AppHarness().Start();

            Assert.IsType<LoginPage>(((IShellContentController)app.Shell.Items[0].Items[0].Items[0]).Page);
            Assert.IsType<BalancesPage>(app.CurrentPage);
            Assert.True(File.Exists(Path.Combine(app.DataFolder, Constants.LocalDBName)));
            Assert.True(File.Exists(Path.Combine(app.DataFolder, Constants.LocalImageDBName)));
            Assert.True(GlobalData.IsWelcomeActive);
            Assert.True(((BalancesViewModel)app.CurrentPage.BindingContext).IsWelcomeActive);
        }
    }
}
