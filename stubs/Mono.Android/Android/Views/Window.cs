// Stand-in for Mono.Android (Android.Views.Window): the activity's window; it keeps the flags and
// bar colours it is given and draws nothing.
using Android.Graphics;

namespace Android.Views
{
    public class Window
    {
        readonly View decorView = new View();
        WindowManagerFlags flags;
        Color statusBarColor;
        Color navigationBarColor;

        public View DecorView
        {
            get { return decorView; }
        }

        public void AddFlags(WindowManagerFlags flags)
        {
            this.flags |= flags;
        }

        public void ClearFlags(WindowManagerFlags flags)
        {
            this.flags &= ~flags;
        }

        public void SetStatusBarColor(Color color)
        {
            statusBarColor = color;
        }

        public void SetNavigationBarColor(Color color)
        {
            navigationBarColor = color;
        }
    }
}
