/*
 * Command over a can-execute predicate and an action; both ignore the command parameter, and
 * change notice comes only from CommandManager's requery.
 */
using System;
using System.Windows.Input;

namespace Belnedex.Revit.Presentation.Models
{
    /// <summary>
    /// An <see cref="ICommand"/> over two delegates; WPF re-asks CanExecute on its requery.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Func<bool> _canExecute;
        private readonly Action _execute;

        /// <summary>
        /// Neither delegate is checked; both are stored as given and called on every CanExecute and
        /// Execute.
        /// </summary>
        public DelegateCommand(Func<bool> canExecute, Action execute)
        {
            _canExecute = canExecute;
            _execute = execute;
        }

        /// <summary>
        /// Handlers are held by CommandManager.RequerySuggested, so a change inside the predicate
        /// alone raises no notice until WPF next requeries.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        public bool CanExecute(object parameter) => _canExecute();

        public void Execute(object parameter) => _execute();
    }
}
