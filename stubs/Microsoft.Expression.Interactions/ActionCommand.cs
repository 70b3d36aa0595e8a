// Stand-in for Expression Blend's ActionCommand (Microsoft.Expression.Interactivity.Core): a command that runs an action.
using System;
using System.Windows.Input;

namespace Microsoft.Expression.Interactivity.Core
{
    /// <summary>
    /// Command that can always run and runs the action it was made with.
    /// </summary>
    public sealed class ActionCommand : ICommand
    {
        private readonly Action _action;
        private readonly Action<object> _objectAction;

        public ActionCommand(Action action)
        {
            _action = action;
        }

        public ActionCommand(Action<object> objectAction)
        {
            _objectAction = objectAction;
        }

        // Never raised: the command can always run.
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (_objectAction != null)
            {
                _objectAction(parameter);
            }
            else if (_action != null)
            {
                _action();
            }
        }
    }
}
