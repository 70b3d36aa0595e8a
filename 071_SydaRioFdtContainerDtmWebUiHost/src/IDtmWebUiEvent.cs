using System;

namespace SydaRio.FdtContainer.DtmWebUiHost
{
    /// <summary>
    /// Events between the frame and a web user interface of a DTM, one event per argument type.
    /// </summary>
    public interface IDtmWebUiEvent
    {
        void Subscribe<TEventArg>(Action<TEventArg> eventHandler);

        void Unsubscribe<TEventArg>(Action<TEventArg> eventHandler);

        void Publish<TEventArg>(TEventArg eventArg);
    }
}
