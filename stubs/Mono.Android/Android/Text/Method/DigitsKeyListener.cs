// Stand-in for Mono.Android (Android.Text.Method.DigitsKeyListener): the characters a text box
// accepts from the keyboard.
namespace Android.Text.Method
{
    public class DigitsKeyListener
    {
        DigitsKeyListener(string accepted)
        {
            Accepted = accepted;
        }

        public string Accepted { get; }

        public static DigitsKeyListener GetInstance(string accepted)
        {
            return new DigitsKeyListener(accepted);
        }
    }
}
