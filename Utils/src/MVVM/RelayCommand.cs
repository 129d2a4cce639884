/*
 * Wraps delegates as WPF ICommand objects that can always execute; the non-generic form ignores
 * the parameter.
 */
using System;
using System.Windows.Input;

namespace Utils.MVVM
{
    public class RelayCommand : RelayCommand<object>
    {
        public RelayCommand(Action execute)
            : base(parameter => execute())
        {
        }
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Hooks CommandManager.RequerySuggested so WPF re-queries CanExecute, even though
            // CanExecute always returns true.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // Null becomes default(T), for example 0 for int; a parameter of another type throws
            // InvalidCastException.
            _execute(parameter == null ? default(T) : (T)parameter);
        }
    }
}
