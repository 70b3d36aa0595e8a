using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using MelmeNix.Application.Services;
using IEventAggregator = Microsoft.Practices.Prism.Events.IEventAggregator;

namespace MelmeNix.Application.ApplicationViews.Command
{
    /// <summary>
    /// Command for executing a self-defined action within a device transaction.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Suppression is OK here.")]
    public class DeviceTransactionCommand : ICommand
    {
        private readonly IAction _action;

        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged = delegate { };

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceTransactionCommand" /> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        public DeviceTransactionCommand(IAction action, IEventAggregator eventAggregator)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            _action = action;
            _eventAggregator = eventAggregator;
            // Forwards the action's state changes so that bound controls re-query CanExecute. The
            // action's event holds a reference to this command for as long as the action lives.
            action.CanExecuteChanged += OnCanExecuteChanged;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>true if this command can be executed; otherwise, false.</returns>
        public virtual bool CanExecute(object parameter)
        {
            // A parameter that is not EventArgs is replaced by an empty EventArgs, so the action
            // never receives null.
            return _action.CanExecute(parameter as EventArgs ?? new EventArgs());
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            // Started and finished are always published as a pair. The finally block publishes
            // finished even when the action or the started publish throws, and the exception still
            // propagates to the caller.
            try
            {
                _eventAggregator.GetEvent<DeviceTransactionEvent>().Publish(new DeviceTransactionEventArgs(TransactionState.TransactionStarted));
                _action.ExecuteAction(parameter as EventArgs ?? new EventArgs());
            }
            finally
            {
                _eventAggregator.GetEvent<DeviceTransactionEvent>().Publish(new DeviceTransactionEventArgs(TransactionState.TransactionFinished));
            }

        }

        /// <summary>
        /// Called when [can execute changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            // The action is passed on as the sender, not this command.
            CanExecuteChanged(sender, e);
        }
    }
}
