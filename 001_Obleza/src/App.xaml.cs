using System;
using System.Net.Http;
using System.Threading.Tasks;
using Obleza.Services;
using Obleza.Views;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Rags;
using Rags.Exceptions;
using Rags.Logging;
using Rags.Navigation.Xamarin;
using Rags.Theming.Xamarin;
using Serilog;
using Shiny;
using SQLite;
using Syncfusion.Licensing;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using IScheduleService = Shiny.Jobs.IJobManager;
using MainPage = Obleza.ApplicationShell;
using SetupPage = Obleza.ApplicationShell;

namespace Obleza
{
    public partial class App : Application
    {
        public static SetupManager SetupManager { get; } = new SetupManager();
        public static bool IsSetupDone => !Helpers.GlobalData.IsWelcomeActive;
        public static RagsContainer Container => RagsContainer.Default;
        public static INavigator Navigator { get; } = new XamarinNavigator();
        public static IScheduleService ScheduleService { get; set; }
        public static OneDriveConnectionService AuthenticationService => Helpers.GlobalData.OneDriveService;

        public App()
        {
            InitializeComponent();

            InitializeApp();

            // On Android the splash page and shell initialization start in the constructor, so
            // OnStart repeats them only when IsInitialize is still false.
            if (OsService.IsAndroid)
            {
                Log.Logger.ForCategory(LogCategory.App).Warning("We are starting the Main Page");
                MainPage = new SplashPage();
                new ApplicationShell().Initialize();
            }
        }
        
        #region Overrides of Application

        /// <summary>
        /// Startup event of the application.
        /// </summary>
        protected override void OnStart()
        {
            // IsInitialize is false until setup completes; the splash page is shown and shell
            // initialization runs again until it does.
            var initialized = App.SetupManager.GetConfiguration<bool>(nameof(App.SetupManager.IsInitialize));

            if (!initialized)
            {
                MainPage = new SplashPage();
                new ApplicationShell().Initialize();
            }

        }

        /// <summary>
        /// Sleep event of the application.
        /// </summary>
        protected override void OnSleep()
        {
            Log.Logger.ForCategory(LogCategory.App).Warning("Sleeping Main Page");
        }

        protected override void OnResume()
        {
            var initialized = App.SetupManager.GetConfiguration<bool>(nameof(App.SetupManager.IsInitialize));

            if (!initialized)
            {
                // The splash page is not replaced when it is already showing, so it is not rebuilt
                // on every resume.
                if(!(MainPage is SplashPage))
                    MainPage = new SplashPage();
                new ApplicationShell().Initialize();
            }else if (MainPage is SplashPage)
            {
                // Once initialized, a resume that still sits on the splash page continues to setup
                // if setup is not finished, otherwise to the main page as the new navigation root.
                if (!App.IsSetupDone)
                {
                    MainPage = new SetupPage();
                }
                else
                {
                    ((XamarinNavigator)App.Navigator).GoToRoot(new MainPage());
                }
            }
        }

        #endregion

      
        /// <summary>
        /// Force initialization of the application.
        /// </summary>
        private void InitializeApp()
        {
            SyncfusionLicenseProvider.RegisterLicense(
                "YOUR_SYNCFUSION_LICENSE_KEY");

            AppCenter.LogLevel = Microsoft.AppCenter.LogLevel.None;
            // Only the Android key has a value; the iOS entry is empty, so Analytics and Crashes
            // receive no platform secret there.
            AppCenter.Start("ios=, android=YOUR_APPCENTER_ANDROID_SECRET",
                typeof(Analytics), typeof(Crashes));

            // Returning false drops the crash report, so SQLite and HTTP request failures are
            // never sent to App Center; every other exception type is still reported.
            Crashes.ShouldProcessErrorReport += report =>
            {
                if (report.Exception is SQLiteException || report.Exception is HttpRequestException)
                {
                    return false;
                }

                return true;
            };


            // Note: be sure to keep the order with the main init of the app!
            BuildLogging();
            // Theming reads CurrentTheme through App.SetupManager, so the manager must be usable
            // here even though it is only registered in the container later in BuildSetupManager.
            BuildTheming();
            BuildAuthenticationService();
            BuildDbContext();
            
            BuildSetupManager();
            // ScheduleService must already be assigned before this call, because its current value
            // is registered as is.
            BuildSingletonInstances();

            // Check and setup the default currency
            check_default_currency();
        }

        /// <summary>
        /// Check if it is the fist time launch the app.
        /// </summary>
        private void check_default_currency()
        {
            var defaults = new DefaultProvider();
            var currencies =  defaults.GetCurrencies();

            // IsReload is set to true at the end of the first run, so the default currency is
            // applied only once and a format the user picked later is not overwritten on the next
            // start.
            if (!App.SetupManager.GetConfiguration<bool>(nameof(App.SetupManager.IsReload)))
            {
                // The first entry of the default provider's list becomes the active format, so
                // this assumes GetCurrencies returns at least one currency; an empty list throws
                // here during startup.
                var format = currencies[0];
                App.SetupManager.SetActiveCurrencyFormat(format);
                App.SetupManager.SetConfiguration<bool>(nameof(App.SetupManager.IsReload), true);

            }
            
        }

        /// <summary>
        /// Handle unhandled exception common error handler.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        internal static void HandleError(object sender, UnhandledExceptionEventArgs e)
        {
            // The "as" cast logs a null exception when the object is not an Exception, but the
            // cast below throws in that case.
            Log.Logger.ForCategory(LogCategory.Exception)
                .Fatal(e.ExceptionObject as Exception, "An unhandled exception occured");

            // Log the exception
            Crashes.TrackError((Exception) e.ExceptionObject);

        }

        /// <summary>
        /// Handle unobserved task exception common error handler.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        internal static void HandleTaskError(object sender, UnobservedTaskExceptionEventArgs e)
        {
            var exception = e.Exception;

            // Database closed exceptions are ignored
            if (exception.InnerException == null
                || !(exception.InnerException is InvalidOperationException)
                || (exception.InnerException.Message == null)
                || !(exception.InnerException.Message.Equals("The database connection is closed")))
            {
                Log.Logger.ForCategory(LogCategory.Exception).Fatal(e.Exception, "An unobserved task exception occured");

                // Log the exception
                Crashes.TrackError(e.Exception);
            }
        }
        
        /// <summary>
        /// Build an instance of a type that requires custom creation.
        /// </summary>
        /// <typeparam name="TInstanceType">The type of instance being built.</typeparam>
        /// <param name="factory">The factory that creates the instance upon request.</param>
        /// <returns>An instance of the type with its dependencies injected in.</returns>
        private TInstanceType BuildCustomInstance<TInstanceType>(Func<TInstanceType> factory) where TInstanceType : class
        {
            var instance = factory();
            // The factory's result is returned with its properties injected, and it is not
            // registered in the container here.
            return RagsInjector.InjectProperties(instance);
        }


        /// <summary>
        /// Builds and defines certain global or shared instances of objects.
        /// Note that the instances of objects are already defined globally as static fields of "App",
        /// This method registers those proper instances into the IoC container.
        /// </summary>
        private void BuildSingletonInstances()
        {
            // The SeriLog
            App.Container.RegisterInstance<ILogger>(Log.Logger);

            // The scheduler service
            App.Container.RegisterInstance<IScheduleService>(App.ScheduleService);

            // The assistant service
            App.Container.RegisterInstance<IAssistantService>(new AssistantService());

            // The file cache service
            App.Container.RegisterInstance<IFileCacheService>(new FileCacheService());

            // The file service
            App.Container.RegisterInstance<IFileService>(new FileService());
        }

        /// <summary>
        /// Builds the logging service to use throughout the app.
        /// Instantiates the logger for all app logging needs.
        /// </summary>
        private void BuildLogging()
        {
            // Setup Log category filters
            LogSetup.DefaultLoggingSetup<LogCategory>()
                .WithInformationForEverythingExcept(LogCategory.Model);

            // Set the unhandled exception handler
            LogSetup<LogCategory>.UnhandledExceptionHandler = HandleError;

            // Set the unhandled task exception handler
            LogSetup<LogCategory>.UnobservedTaskExceptionHandler = HandleTaskError;
        }

        /// <summary>
        /// Build the theming service to use throughout the app.
        /// This instantiates the theming service providing it with certain themes.
        /// </summary>
        private void BuildTheming()
        {
            #region Theme Setup

            // Themes are merged into the application's resource dictionaries, so App.Current must
            // already exist, which InitializeComponent in the constructor provides.
            var themeSetup = ApplicationTheming.BuildSetup(App.Current.Resources.MergedDictionaries)
                .WithTheme(new LightTheme())
                .WithTheme(new DarkTheme())
                .WithThemeResourceFileName("Themes/Theme.xaml")
                .WithInitialTheme(App.SetupManager.GetConfiguration<string>(nameof(App.SetupManager.CurrentTheme)));

            #endregion Theme Setup

            App.Container.RegisterInstance<IApplicationTheming>(themeSetup.Build());
        }

        /// <summary>
        /// Builds the authentication service to use throughout the app.
        /// Registers the authentication service instance.
        /// </summary>
        private void BuildAuthenticationService()
        {
            App.Container.RegisterInstance(App.AuthenticationService);
        }

        /// <summary>
        /// Builds the user defaults management service.
        /// This service manages all user goal app settings.
        /// </summary>
        private void BuildSetupManager()
        {
            App.Container.RegisterInstance(App.SetupManager);
        }

        /// <summary>
        /// Builds the accountant db context.
        /// </summary>
        private void BuildDbContext()
        {
            var context = DbContext.GetDbContext(DbContext.DbName);
            // The returned instance is discarded; only the injection performed on the context has
            // an effect.
            BuildCustomInstance(() => context);
        }
    }
}
