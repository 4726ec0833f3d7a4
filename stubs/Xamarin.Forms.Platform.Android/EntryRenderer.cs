// Stand-in for Xamarin.Forms.Platform.Android (EntryRenderer): the no-renderer platform makes no
// renderers; one made by hand keeps its text box (Control) and the Entry's text in step.
using global::Android.Content;
using global::Android.Widget;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// Unlike the library's renderer, this stub ignores the context and creates the EditText before
    /// OnElementChanged runs. Only the Entry's Text is kept in step with it, and no other property
    /// reaches the control.
    /// </summary>
    public class EntryRenderer
    {
        public EntryRenderer(Context context)
        {
        }

        public Entry Element { get; private set; }

        public EditText Control { get; private set; }

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            Element = (Entry)element;
            if (Control == null)
            {
                Control = new EditText();
                Control.TextChanged += (sender, e) =>
                {
                    if (Element != null)
                    {
                        Element.Text = Control.Text;
                    }
                };
            }
            if (Element != null)
            {
                Control.Text = Element.Text;
                Element.PropertyChanged += OnElementPropertyChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<Entry>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
        }

        void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Entry.TextProperty.PropertyName)
            {
                Control.Text = Element.Text;
            }
        }
    }
}
