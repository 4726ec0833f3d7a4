using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Obleza.Contracts.Interfaces;
using Obleza.Contracts.Interfaces.Services;
using Obleza.Helpers;
using Shiny.Jobs;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Obleza.Tests
{
    /// <summary>
    /// Starts the app as the launcher does, in a fresh data folder, and drives it as a user would.
    /// </summary>
    public sealed class AppHarness : IAsyncDisposable
    {
        readonly List<Exception> uncaught = new List<Exception>();

        public string DataFolder { get; }

        /// <summary>
        /// A new install, or the install that kept its data in the given folder.
        /// </summary>
        public AppHarness(string dataFolder = null, string drive = null)
        {
            DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "obleza-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataFolder);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataFolder);
            Environment.SetEnvironmentVariable("OBLEZA_ONEDRIVE_DIR", drive ?? Path.Combine(DataFolder, "drive"));
            // On the device MyDocuments is the app's own files folder.
            Directory.CreateDirectory(Path.Combine(DataFolder, "Documents"));
            Environment.SetEnvironmentVariable("HOME", DataFolder);
            // The storage service keeps the paths of the data folder it was made in.
            DependencyService.Register<IStorageService, Droid.Services.StorageService>();
            ResetStatics(typeof(GlobalData));
            // The pages of an earlier app stay subscribed to the app's messages: drop them.
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            NoRendererPlatform.Alerts.Clear();
            NoRendererPlatform.AlertHandler = NoRendererPlatform.DefaultAlertHandler;
            // On the device an exception that nothing catches on the main thread ends the app.
            Android.OS.Looper.MainLooper.UncaughtException += OnUncaught;
        }

        void OnUncaught(Exception exception)
        {
            lock (uncaught)
            {
                uncaught.Add(exception);
            }
        }

        public Shell Shell => Shell.Current;

        public Page CurrentPage => Shell.Current?.CurrentPage;

        /// <summary>
        /// Starts the app the way the launcher does and waits for the first page to show.
        /// </summary>
        public async Task<AppHarness> Start()
        {
            Android.App.Launcher.Start(typeof(Droid.MainActivity).Assembly);
            await WaitFor(() => CurrentPage != null);
            // With a password the app stays on the login page; else it opens on the balances tab,
            // which sets up the app's data on its first showing. The test goes on once it has loaded.
            var onLogin = Services.SettingsService.IsPasswordSet;
            await WaitFor(() => (onLogin || GlobalData.IsInitialized) && !(CurrentPage?.BindingContext is IInitializableViewModel vm && vm.IsBusy));
            return this;
        }

        /// <summary>
        /// Goes to a Shell route and waits until its page's view model has initialised.
        /// </summary>
        public async Task<TViewModel> GoTo<TViewModel>(string route) where TViewModel : class
        {
            await Shell.Current.GoToAsync(route);
            return await ViewModel<TViewModel>();
        }

        public async Task<TViewModel> ViewModel<TViewModel>() where TViewModel : class
        {
            await WaitFor(() => CurrentPage?.BindingContext is TViewModel vm && !((dynamic)vm).IsBusy);
            return (TViewModel)CurrentPage.BindingContext;
        }

        /// <summary>
        /// Runs what a tap runs and waits for the task behind the command.
        /// </summary>
        public static async Task Run(ICommand command, object parameter = null)
        {
            // AsyncCommand is an AsyncCommand<object>: both run their task through ExecuteAsync.
            var executeAsync = command.GetType().GetMethod("ExecuteAsync");
            if (executeAsync != null)
            {
                await (Task)executeAsync.Invoke(command, new[] { parameter });
            }
            else
            {
                command.Execute(parameter);
            }
        }

        /// <summary>
        /// The rows the platform has built for the items views on the page, once the app has settled.
        /// </summary>
        public static async Task<List<View>> Rows(Element page)
        {
            await WaitForIdle();
            return Descendants(page).OfType<ItemsView>().SelectMany(v => ((IElementController)v).LogicalChildren).OfType<View>().ToList();
        }

        /// <summary>
        /// Taps a row where it runs the given command (anywhere, when none is given): runs what its
        /// tap gesture runs, with the parameter the row binds, and waits for it.
        /// </summary>
        public static Task Tap(View row, ICommand command = null)
        {
            var tap = Descendants(row).OfType<View>().SelectMany(v => v.GestureRecognizers).OfType<TapGestureRecognizer>()
                .First(t => command == null ? t.Command != null : t.Command == command);
            return Run(tap.Command, tap.CommandParameter);
        }

        public static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren.SelectMany(Descendants))
            {
                yield return child;
            }
        }

        /// <summary>
        /// Answers the next alerts with the given choice.
        /// </summary>
        public void AnswerAlerts(bool accept)
        {
            NoRendererPlatform.AlertHandler = alert => accept;
        }

        public static async Task WaitFor(Func<bool> condition, int timeoutMs = 10000)
        {
            var start = DateTime.UtcNow;
            while (!condition())
            {
                if ((DateTime.UtcNow - start).TotalMilliseconds > timeoutMs)
                {
                    throw new TimeoutException("The app did not get there in time.");
                }
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// Waits until the app has settled: nothing queued on its main thread and no handler
        /// (async void) still running there.
        /// </summary>
        public static Task WaitForIdle(int timeoutMs = 10000)
        {
            return WaitFor(() => Android.OS.Looper.MainLooper.IsIdle, timeoutMs);
        }

        public async ValueTask DisposeAsync()
        {
            // Work a tap started in the background ends before the app closes its databases; an
            // app that does not settle is closed all the same.
            try
            {
                await WaitForIdle();
            }
            catch (TimeoutException)
            {
            }
            Android.App.Launcher.Stop();
            if (GlobalData.DatabaseService != null)
            {
                await GlobalData.DatabaseService.Close();
            }
            if (GlobalData.ImageDatabaseService != null)
            {
                await GlobalData.ImageDatabaseService.Close();
            }
            (App.ScheduleService as JobManager)?.CancelAll();
            ResetStatics(typeof(GlobalData));
            // The view models of this run stay subscribed to the app's messages: the next run is another app.
            typeof(MessagingCenter).GetMethod("ClearSubscribers", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Android.OS.Looper.MainLooper.UncaughtException -= OnUncaught;
            if (uncaught.Count > 0)
            {
                throw new AggregateException("The app threw on its main thread.", uncaught);
            }
        }

        static void ResetStatics(Type type)
        {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
    }
}
