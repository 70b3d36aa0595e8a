// Stand-in for the DevExpress WPF MVVM library (DevExpress.Xpf.Mvvm): commands that run delegates.
using System;
using System.Windows.Input;

namespace DevExpress.Xpf.Mvvm
{
    /// <summary>
    /// Command that runs a delegate taking a parameter of type T. With useCommandManager the
    /// command is re-queried whenever WPF's command manager suggests it; otherwise only when
    /// RaiseCanExecuteChanged is called.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;
        private readonly bool _useCommandManager;
        private EventHandler _canExecuteChanged;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null, true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, bool useCommandManager)
            : this(executeMethod, null, useCommandManager)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : this(executeMethod, canExecuteMethod, true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod, bool useCommandManager)
        {
            if (executeMethod == null)
            {
                throw new ArgumentNullException("executeMethod");
            }
            _executeMethod = executeMethod;
            _canExecuteMethod = canExecuteMethod;
            _useCommandManager = useCommandManager;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                if (_useCommandManager)
                {
                    CommandManager.RequerySuggested += value;
                }
                _canExecuteChanged += value;
            }
            remove
            {
                if (_useCommandManager)
                {
                    CommandManager.RequerySuggested -= value;
                }
                _canExecuteChanged -= value;
            }
        }

        public bool CanExecute(T parameter)
        {
            return _canExecuteMethod == null || _canExecuteMethod(parameter);
        }

        public void Execute(T parameter)
        {
            _executeMethod(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            var handler = _canExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(Convert(parameter));
        }

        void ICommand.Execute(object parameter)
        {
            Execute(Convert(parameter));
        }

        private static T Convert(object parameter)
        {
            if (parameter == null)
            {
                return default(T);
            }
            if (parameter is T)
            {
                return (T)parameter;
            }
            return (T)System.Convert.ChangeType(parameter, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Command that runs a delegate without parameter.
    /// </summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null, true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
            : this(executeMethod, canExecuteMethod, true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod, bool useCommandManager)
            : base(parameter => executeMethod(), canExecuteMethod == null ? (Func<object, bool>)null : parameter => canExecuteMethod(), useCommandManager)
        {
        }
    }
}
