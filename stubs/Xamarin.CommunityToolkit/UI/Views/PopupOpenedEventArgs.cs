// Stand-in for Xamarin.CommunityToolkit: the arguments of a popup's Opened event.
using System;

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class PopupOpenedEventArgs : EventArgs
    {
    }
}
