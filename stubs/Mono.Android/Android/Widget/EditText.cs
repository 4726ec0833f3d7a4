// Stand-in for Mono.Android (Android.Widget.EditText): a text box holding its text and key
// listener; setting a different text raises TextChanged.
using System;
using Android.Text;
using Android.Text.Method;

namespace Android.Widget
{
    public class EditText : Views.View
    {
        string text = "";

        public DigitsKeyListener KeyListener { get; set; }

        public string Text
        {
            get { return text; }
            set
            {
                var before = text;
                var newText = value ?? "";
                if (newText == before)
                {
                    return;
                }
                text = newText;
                TextChanged?.Invoke(this, new TextChangedEventArgs(newText));
            }
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
    }
}
