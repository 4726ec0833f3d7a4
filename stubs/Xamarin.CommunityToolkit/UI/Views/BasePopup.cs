// Stand-in for Xamarin.CommunityToolkit: BasePopup, the popup element without a result type.
// Nothing draws it; Content gets the popup's BindingContext.
using System;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.UI.Views
{
    [ContentProperty(nameof(Content))]
    public abstract class BasePopup : VisualElement
    {
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(BasePopup), propertyChanged: OnContentChanged);

        public static readonly BindableProperty SizeProperty =
            BindableProperty.Create(nameof(Size), typeof(Size), typeof(BasePopup), default(Size));

        public event EventHandler<PopupOpenedEventArgs> Opened;

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public Size Size
        {
            get => (Size)GetValue(SizeProperty);
            set => SetValue(SizeProperty, value);
        }

        public bool IsLightDismissEnabled { get; set; } = true;

        public void OnOpened()
        {
            Opened?.Invoke(this, new PopupOpenedEventArgs());
        }

        protected virtual void LightDismiss()
        {
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Content != null)
            {
                SetInheritedBindingContext(Content, BindingContext);
            }
        }

        private static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var popup = (BasePopup)bindable;
            if (oldValue is View oldView)
            {
                oldView.Parent = null;
            }

            if (newValue is View newView)
            {
                newView.Parent = popup;
                SetInheritedBindingContext(newView, popup.BindingContext);
            }
        }
    }
}
