/*
 * Builds, in code, the item template for the calendar's transaction list. Each item is a padded
 * grid holding a framed TransactionItemView. Two data triggers on IsDateSelected switch the
 * frame's background between highlight and normal colors. Each color is wrapped in a light/dark
 * theme binding, with its resources looked up on the page first and then on the application.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Obleza.Helpers;
using Obleza.Views.UserControls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.Tabs
{
    public partial class CalendarPage : InitializableContentPage
    {
        private DataTemplate CreateTransactionItemTemplate()
        {
            // The factory runs once per created item, so every item gets its own grid, frame and
            // trigger instances.
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(4d, 2d) };

                var frame = new Frame { Style = (Style)FindResource("ListFrameStyle") };

                var selectedTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsDateSelected"),
                    Value = "True"
                };
                selectedTrigger.Setters.Add(CreateThemeBackgroundSetter("HighlightColor_Light", "HighlightColor_Dark"));
                frame.Triggers.Add(selectedTrigger);

                // This second trigger sets the normal list background when the item is not
                // selected, so the two triggers together cover both states.
                var unselectedTrigger = new DataTrigger(typeof(Frame))
                {
                    Binding = new Binding("IsDateSelected"),
                    Value = "False"
                };
                unselectedTrigger.Setters.Add(CreateThemeBackgroundSetter("ListFrameBackgroundColor_Light", "ListFrameBackgroundColor_Dark"));
                frame.Triggers.Add(unselectedTrigger);

                frame.Content = new TransactionItemView();

                grid.Children.Add(frame);
                return grid;
            });
        }

        private Setter CreateThemeBackgroundSetter(string lightKey, string darkKey)
        {
            var setter = new Setter { Property = VisualElement.BackgroundColorProperty };
            var themeBinding = new AppThemeBindingExtension
            {
                Dark = FindResource(darkKey),
                Light = FindResource(lightKey)
            };
            // ProvideValue is given a target that names the setter and its Value property, and the
            // binding it returns becomes the setter's value.
            setter.Value = ((IMarkupExtension<BindingBase>)themeBinding).ProvideValue(new SetterValueTarget(setter));
            return setter;
        }

        private object FindResource(string key)
        {
            // Page resources are checked before application resources, so a page key hides an
            // application key of the same name. A key missing from both throws when an item is
            // created.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private sealed class SetterValueTarget : IServiceProvider, IProvideValueTarget
        {
            public SetterValueTarget(Setter setter)
            {
                TargetObject = setter;
            }

            public object TargetObject { get; }

            public object TargetProperty => typeof(Setter).GetRuntimeProperty(nameof(Setter.Value));

            public object GetService(Type serviceType)
            {
                // Only IProvideValueTarget is answered, and any other requested service gets null.
                return serviceType == typeof(IProvideValueTarget) ? this : null;
            }
        }
    }
}
