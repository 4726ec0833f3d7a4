// Stand-in for Mono.Android (Android.Text.TextChangedEventArgs): the new text of a text box.
using System;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}
