/*
 * Adapts a delegate to ICommand: Execute passes its parameter to the stored action, and CanExecute
 * always returns true. The constructor that takes a parameterless Action wraps it in a delegate
 * that ignores the parameter.
 */
using System;
using System.Windows.Input;

namespace ValteMex.Diagnostics.ViewModel
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _action;

        public RelayCommand(Action<object> action)
        {
            _action = action;
        }

        public RelayCommand(Action action)
        {
            _action = anything => action();
        }

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action(parameter);
        }

        #endregion

        #region Event firing members

        public event EventHandler CanExecuteChanged;

        protected void OnCanExecuteChanged()
        {
            // The handler is copied to a local first, so one removed between the null check and
            // the call cannot cause a null invocation.
            var canExecuteChanged = CanExecuteChanged;
            if (canExecuteChanged != null) canExecuteChanged(this, new EventArgs());
        }

        #endregion
    }
}
