/*
 * Command for WPF bindings that ignores the command parameter and is re-checked only on
 * CommandManager's requery.
 */
using System;
using System.Windows.Input;

namespace AlriDex.WPF
{
    /// <summary>
    /// A command run by a plain action; canExecute null means always runnable.
    /// </summary>
    public class GenericCommand : ICommand
    {
        readonly Func<bool> canExecute;
        readonly Action execute;

        public GenericCommand(Func<bool> canExecute, Action execute)
        {
            this.canExecute = canExecute;
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Subscribers go to RequerySuggested, so CanExecute is re-read on WPF's input-driven
            // requery rather than on a change inside the predicate.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// A null predicate counts as always runnable; a null action makes Execute do nothing.
        /// </summary>
        public bool CanExecute(object parameter) => canExecute?.Invoke() ?? true;

        public void Execute(object parameter) => execute?.Invoke();
    }
}
