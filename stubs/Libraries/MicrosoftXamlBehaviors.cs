// Stand-in for Microsoft.Xaml.Behaviors (the XAML behaviours library, Microsoft.Xaml.Behaviors.Wpf):
// Behavior, Behavior<T> and TriggerAction<T>, with only the members the suite uses: the hooks the
// behaviours and actions override. Nothing here attaches them (XAML does that in the host).
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior : DependencyObject
    {
        public DependencyObject AssociatedObject { get; }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject => (T)base.AssociatedObject;
    }

    public abstract class TriggerAction : DependencyObject
    {
        protected abstract void Invoke(object parameter);
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
    }
}
