// Stand-in for Prism 4's DelegateCommand (Microsoft.Practices.Prism): runs the delegates it is given.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// Command whose execution and availability are the delegates handed to the constructor.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }

            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod(parameter);
        }

        public void Execute(T parameter)
        {
            _executeMethod(parameter);
        }

        /// <summary>
        /// Tells the bound controls to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(ConvertParameter(parameter));
        }

        void ICommand.Execute(object parameter)
        {
            Execute(ConvertParameter(parameter));
        }

        private static T ConvertParameter(object parameter)
        {
            // A null parameter (a control without CommandParameter) becomes the default of T.
            if (parameter == null)
            {
                return default(T);
            }

            return (T)parameter;
        }
    }

    /// <summary>
    /// Command without a parameter.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : base(
                parameter => executeMethod(),
                canExecuteMethod == null ? (Func<object, bool>)null : parameter => canExecuteMethod())
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }

        public void Execute()
        {
            Execute(null);
        }
    }
}
