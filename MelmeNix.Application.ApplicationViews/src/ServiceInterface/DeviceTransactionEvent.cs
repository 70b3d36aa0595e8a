/*
 * Prism aggregator event that publishes a TransactionState, wrapped in arguments that cannot be
 * changed after construction.
 */
using Microsoft.Practices.Prism.Events;
using System;

namespace MelmeNix.Application.ApplicationViews.ServiceInterface
{
    public class DeviceTransactionEvent : CompositePresentationEvent<DeviceTransactionEventArgs>
    {
    }

    public class DeviceTransactionEventArgs : EventArgs
    {
        public DeviceTransactionEventArgs(TransactionState transactionState)
        {
            this.TransactionState = transactionState;
        }

        public TransactionState TransactionState { get; private set; }
    }
}
