/*
 * Builds a calendar day cell in code: a frame whose colours follow the theme and the bound IsToday
 * and IsSelected flags. The frame holds a grid with a wrap layout of the day's Reminders, the day
 * number in the bottom-right cell and a transparent overlay across both rows. Taps on the frame or
 * the overlay pass the day item to an ancestor calendar view model's command. Colours are
 * application resources chosen for the dark or light theme.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Obleza.Converters;
using Obleza.CustomControls;
using Obleza.Helpers;
using Obleza.ViewModels.Tabs;

namespace Obleza.Views.UserControls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarDayItem : ContentView
    {
        private Grid dayGrid;
        private WrapLayoutView wrap;

        public CalendarDayItem()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SetBinding(IsVisibleProperty, "IsVisible");
            Resources.Add("halfWidthConverter", new HalfWidthConverter());

            var frame = new Frame
            {
                CornerRadius = 2,
                Padding = 0,
                Margin = 1,
                HasShadow = false
            };
            frame.SetBinding(BackgroundColorProperty, ThemeBinding(frame, BackgroundColorProperty, "DayBackground_Dark", "DayBackground_Light"));
            frame.Triggers.Add(new DataTrigger(typeof(Frame))
            {
                Binding = new Binding("IsSelected"),
                Value = "True",
                Setters = { ThemeSetter(BackgroundColorProperty, "HighlightColor_Dark", "HighlightColor_Light") }
            });
            frame.Triggers.Add(new MultiTrigger(typeof(Frame))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsToday"), Value = "True" },
                    new BindingCondition { Binding = new Binding("IsSelected"), Value = "false" }
                },
                Setters = { ThemeSetter(BackgroundColorProperty, "TodayBackground_Dark", "TodayBackground_Light") }
            });
            frame.Triggers.Add(new MultiTrigger(typeof(Frame))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsToday"), Value = "false" },
                    new BindingCondition { Binding = new Binding("IsSelected"), Value = "false" }
                },
                Setters = { ThemeSetter(BackgroundColorProperty, "DayBackground_Dark", "DayBackground_Light") }
            });
            frame.GestureRecognizers.Add(CreateDayTapGesture());

            dayGrid = new Grid
            {
                RowDefinitions = { new RowDefinition(), new RowDefinition { Height = GridLength.Auto } },
                ColumnDefinitions = { new ColumnDefinition(), new ColumnDefinition { Width = GridLength.Auto } }
            };

            wrap = new WrapLayoutView
            {
                Margin = 2,
                MinimumHeightRequest = 80
            };
            wrap.SetBinding(WrapLayoutView.ItemsSourceProperty, "Reminders");
            wrap.SetValue(WrapLayoutView.SpacingProperty, 1d);
            Grid.SetColumnSpan(wrap, 2);
            wrap.SetValue(WrapLayoutView.ItemTemplateProperty, new DataTemplate(LoadDataTemplate));
            dayGrid.Children.Add(wrap);

            var dayNumberLabel = new Label
            {
                Style = (Style)Resource("DayNumberStyle")
            };
            Grid.SetRow(dayNumberLabel, 1);
            Grid.SetColumn(dayNumberLabel, 1);
            dayNumberLabel.SetBinding(Label.TextProperty, "DayNumber");
            dayNumberLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsSelected"),
                Value = "True",
                Setters = { ThemeSetter(Label.TextColorProperty, "HighlightTextColor_Dark", "HighlightTextColor_Light") }
            });
            dayNumberLabel.Triggers.Add(new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsSelected"),
                Value = "False",
                Setters = { ThemeSetter(Label.TextColorProperty, "DaysTextColor_Dark", "DaysTextColor_Light") }
            });
            dayNumberLabel.Triggers.Add(new MultiTrigger(typeof(Label))
            {
                Conditions =
                {
                    new BindingCondition { Binding = new Binding("IsToday"), Value = "True" },
                    new BindingCondition { Binding = new Binding("IsSelected"), Value = "false" }
                },
                Setters = { ThemeSetter(Label.TextColorProperty, "HighlightTextColor_Dark", "HighlightTextColor_Light") }
            });
            dayGrid.Children.Add(dayNumberLabel);

            var tapArea = new Label
            {
                BackgroundColor = Color.Transparent,
                HeightRequest = 72
            };
            Grid.SetRow(tapArea, 0);
            Grid.SetRowSpan(tapArea, 2);
            Grid.SetColumnSpan(tapArea, 2);
            tapArea.GestureRecognizers.Add(CreateDayTapGesture());
            dayGrid.Children.Add(tapArea);

            frame.Content = dayGrid;
            Content = frame;
        }

        private static TapGestureRecognizer CreateDayTapGesture()
        {
            var tap = new TapGestureRecognizer();
            // The command is resolved on the nearest ancestor whose BindingContext is a
            // CalendarViewModel, not on the day item.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding(
                "BillsCalendarViewModel.ItemTappedCommand",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestorBindingContext, typeof(CalendarViewModel))));
            // Path "." passes the whole day item as the command parameter.
            tap.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            return tap;
        }

        private static object Resource(string key)
        {
            // A missing key falls through to the indexer, which throws instead of returning null.
            return Application.Current.Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];
        }

        private static Setter ThemeSetter(BindableProperty property, string darkKey, string lightKey)
        {
            var setter = new Setter { Property = property };
            setter.Value = ThemeBinding(setter, null, darkKey, lightKey);
            return setter;
        }

        private static BindingBase ThemeBinding(object target, BindableProperty property, string darkKey, string lightKey)
        {
            var theme = new AppThemeBindingExtension
            {
                Dark = Resource(darkKey),
                Light = Resource(lightKey)
            };
            return ((IMarkupExtension<BindingBase>)theme).ProvideValue(new ValueTarget(target, property));
        }

        private sealed class ValueTarget : IServiceProvider, IProvideValueTarget
        {
            public ValueTarget(object targetObject, object targetProperty)
            {
                TargetObject = targetObject;
                TargetProperty = targetProperty;
            }

            public object TargetObject { get; }

            public object TargetProperty { get; }

            public object GetService(Type serviceType)
            {
                // Only IProvideValueTarget is served, so ProvideValue sees just the target object
                // and property.
                return serviceType == typeof(IProvideValueTarget) ? this : null;
            }
        }
    }
}
