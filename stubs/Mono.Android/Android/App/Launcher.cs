// Stand-in for the Android OS launcher: starts the head's main activity the way the OS does
// (create it, then OnCreate, OnStart, OnResume) and stops it (OnPause, OnStop, OnDestroy), on the
// process's main thread.
using System;
using System.Linq;
using System.Reflection;
using Android.OS;

namespace Android.App
{
    public static class Launcher
    {
        static Activity current;

        public static Activity Start(Assembly headAssembly)
        {
            var type = headAssembly.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t)
                && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            if (type == null)
            {
                throw new InvalidOperationException("No [Activity(MainLauncher = true)] in " + headAssembly.GetName().Name);
            }

            Application.HeadAssembly = headAssembly;
            Looper.PrepareMainLooper();
            Activity activity = null;
            Looper.MainLooper.Run(() =>
            {
                activity = (Activity)Activator.CreateInstance(type);
                current = activity;
                activity.OnCreate(null);
                activity.OnStart();
                activity.OnResume();
            });
            return activity;
        }

        public static void Stop()
        {
            var activity = current;
            current = null;
            if (activity != null)
            {
                Looper.MainLooper.Run(() =>
                {
                    activity.OnPause();
                    activity.OnStop();
                    activity.OnDestroy();
                });
            }
        }
    }
}
