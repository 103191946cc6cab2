/*
 * Lets a XAML trigger run a bound ICommand. When the trigger fires, Invoke passes the event's
 * arguments to the command as its parameter.
 */
using System.Windows;
using System.Windows.Input;

using Microsoft.Xaml.Behaviors;

namespace SyraNex.Features.Common
{
    /// <summary>
    /// ICommandを格納したコマンド
    /// </summary>
    public class CommandAction : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// Registered as a dependency property with a null default so a view model can bind the
        /// command; until a binding sets it, Invoke does nothing.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(nameof(Command),
                                                                                                typeof(ICommand),
                                                                                                typeof(CommandAction),
                                                                                                new UIPropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            System.EventArgs eventArgs = parameter as System.EventArgs;
            // Only EventArgs parameters are forwarded, and Execute runs only after CanExecute
            // agrees; a null command or any other parameter type is silently ignored.
            if ((Command != null) && (eventArgs != null))
            {
                if (Command.CanExecute(eventArgs))
                {
                    Command.Execute(eventArgs);
                }
            }
        }
    }
}
