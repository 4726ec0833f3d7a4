// Stand-in for Xamarin.CommunityToolkit: EventToCommandBehavior, which runs a command when the
// named event of the element it is attached to fires.
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Behaviors
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private VisualElement _element;
        private EventInfo _eventInfo;
        private Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            _element = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnElementBindingContextChanged;

            if (!string.IsNullOrEmpty(EventName))
            {
                _eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                    ?? throw new ArgumentException($"{bindable.GetType().Name} has no event named {EventName}.");
                var method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEventRaised));
                _handler = method.CreateDelegate(_eventInfo.EventHandlerType, this);
                _eventInfo.AddEventHandler(bindable, _handler);
            }
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            if (_eventInfo != null)
            {
                _eventInfo.RemoveEventHandler(bindable, _handler);
                _eventInfo = null;
                _handler = null;
            }

            bindable.BindingContextChanged -= OnElementBindingContextChanged;
            _element = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnElementBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _element?.BindingContext;
        }

        private void OnEventRaised(object sender, object eventArgs)
        {
            var command = Command;
            if (command != null && command.CanExecute(eventArgs))
            {
                command.Execute(eventArgs);
            }
        }
    }
}
