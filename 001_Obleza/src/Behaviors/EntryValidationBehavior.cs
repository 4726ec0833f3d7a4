/*
 * Colours an Entry by the validation errors of its binding context. The behaviour follows
 * BindingContext changes, moves its ErrorsChanged subscription to each new source and reapplies
 * the colour when the watched property's errors change. A context that does not implement
 * INotifyDataErrorInfo leaves the colour cleared.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Xamarin.Forms;

namespace Obleza.Behaviors
{
    /// <summary>
    /// Shows the entry's text in the error colour while the binding context reports errors for
    /// PropertyName.
    /// </summary>
    public class EntryValidationBehavior : Behavior<Entry>
    {
        Entry _entry;
        INotifyDataErrorInfo _source;

        public string PropertyName { get; set; }

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);

            _entry = entry;
            entry.BindingContextChanged += OnBindingContextChanged;
            // Picks up a binding context that was set before attaching; later changes arrive
            // through BindingContextChanged.
            SetSource(entry.BindingContext as INotifyDataErrorInfo);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.BindingContextChanged -= OnBindingContextChanged;
            // SetSource(null) still reaches _entry through UpdateTextColor, so _entry is cleared
            // only afterwards.
            SetSource(null);
            _entry = null;

            base.OnDetachingFrom(entry);
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            SetSource(_entry.BindingContext as INotifyDataErrorInfo);
        }

        void SetSource(INotifyDataErrorInfo source)
        {
            // The old subscription is removed before switching, so a replaced source stops calling
            // back into this behaviour.
            if (_source != null)
                _source.ErrorsChanged -= OnErrorsChanged;

            _source = source;

            if (_source != null)
                _source.ErrorsChanged += OnErrorsChanged;

            UpdateTextColor();
        }

        void OnErrorsChanged(object sender, DataErrorsChangedEventArgs e)
        {
            if (e.PropertyName == PropertyName)
                UpdateTextColor();
        }

        void UpdateTextColor()
        {
            if (_source != null && _source.GetErrors(PropertyName).Cast<object>().Any())
            {
                Application.Current.Resources.TryGetValue("ErrorTextColor_Light", out var light);
                Application.Current.Resources.TryGetValue("ErrorTextColor_Dark", out var dark);
                // Both theme variants go to SetOnAppTheme, so the colour follows a theme switch
                // without another error event.
                _entry.SetOnAppTheme(Entry.TextColorProperty, (Color)light, (Color)dark);
            }
            else
            {
                // ClearValue hands the text colour back to the style or default rather than fixing
                // a colour.
                _entry.ClearValue(Entry.TextColorProperty);
            }
        }
    }
}
