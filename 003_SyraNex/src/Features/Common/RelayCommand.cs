/*
 * Wraps a single Action<T> as an ICommand that can always execute, casting the command parameter
 * to T before calling the action.
 */
using System;
using System.Windows.Input;

namespace SyraNex.Features.Common
{
    /// <summary>
    /// デリゲートコマンド機能クラス
    /// </summary>
    /// <remarks>
    /// デリゲートコマンド機能クラス
    /// </remarks>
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
            // When used with CommandAction the parameter is the trigger's EventArgs, so T must be
            // a type that argument casts to; otherwise this cast throws InvalidCastException.
            _execute((T)parameter);
        }

        public void OnCanExecuteChanged(EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, e);
        }
    }
}
