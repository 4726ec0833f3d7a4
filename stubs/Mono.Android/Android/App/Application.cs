// Stand-in for Mono.Android (Android.App.Application): the application context of the app whose
// activity runs in this process.
using System.Reflection;
using Android.Content;

namespace Android.App
{
    public class Application : Context
    {
        static readonly Context context = new Application();

        internal static Assembly HeadAssembly { get; set; }

        public static Context Context
        {
            get { return context; }
        }
    }
}
