/*
 * Drives the settings and login screens end to end through AppHarness: setting, clearing and
 * replacing a password, logging in by password or fingerprint, recovering the password from its
 * answer, picking a currency and switching the theme. Each test builds its own harness and
 * disposes of it with await using. Tests that need the login page first seed SettingsService
 * through WithPassword before Start. Navigation is checked against the shell's location string,
 * and UI changes that land later are awaited with AppHarness.WaitFor rather than asserted at once.
 * The fingerprint sensor exists only while the OBLEZA_FINGERPRINT variable is set, which
 * WithSensor does for the length of one test.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Obleza.Behaviors;
using Obleza.Contracts.Enums;
using Obleza.Helpers;
using Obleza.Services;
using Obleza.ViewModels;
using Obleza.ViewModels.ItemEdition;
using Obleza.ViewModels.Tools;
using Obleza.Views.ItemEdition;
using Xamarin.Forms;
using Xunit;

namespace Obleza.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Matches on a substring of the shell's location, so a route name also matches when it
        /// sits inside a longer nested location.
        /// </summary>
        static bool At(AppHarness app, string route)
        {
            return app.Shell.CurrentState.Location.OriginalString.Contains(route);
        }

        /// <summary>
        /// Used after Start by tests that begin without a password and then need the database, for
        /// example to reach the settings page from balances.
        /// </summary>
        static async Task AtBalances(AppHarness app)
        {
            await AppHarness.WaitFor(() => At(app, "BalancesPage"));
            // The Balances tab opens the databases; while its view is not built they are opened here.
            if (app.CurrentPage.BindingContext == null)
            {
                await GlobalData.InitializeCore();
            }
            // This wait covers both paths, whether the balances page or the call above creates the
            // database service.
            await AppHarness.WaitFor(() => GlobalData.DatabaseService != null);
        }

        /// <summary>
        /// The harness is constructed before these values are written, and Start runs afterwards.
        /// Question "Pet?" and answer "Rex" are the values the recovery tests read back.
        /// </summary>
        static AppHarness WithPassword(string password = "1234")
        {
            var app = new AppHarness();
            SettingsService.Password = password;
            SettingsService.Question = "Pet?";
            SettingsService.Answer = "Rex";
            SettingsService.IsPasswordSet = true;
            return app;
        }

        /// <summary>
        /// The variable is cleared in finally, so a failing test does not leave the sensor on for
        /// later tests in the same process.
        /// </summary>
        static async Task WithSensor(Func<Task> test)
        {
            Environment.SetEnvironmentVariable("OBLEZA_FINGERPRINT", "1");
            try
            {
                await test();
            }
            finally
            {
                Environment.SetEnvironmentVariable("OBLEZA_FINGERPRINT", null);
            }
        }

        /// <summary>
        /// Turning the switch on does not store a password by itself; it opens the password edition
        /// page, whose view model is returned once that page is current.
        /// </summary>
        static async Task<PasswordEditionViewModel> SwitchPasswordOn(AppHarness app, SettingsViewModel settings)
        {
            settings.IsPasswordSet = true;
            await AppHarness.WaitFor(() => app.CurrentPage is PasswordEditionPage);
            return await app.ViewModel<PasswordEditionViewModel>();
        }

        /// <summary>
        /// Fills both password fields with the same value so the repeat check passes. After saving
        /// it waits until the settings view model is current again, so the caller can go on from
        /// the settings page.
        /// </summary>
        static async Task SavePassword(AppHarness app, SettingsViewModel settings, string password, string question, string answer)
        {
            var edition = await SwitchPasswordOn(app, settings);
            edition.Password = password;
            edition.PasswordBis = password;
            edition.Question = question;
            edition.Answer = answer;
            await AppHarness.Run(edition.SaveCommand);
            await app.ViewModel<SettingsViewModel>();
        }

        [Fact]
        public async Task J1_SetChangeAndRemoveThePassword()
        {
            await using var app = await new AppHarness().Start();
            await AtBalances(app);
            var settings = await app.GoTo<SettingsViewModel>("SettingsPage");

            await SavePassword(app, settings, "1234", "Pet?", "Rex");
            Assert.True(settings.IsPasswordSet);
            Assert.True(SettingsService.IsPasswordSet);
            Assert.Equal(("1234", "Pet?", "Rex"), (SettingsService.Password, SettingsService.Question, SettingsService.Answer));

            // Switching off takes effect at once without another page: the flag drops and
            // password, question and answer are all emptied.
            settings.IsPasswordSet = false;
            Assert.False(SettingsService.IsPasswordSet);
            Assert.Equal(("", "", ""), (SettingsService.Password, SettingsService.Question, SettingsService.Answer));

            // A new password can be set after removal, and it replaces all three stored values.
            await SavePassword(app, settings, "5678", "City?", "Oslo");
            Assert.True(SettingsService.IsPasswordSet);
            Assert.Equal(("5678", "City?", "Oslo"), (SettingsService.Password, SettingsService.Question, SettingsService.Answer));
        }

        [Fact]
        public async Task J2_StartWithPasswordLetsInOnlyWhenItMatches()
        {
            await using var app = await WithPassword().Start();
            var login = await app.ViewModel<LoginViewModel>();

            // "12345" only adds a character to the stored "1234" and is still refused. The
            // incorrect flag is raised and the shell stays on login.
            login.Password = "12345";
            await AppHarness.Run(login.LoginCommand);
            Assert.True(login.IsIncorrectPassword);
            Assert.True(At(app, "LoginPage"));

            login.Password = "1234";
            await AppHarness.Run(login.LoginCommand);
            await AppHarness.WaitFor(() => At(app, "BalancesPage"));
        }

        [Fact]
        public Task J3_FingerprintLogsInAndIsEnabledInSettings() => WithSensor(async () =>
        {
            await using var app = await WithPassword().Start();
            var login = await app.ViewModel<LoginViewModel>();
            Assert.True(login.IsFingerPrintAvailable);
            Assert.True(At(app, "LoginPage"));

            // Fingerprint login needs no password and reaches balances.
            await AppHarness.Run(login.FingerprintLoginCommand);
            await AtBalances(app);

            var settings = await app.GoTo<SettingsViewModel>("SettingsPage");
            Assert.True(settings.IsFingerprintEnabled);
            // Setting this view model property is expected to write through to
            // SettingsService.IsFingerprintEnabled straight away.
            settings.IsFingerPrintSet = true;
            Assert.True(SettingsService.IsFingerprintEnabled);
        });

        [Fact]
        public async Task J4_TheRightAnswerRecoversThePassword()
        {
            await using var app = await WithPassword("s3cret").Start();
            var login = await app.ViewModel<LoginViewModel>();

            // Recovery shows the stored question, and the matching answer reveals the stored
            // password "s3cret".
            await AppHarness.Run(login.ShowRecoveryCommand);
            Assert.True(login.IsRecoveryVisible);
            Assert.Equal("Pet?", login.Question);

            login.Answer = "Rex";
            await AppHarness.Run(login.RecoverCommand);
            Assert.True(login.ShowRecoveryPassword);
            Assert.Equal("s3cret", login.RecoveryPassword);
        }

        [Fact]
        public async Task J34_ChosenCurrencyFormatsTheAmounts()
        {
            await using var app = await new AppHarness().Start();
            await AtBalances(app);
            var settings = await app.GoTo<SettingsViewModel>("SettingsPage");

            // With the local currency off, a custom currency can be chosen. Choosing the entry
            // whose name starts with "JPY" stores a culture name in
            // SettingsService.CustomCurrencyName.
            settings.IsUseLocalCurrencySet = false;
            settings.SelectedCurrency = settings.Currencies.First(c => c.Name.StartsWith("JPY"));

            var culture = new CultureInfo(SettingsService.CustomCurrencyName);
            Assert.Equal("JPY", new RegionInfo(culture.Name).ISOCurrencySymbol);
            // The app-wide converter is given InvariantCulture, yet its output must equal 1234.5
            // formatted with "C" in the chosen culture. So it formats with the stored currency
            // culture rather than the culture passed in.
            Application.Current.Resources.TryGetValue("CurrencyConverter", out var converter);
            var shown = ((IValueConverter)converter).Convert(1234.5, typeof(string), null, CultureInfo.InvariantCulture);
            Assert.Equal(1234.5.ToString("C", culture), shown);
            Assert.Contains(culture.NumberFormat.CurrencySymbol, (string)shown);
        }

        [Fact]
        public async Task J35_StoredThemeAppliesAtStartAndSettingsTogglesIt()
        {
            var app = new AppHarness();
            // The theme is stored before Start so that startup itself must apply it.
            SettingsService.ThemeOption = Theme.Dark;
            await using var _ = await app.Start();
            Assert.Equal(OSAppTheme.Dark, Application.Current.RequestedTheme);
            await AtBalances(app);

            var settings = await app.GoTo<SettingsViewModel>("SettingsPage");
            Application.Current.Resources.TryGetValue("PageBackground_Dark", out var dark);
            Application.Current.Resources.TryGetValue("PageBackground_Light", out var light);
            Assert.Equal(dark, app.CurrentPage.BackgroundColor);

            // The toggle changes the requested theme at once and persists Theme.Light, while the
            // page colours follow later.
            await AppHarness.Run(settings.ToggleThemeCommand);
            Assert.Equal(OSAppTheme.Light, Application.Current.RequestedTheme);
            // The theme's colours are set again on the main thread's next turn.
            await AppHarness.WaitFor(() => light.Equals(app.CurrentPage.BackgroundColor));
            Assert.Equal(light, app.CurrentPage.BackgroundColor);
            Assert.Equal(Theme.Light, SettingsService.ThemeOption);
        }

        [Fact]
        public async Task PasswordEditionRejectsMismatchAndMissingRecoveryAndCancelLeavesNoPassword()
        {
            await using var app = await new AppHarness().Start();
            await AtBalances(app);
            var settings = await app.GoTo<SettingsViewModel>("SettingsPage");
            var edition = await SwitchPasswordOn(app, settings);

            // Reaches the fields by casting down the page tree: a Grid whose first child is a
            // ScrollView holding a StackLayout. The repeat entry is found by its validation
            // behavior bound to PasswordBis. This cast chain breaks if that layout changes.
            var fields = (StackLayout)((ScrollView)((Grid)((ContentPage)app.CurrentPage).Content).Children[0]).Content;
            var repeat = fields.Children.OfType<Entry>().Single(e => e.Behaviors.OfType<EntryValidationBehavior>().Any(b => b.PropertyName == "PasswordBis"));
            Application.Current.Resources.TryGetValue("ErrorTextColor_Light", out var errorColor);

            // A mismatched repeat together with an empty question and answer gives three errors,
            // turns the repeat entry to the error colour and disables save.
            edition.Password = "1234";
            edition.PasswordBis = "1243";
            Assert.Equal(errorColor, repeat.TextColor);
            Assert.NotEqual("", edition.PasswordBisErrors);
            Assert.NotEqual("", edition.QuestionErrors);
            Assert.NotEqual("", edition.AnswerErrors);
            Assert.False(edition.SaveCommand.CanExecute(null));

            // Once the repeat matches and the recovery fields are filled, the error colour goes
            // and save is enabled.
            edition.PasswordBis = "1234";
            edition.Question = "Pet?";
            edition.Answer = "Rex";
            Assert.NotEqual(errorColor, repeat.TextColor);
            Assert.True(edition.SaveCommand.CanExecute(null));

            // Cancelling, even with valid fields, returns to settings with the switch off and no
            // password stored.
            await AppHarness.Run(edition.CancelCommand);
            settings = await app.ViewModel<SettingsViewModel>();
            Assert.False(settings.IsPasswordSet);
            Assert.False(SettingsService.IsPasswordSet);
            Assert.Equal("", SettingsService.Password);
        }

        [Fact]
        public async Task LoginRulesWrongAnswerShowsNoPasswordAndNoSensorNoFingerprint()
        {
            await using var app = await WithPassword().Start();
            var login = await app.ViewModel<LoginViewModel>();
            // Without the sensor variable, fingerprint login is unavailable and its command leaves
            // the login page current.
            Assert.False(login.IsFingerPrintAvailable);

            await AppHarness.Run(login.FingerprintLoginCommand);
            Assert.True(At(app, "LoginPage"));

            await AppHarness.Run(login.ShowRecoveryCommand);
            // "rex" differs from the stored "Rex" only by case and is expected to be rejected,
            // with no password shown.
            login.Answer = "rex";
            await AppHarness.Run(login.RecoverCommand);
            Assert.True(login.IsIncorrectAnswer);
            Assert.False(login.ShowRecoveryPassword);
        }

        [Fact]
        public Task FingerprintEnabledLogsInAtStart() => WithSensor(async () =>
        {
            // With a password and fingerprint both stored before Start, the app is expected to
            // reach balances without any login command being run.
            var app = WithPassword();
            SettingsService.IsFingerprintEnabled = true;
            await using var _ = await app.Start();
            await AppHarness.WaitFor(() => At(app, "BalancesPage"));
        });
    }
}
