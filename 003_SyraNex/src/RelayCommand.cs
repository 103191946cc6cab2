/*
 * Bridges WPF event triggers to commands. CommandAction forwards a triggering event's arguments to
 * its bound Command, and RelayCommand<T> wraps a delegate as a command that is always executable
 * and casts its parameter to T.
 */
using System;
using System.Windows.Input;
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace SyraNex
{
    public class CommandAction : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(CommandAction), new UIPropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            EventArgs e = parameter as EventArgs;
            // Parameters that are not EventArgs are dropped. A RelayCommand<T> bound here needs a
            // T that the event's args can be cast to, or Execute throws InvalidCastException.
            if (Command == null || e == null) return;
            if (Command.CanExecute(e)) Command.Execute(e);
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            _execute((T)parameter);
        }

        /// <summary>
        /// CanExecute never changes, so raising this only makes bound controls query it again.
        /// </summary>
        public void OnCanExecuteChanged(EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, e);
        }
    }
}
