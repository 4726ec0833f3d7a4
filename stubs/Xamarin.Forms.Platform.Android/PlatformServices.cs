// Stand-in for Xamarin.Forms.Platform.Android (the Android platform services): as on the device,
// BeginInvokeOnMainThread posts to the main looper and timers call back on it (with no main looper,
// actions run at once); the timers of an app that was replaced stop; no animation ticks; platform
// Android.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    class PlatformServices : IPlatformServices
    {
        static readonly HttpClient http = new HttpClient();
        static readonly HashSet<Timer> timers = new HashSet<Timer>();
        readonly global::Android.OS.Looper main = global::Android.OS.Looper.MainLooper;

        public bool IsInvokeRequired
        {
            get { return main != null && !main.IsCurrentThread; }
        }

        public OSAppTheme RequestedTheme
        {
            // The theme is fixed to Light in this stub; the Android platform reports the device's
            // light or dark mode instead.
            get { return OSAppTheme.Light; }
        }

        public string RuntimePlatform
        {
            get { return Device.Android; }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            if (main != null)
            {
                main.Post(action);
            }
            else
            {
                action();
            }
        }

        public Ticker CreateTicker()
        {
            return new DisabledTicker();
        }

        /// <summary>
        /// As on the device, the app's assemblies are all loaded: those the loaded ones reference are
        /// loaded first, so their XAML namespaces and dependencies are found.
        /// </summary>
        public Assembly[] GetAssemblies()
        {
            var pending = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            var seen = new HashSet<string>();
            while (pending.Count > 0)
            {
                foreach (var reference in pending.Dequeue().GetReferencedAssemblies())
                {
                    if (seen.Add(reference.FullName) && !reference.Name.StartsWith("System") && !reference.Name.StartsWith("Microsoft.") && reference.Name != "netstandard" && reference.Name != "mscorlib")
                    {
                        try
                        {
                            pending.Enqueue(Assembly.Load(reference));
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            }
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                default:
                    return 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return http.GetStreamAsync(uri, cancellationToken);
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStorage();
        }

        public void OpenUriAction(Uri uri)
        {
            // The URI is only written to the console here, whereas Xamarin.Forms on Android hands
            // it to another app to open.
            Console.WriteLine("OPEN URI: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => BeginInvokeOnMainThread(() =>
            {
                var again = false;
                if (Device.PlatformServices == this)
                {
                    try
                    {
                        again = callback();
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine("Timer callback failed: " + ex);
                    }
                }
                lock (timers)
                {
                    if (again && timers.Contains(timer))
                    {
                        timer.Change(interval, Timeout.InfiniteTimeSpan);
                        return;
                    }
                    timers.Remove(timer);
                }
                timer.Dispose();
            }));
            lock (timers)
            {
                timers.Add(timer);
            }
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication()
        {
            Console.WriteLine("QUIT requested");
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Every view measures as 0 x 0 in this stub; on Android the size comes from measuring
            // the native view.
            return new SizeRequest(new Size(0, 0));
        }

        class DisabledTicker : Ticker
        {
            public override bool SystemEnabled
            {
                get { return false; }
            }

            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }
    }
}
