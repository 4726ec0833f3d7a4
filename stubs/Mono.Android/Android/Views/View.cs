// Stand-in for Mono.Android (Android.Views.View): only the system UI flags of the window's decor
// view.
namespace Android.Views
{
    public class View
    {
        public StatusBarVisibility SystemUiVisibility { get; set; }
    }
}
