// Stand-in for the Android home screen: starts the app's main activity as tapping its icon does,
// prints the page the app shows (again after each Shell navigation) and stops the activity when
// standard input closes or a line "quit" is read.
using System;
using Xamarin.Forms;

static class Program
{
    static void Main()
    {
        global::Android.App.Launcher.Start(typeof(Obleza.Droid.Resource).Assembly);
        // The app's pages live on its main thread: they are watched from there.
        global::Android.OS.Looper.MainLooper.Run(() =>
        {
            var application = Xamarin.Forms.Application.Current;
            Watch(application.MainPage);
            application.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Xamarin.Forms.Application.MainPage))
                {
                    Watch(application.MainPage);
                }
            };
        });

        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
        }
        global::Android.App.Launcher.Stop();
    }

    static void Watch(Page mainPage)
    {
        if (mainPage is Shell shell)
        {
            shell.Navigated += (sender, e) => Print(shell.CurrentPage);
            Print(shell.CurrentPage);
        }
        else
        {
            Print(mainPage);
        }
    }

    static void Print(Page page)
    {
        Console.WriteLine(page == null ? "Page: none" : "Page: " + page.GetType().Name + " (title " + page.Title + ")");
    }
}
