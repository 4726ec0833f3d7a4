/*
 * Builds in code a modal page for editing a password and its recovery question and answer, bound
 * to a new PasswordEditionViewModel. InitializeComponent lays out a two-row grid: a scrolling
 * column of titled, validated entries with error labels, and a row of Cancel and Save buttons
 * bound to the view model's commands. Helpers resolve styles and colors from page or application
 * resources and turn light/dark resource pairs into theme bindings.
 */
using System;
using Obleza.Behaviors;
using Obleza.Helpers;
using Obleza.ViewModels.ItemEdition;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Obleza.Views.ItemEdition
{
    public partial class PasswordEditionPage : Obleza.Helpers.InitializableContentPage
    {
        private Grid MainGrid;

        public PasswordEditionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs from the constructor, so a missing resource key makes FindResource throw and the
        /// page cannot be constructed.
        /// </summary>
        private void InitializeComponent()
        {
            MainGrid = new Grid { StyleId = "MainGrid" };

            Shell.SetPresentationMode(this, PresentationMode.ModalAnimated);
            Title = "New Item";
            SetBinding(BackgroundColorProperty, CreateThemeBinding(this, BackgroundColorProperty, "PageBackground_Light", "PageBackground_Dark"));
            Shell.SetNavBarIsVisible(this, true);
            BindingContext = new PasswordEditionViewModel();

            MainGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto }
            };
            MainGrid.SetBinding(View.MarginProperty, "GridMargin");

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 0);

            var fields = new StackLayout
            {
                Margin = new Thickness(8),
                Spacing = 0
            };

            var passwordLabel = new Label { Text = Translate("PasswordString") };
            passwordLabel.Style = GetStyle("EditionTitleLabelStyle");
            fields.Children.Add(passwordLabel);

            var passwordEntry = new Entry
            {
                Placeholder = "Password",
                IsPassword = true
            };
            passwordEntry.SetBinding(Entry.TextProperty, "Password", BindingMode.TwoWay);
            passwordEntry.Style = GetStyle("EditionEntryStyle");
            fields.Children.Add(passwordEntry);

            fields.Children.Add(CreateLockableTitle("RepeatPasswordString"));

            var repeatPasswordEntry = new Entry
            {
                Placeholder = Translate("PasswordString"),
                IsPassword = true
            };
            repeatPasswordEntry.SetBinding(Entry.TextProperty, "PasswordBis", BindingMode.TwoWay);
            repeatPasswordEntry.Style = GetStyle("EditionEntryStyle");
            repeatPasswordEntry.Behaviors.Add(new EntryValidationBehavior { PropertyName = "PasswordBis" });
            fields.Children.Add(repeatPasswordEntry);

            fields.Children.Add(CreateErrorLabel("PasswordBisErrors"));

            fields.Children.Add(CreateLockableTitle("RecoveryQuestionString"));
            fields.Children.Add(CreateRecoveryEntry("Question"));
            fields.Children.Add(CreateErrorLabel("QuestionErrors"));

            fields.Children.Add(CreateLockableTitle("AnswerString"));
            fields.Children.Add(CreateRecoveryEntry("Answer"));
            fields.Children.Add(CreateErrorLabel("AnswerErrors"));

            scrollView.Content = fields;
            MainGrid.Children.Add(scrollView);

            var buttons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(8)
            };
            Grid.SetRow(buttons, 1);

            var cancelButton = new Button { Text = Translate("CancelString") };
            cancelButton.SetBinding(Button.CommandProperty, "CancelCommand");
            cancelButton.BackgroundColor = new Color(0.6, 0.6, 0.6, 1.0);
            cancelButton.Style = GetStyle("ActionButtonStyle");
            buttons.Children.Add(cancelButton);

            var saveButton = new Button { Text = Translate("SaveString") };
            saveButton.SetBinding(Button.CommandProperty, "SaveCommand");
            saveButton.BackgroundColor = (Color)FindResource("SaveColor");
            saveButton.Style = GetStyle("ActionButtonStyle");

            var disabledTrigger = new Trigger(typeof(Button))
            {
                Property = VisualElement.IsEnabledProperty,
                Value = false
            };
            var disabledSetter = new Setter { Property = VisualElement.BackgroundColorProperty };
            disabledSetter.Value = CreateThemeBinding(disabledSetter, VisualElement.BackgroundColorProperty, "DisabledColor_Light", "DisabledColor_Dark");
            disabledTrigger.Setters.Add(disabledSetter);
            saveButton.Triggers.Add(disabledTrigger);

            var enabledTrigger = new Trigger(typeof(Button))
            {
                Property = VisualElement.IsEnabledProperty,
                Value = true
            };
            enabledTrigger.Setters.Add(new Setter
            {
                Property = VisualElement.BackgroundColorProperty,
                Value = FindResource("SaveColor")
            });
            saveButton.Triggers.Add(enabledTrigger);

            buttons.Children.Add(saveButton);
            MainGrid.Children.Add(buttons);

            Content = MainGrid;
        }

        private Label CreateLockableTitle(string textKey)
        {
            var label = new Label { Text = Translate(textKey) };
            label.Style = GetStyle("EditionTitleLabelStyle");
            // Only one trigger applies, chosen by whether IsPasswordSet is false or true; any
            // other value leaves the style's color.
            label.Triggers.Add(CreateTitleColorTrigger(false, "DisabledTextColor_Light", "DisabledTextColor_Dark"));
            label.Triggers.Add(CreateTitleColorTrigger(true, "EditionTitleTextColor_Light", "EditionTitleTextColor_Dark"));
            return label;
        }

        private DataTrigger CreateTitleColorTrigger(bool isPasswordSet, string lightKey, string darkKey)
        {
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("IsPasswordSet"),
                Value = isPasswordSet
            };
            var setter = new Setter { Property = Label.TextColorProperty };
            setter.Value = CreateThemeBinding(setter, Label.TextColorProperty, lightKey, darkKey);
            trigger.Setters.Add(setter);
            return trigger;
        }

        private Entry CreateRecoveryEntry(string path)
        {
            var entry = new Entry();
            entry.SetBinding(Entry.TextProperty, path, BindingMode.TwoWay);
            // The question and answer entries are editable only while IsPasswordSet is true.
            entry.SetBinding(VisualElement.IsEnabledProperty, "IsPasswordSet");
            entry.Style = GetStyle("EditionEntryStyle");
            entry.Behaviors.Add(new EntryValidationBehavior { PropertyName = path });
            return entry;
        }

        private Label CreateErrorLabel(string errorsPath)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, errorsPath);
            label.Style = GetStyle("ErrorLabelStyle");

            // Hides the label while the bound errors text equals the empty string, so it takes no
            // space when there is nothing to report.
            var trigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding(errorsPath),
                Value = ""
            };
            trigger.Setters.Add(new Setter
            {
                Property = VisualElement.IsVisibleProperty,
                Value = false
            });
            label.Triggers.Add(trigger);
            return label;
        }

        private static string Translate(string key)
        {
            // Passes no service provider, which lets this helper stay static.
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }

        private Style GetStyle(string key)
        {
            return (Style)FindResource(key);
        }

        /// <summary>
        /// Looks in the page's own Resources before the application's, and throws
        /// InvalidOperationException if neither holds the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new InvalidOperationException($"Resource '{key}' not found.");
        }

        private BindingBase CreateThemeBinding(object target, BindableProperty property, string lightKey, string darkKey)
        {
            // Both keys are resolved now, so a missing dark key throws even under the light theme.
            var extension = new AppThemeBindingExtension
            {
                Light = FindResource(lightKey),
                Dark = FindResource(darkKey)
            };
            // ProvideValue needs a value target, which ValueTarget supplies for the given object
            // and property.
            return ((IMarkupExtension<BindingBase>)extension).ProvideValue(new ValueTarget(target, property));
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
                // Only IProvideValueTarget requests are answered; every other service type gets
                // null.
                return serviceType == typeof(IProvideValueTarget) ? this : null;
            }
        }
    }
}
