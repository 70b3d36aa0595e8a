using System;

namespace SydaRio.FdtContainer.DtmWebUiHost
{
    /// <summary>
    /// The frame's events a web user interface host publishes and listens to, by argument type.
    /// </summary>
    public interface IDtmWebUiEvent
    {
        void Subscribe<TEventArg>(Action<TEventArg> eventHandler);

        void Unsubscribe<TEventArg>(Action<TEventArg> eventHandler);

        void Publish<TEventArg>(TEventArg eventArg);
    }
}
