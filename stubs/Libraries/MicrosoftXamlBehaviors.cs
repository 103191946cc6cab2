// Stand-in for Microsoft.Xaml.Behaviors (the XAML behaviours library, Microsoft.Xaml.Behaviors.Wpf):
// Behavior, Behavior<T> and TriggerAction<T>, with only the members the suite uses. Attach/Detach
// keep the associated object and call the OnAttached/OnDetaching hooks, as the library does; CallInvoke
// runs the action, as a trigger does.
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : DependencyObject
    {
        public DependencyObject AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    public abstract class TriggerAction : DependencyObject
    {
        /// <summary>Called by the trigger with the event's arguments.</summary>
        public void CallInvoke(object parameter) => Invoke(parameter);

        protected abstract void Invoke(object parameter);
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
    }
}
