/*
 * Wraps a delegate as an ICommand gated by one flag. CanExecute returns IsEnabled whatever the
 * parameter, Execute does nothing while disabled, and changing the flag raises CanExecuteChanged.
 */
using System;
using System.Windows.Input;

namespace SyreVan.ComponentModel
{
    /// <summary>A command that runs a delegate; it can run while <see cref="IsEnabled"/> is set.</summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private bool _isEnabled = true;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        /// <summary>
        /// The parameterless action ignores the command parameter.
        /// </summary>
        public RelayCommand(Action execute) : this(o => execute())
        {
        }

        public event EventHandler CanExecuteChanged;

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // Only a real change notifies, so setting the same value again raises nothing.
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool CanExecute(object parameter) => IsEnabled;

        public void Execute(object parameter)
        {
            if (IsEnabled)
            {
                _execute(parameter);
            }
        }
    }
}
