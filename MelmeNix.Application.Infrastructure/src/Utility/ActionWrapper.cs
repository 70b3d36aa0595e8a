/*
 * Adapts an IAction to a Prism DelegateCommand<T> that views can bind. The command's execute and
 * can-execute callbacks forward to the action, passing the command parameter when it is an
 * EventArgs and an empty EventArgs otherwise. The action's CanExecuteChanged is relayed to the
 * command so that bound controls refresh. An optional callback runs after execution when the
 * action reports an exit code that was not cancelled.
 */
using System;
using Microsoft.Practices.Prism.Commands;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class ActionWrapper<T>
    {
        /// <summary>
        /// Optional; null means nothing runs after a successful execution.
        /// </summary>
        private readonly Action _succeedPostAction;
            
        protected MelmeNix.Application.Services.IAction Action { get; private set; }

        public ActionWrapper(MelmeNix.Application.Services.IAction action)
            : this(action, null)
        {
        }

        public ActionWrapper(MelmeNix.Application.Services.IAction action, Action succeedPostAction)
        {
            _succeedPostAction = succeedPostAction;
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            Action = action;
            // Command must exist before the subscription below, because a CanExecuteChanged raised
            // by the action calls Command.RaiseCanExecuteChanged.
            Command = new DelegateCommand<T>(ExecuteAction, CanExecute);
            // The action's event now references this wrapper, so the wrapper stays reachable as
            // long as the action does.
            action.CanExecuteChanged += OnCanExecuteChanged;
        }  
      
        protected virtual void ExecuteAction(T para)
        {
            var eventArgs = para as EventArgs;
            Action.ExecuteAction(eventArgs ?? EventArgs.Empty);

            // Actions that do not implement IExitCode never trigger the post action, whatever
            // their outcome.
            var actionWithExitCode = Action as IExitCode;
            if (actionWithExitCode == null)
            {
                return;
            }

            if (!actionWithExitCode.ExitCode.Cancel && (_succeedPostAction != null))
            {
                _succeedPostAction();
            }
        }

        protected virtual bool CanExecute(T para)
        {
            var eventArgs = para as EventArgs;
            return Action.CanExecute(eventArgs ?? new EventArgs());
        }

        void OnCanExecuteChanged(object sender, EventArgs e)
        {
            Command.RaiseCanExecuteChanged();
        }

        public DelegateCommand<T> Command { get; private set; }
    }
}
