using System;
using System.Windows.Input;

namespace Prilatix.NorvoLix.GUI.Base
{
    /// <summary>
    /// Command that runs a delegate. CanExecuteChanged follows CommandManager.RequerySuggested, so
    /// CommandManager.InvalidateRequerySuggested re-evaluates every command.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are held by CommandManager rather than this object, so they fire only when
            // CommandManager suggests a requery.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always executable.
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
