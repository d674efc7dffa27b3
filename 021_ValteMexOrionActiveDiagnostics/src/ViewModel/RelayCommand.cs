/*
 * Wraps a delegate as an ICommand that can always execute; Execute passes its parameter to the
 * delegate.
 */
using System;
using System.Windows.Input;

namespace ValteMex.Orion.ActiveDiagnostics.ViewModel
{
    public class RelayCommand : ICommand
    {
        public event EventHandler CanExecuteChanged;

        private readonly Action<object> _action;

        public RelayCommand(Action<object> action)
        {
            _action = action;
        }

        public RelayCommand(Action action)
        {
            // The parameterless action ignores the command parameter.
            _action = (anything) => action();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action(parameter);
        }

        /// <summary>
        /// Nothing in this class calls it; derived classes can use it to raise CanExecuteChanged.
        /// </summary>
        protected void OnCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, new EventArgs());
        }
    }
}
