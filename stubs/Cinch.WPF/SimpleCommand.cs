// Stand-in for Cinch's SimpleCommand<,> (Cinch): a command made of delegates.
using System;
using System.Windows.Input;

namespace Cinch
{
    /// <summary>
    /// Command that runs its execute delegate with the parameter as TExecute and asks its
    /// can-execute delegate (if any) with the parameter as TCanExecute.
    /// </summary>
    public class SimpleCommand<TCanExecute, TExecute> : ICommand
    {
        private readonly Func<TCanExecute, bool> _canExecuteMethod;
        private readonly Action<TExecute> _executeMethod;

        public SimpleCommand(Action<TExecute> executeMethod)
            : this(null, executeMethod)
        {
        }

        public SimpleCommand(Func<TCanExecute, bool> canExecuteMethod, Action<TExecute> executeMethod)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }

            _canExecuteMethod = canExecuteMethod;
            _executeMethod = executeMethod;
        }

        /// <summary>
        /// Raised when WPF re-queries commands, and by RaiseCanExecuteChanged.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (_canExecuteMethod != null)
                {
                    CommandManager.RequerySuggested += value;
                }

                CanExecuteChangedInternal += value;
            }

            remove
            {
                if (_canExecuteMethod != null)
                {
                    CommandManager.RequerySuggested -= value;
                }

                CanExecuteChangedInternal -= value;
            }
        }

        private event EventHandler CanExecuteChangedInternal;

        public bool CanExecute(TCanExecute parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod(parameter);
        }

        public void Execute(TExecute parameter)
        {
            _executeMethod(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChangedInternal;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(parameter == null ? default(TCanExecute) : (TCanExecute)parameter);
        }

        void ICommand.Execute(object parameter)
        {
            Execute(parameter == null ? default(TExecute) : (TExecute)parameter);
        }
    }
}
