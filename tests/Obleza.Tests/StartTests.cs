using System.Threading.Tasks;
using Obleza.Views;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task TheAppOpensOnLoginAndWithoutPasswordGoesToBalances()
        {
            using var app = await new AppHarness().Start();

            var login = ((IShellContentController)app.Shell.Items[0].Items[0].Items[0]).Page;
            Assert.IsType<LoginPage>(login);
            await AppHarness.WaitFor(() => app.Shell.CurrentState.Location.OriginalString.Contains("BalancesPage"));
        }
    }
}
