// Stand-in for Xamarin.Essentials DisplayInfoChangedEventArgs: the new screen info.
using System;

namespace Xamarin.Essentials
{
    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo)
        {
            DisplayInfo = displayInfo;
        }

        public DisplayInfo DisplayInfo { get; }
    }
}
