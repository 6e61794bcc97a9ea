/*
 * Relay commands that run a delegate when WPF invokes them; the untyped one asks an optional
 * predicate whether it may run and lets callers announce that this may have changed.
 */
using System;
using System.Windows.Input;

namespace ch.renrinix.mountainduck.windows.Controls
{
    public class Command : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public Command(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Without a predicate the command is always enabled.
        /// </summary>
        public bool CanExecute(object parameter) => canExecute?.Invoke() ?? true;

        public void Execute(object parameter) => execute();

        /// <summary>
        /// Call after the predicate's result may have changed, so bound controls query CanExecute
        /// again.
        /// </summary>
        public void RaiseExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class Command<T> : ICommand
    {
        private readonly Action<T> execute;

        public Command(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        /// <summary>
        /// The parameter is cast to T, so a value of another type throws InvalidCastException.
        /// </summary>
        public void Execute(object parameter) => execute((T)parameter);
    }
}
