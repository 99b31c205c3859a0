/*
 * Lets a view invoke a bound Command when an arbitrary event of a visual element fires.
 * OnAttachedTo looks up the event named by EventName through reflection and subscribes a converted
 * handler. It also copies the element's BindingContext and keeps it in sync, so Command and
 * CommandParameter bindings resolve against the element's view model. Both handlers are kept in
 * fields so OnDetachingFrom removes the same instances.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace GalmeLio.Behaviors
{
    public class EventToCommandBehavior : Behavior<VisualElement>
    {
        Delegate _eventHandler;
        EventHandler _bindingContextChanged;

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public string EventName { get; set; }

        public bool UseEventArgsAsCommandParameter { get; set; }

        public string EventArgsProperty { get; set; }

        protected override void OnAttachedTo(BindableObject bindable)
        {
            base.OnAttachedTo(bindable);
            BindingContext = bindable.BindingContext;

            // The lambda captures the element; it is stored so the same delegate can be
            // unsubscribed on detach.
            _bindingContextChanged = (sender, ev) =>
            {
                BindingContext = bindable.BindingContext;
            };
            bindable.BindingContextChanged += _bindingContextChanged;

            var handler = new Action<object, object>(OnEventExecuted);
            // GetEvent returns null when EventName matches no event on the element's runtime type,
            // and the following line then throws.
            var eventInfo = bindable.GetType().GetEvent(EventName);
            // An Action<object, object> cannot be added to a typed event such as
            // EventHandler<TextChangedEventArgs>. ConvertDelegate rebinds the same target and
            // method to the event's own handler type, which works when the event's parameters are
            // reference types.
            _eventHandler = ConvertDelegate(handler, eventInfo.EventHandlerType);

            bindable.GetType().GetEvent(EventName).AddEventHandler(bindable, _eventHandler);
        }

        protected override void OnDetachingFrom(BindableObject bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= _bindingContextChanged;

            bindable.GetType().GetEvent(EventName).RemoveEventHandler(bindable, _eventHandler);
        }

        /// <summary>
        /// With the flag off, the bound CommandParameter is passed. With the flag on, either the
        /// whole event args or, if EventArgsProperty is set, the value of that named property of
        /// the args is passed.
        /// </summary>
        private void OnEventExecuted(object sender, object e)
        {
            if (!UseEventArgsAsCommandParameter)
                Command?.Execute(CommandParameter);
            else
            {
                if (EventArgsProperty == null)
                {
                    Command?.Execute(e);
                }
                else
                {
                    // GetProperty returns null for an unknown property name, so a misspelled
                    // EventArgsProperty throws here when the event fires.
                    var parameter = e.GetType().GetProperty(EventArgsProperty).GetValue(e);
                    Command?.Execute(parameter);
                }
            }

        }

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(
                propertyName: "Command",
                returnType: typeof(ICommand),
                declaringType: typeof(EventToCommandBehavior),
                defaultValue: null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(
                propertyName: "CommandParameter",
                returnType: typeof(object),
                declaringType: typeof(EventToCommandBehavior),
                defaultValue: null);

        public static Delegate ConvertDelegate(Delegate originalDelegate, Type targetDelegateType)
        {
            return Delegate.CreateDelegate(
                targetDelegateType,
                originalDelegate.Target,
                originalDelegate.Method);
        }
    }
}
