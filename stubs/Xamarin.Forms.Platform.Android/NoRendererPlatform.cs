// Stand-in for Xamarin.Forms.Platform.Android (the Android platform): a platform with no renderer.
// It installs the platform services, creates and enables the pages the app shows, builds the rows
// of their items views (ItemsViewRows), and answers alerts through AlertHandler.
using System;
using System.Collections.Generic;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Unlike the Android platform, this stub renders and draws nothing: shown pages are only
    /// marked enabled, and alerts raise no dialog but are recorded in Alerts and answered by
    /// AlertHandler.
    /// </summary>
    public static class NoRendererPlatform
    {
        const string AlertSignal = "Xamarin.SendAlert";

        static readonly object subscriber = new object();
        static readonly HashSet<Shell> hookedShells = new HashSet<Shell>();

        public static readonly List<AlertArguments> Alerts = new List<AlertArguments>();

        public static Func<AlertArguments, bool> AlertHandler = DefaultAlertHandler;

        /// <summary>
        /// Stands for a tap on the accept button whenever the alert has one: an alert with Accept
        /// "OK" gets true, and one with only a Cancel button gets false.
        /// </summary>
        public static bool DefaultAlertHandler(AlertArguments alert)
        {
            Console.WriteLine("ALERT: " + alert.Title + " / " + alert.Message);
            return alert.Accept != null;
        }

        internal static void Install()
        {
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();

            // Only the alert signal is subscribed, so action sheets and prompts, which the Android
            // platform shows as dialogs, are not answered here.
            MessagingCenter.Unsubscribe<Page, AlertArguments>(subscriber, AlertSignal);
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, AlertSignal, OnAlert);
        }

        internal static void Load(Application application)
        {
            Application.Current = application;
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Show(application.MainPage);
                }
            };
            application.DescendantAdded += (sender, e) =>
            {
                if (e.Element is Page page)
                {
                    Enable(page);
                }
            };
            Show(application.MainPage);
            application.SendStart();
        }

        static void Show(Page page)
        {
            if (page == null)
            {
                return;
            }
            Enable(page);
            if (page is Shell shell)
            {
                if (hookedShells.Add(shell))
                {
                    shell.Navigated += (sender, e) => ShowShell(shell);
                    var modals = 0;
                    shell.PropertyChanged += (sender, e) =>
                    {
                        if (e.PropertyName == nameof(Shell.CurrentState))
                        {
                            // As the Android platform does, the page that shows again when a modal
                            // page closes gets its Appearing.
                            if (shell.Navigation.ModalStack.Count < modals)
                            {
                                ((IPageController)shell.CurrentPage)?.SendAppearing();
                            }
                            modals = shell.Navigation.ModalStack.Count;
                            ShowShell(shell);
                        }
                    };
                }
                ShowShell(shell);
            }
            ShowStacks(page.Navigation);
        }

        static void ShowShell(Shell shell)
        {
            var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
            if (content != null)
            {
                Enable(((IShellContentController)content).GetOrCreateContent());
            }
            ShowStacks(shell.Navigation);
        }

        static void ShowStacks(INavigation navigation)
        {
            foreach (var page in navigation.NavigationStack)
            {
                if (page != null)
                {
                    Enable(page);
                }
            }
            foreach (var page in navigation.ModalStack)
            {
                if (page != null)
                {
                    Enable(page);
                }
            }
        }

        // A page shown is enabled, and its items views get their rows.
        static void Enable(Page page)
        {
            page.IsPlatformEnabled = true;
            ItemsViewRows.Show(page);
        }

        static void OnAlert(Page sender, AlertArguments alert)
        {
            lock (Alerts)
            {
                Alerts.Add(alert);
            }
            alert.SetResult(AlertHandler(alert));
        }
    }
}
