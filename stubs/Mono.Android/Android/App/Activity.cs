// Stand-in for Mono.Android (Android.App.Activity): a screen of the app. The launcher calls its
// lifecycle methods in the order the Android OS does.
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : Context
    {
        Window window;

        public Activity()
        {
            Application.HeadAssembly = GetType().Assembly;
        }

        public Window Window
        {
            get
            {
                if (window == null)
                {
                    window = new Window();
                }
                return window;
            }
        }

        protected internal virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected internal virtual void OnStart()
        {
        }

        protected internal virtual void OnResume()
        {
        }

        protected internal virtual void OnPause()
        {
        }

        protected internal virtual void OnStop()
        {
        }

        protected internal virtual void OnDestroy()
        {
        }
    }
}
