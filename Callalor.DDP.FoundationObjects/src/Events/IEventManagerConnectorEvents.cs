/*
 * Declares the event-manager handler signature and an interface whose single method matches it.
 */
namespace Callalor.DDP.FoundationObjects.Events
{
    public delegate void EventManagerEventHandler(object sender, EventManagerEventArgs args);

    public interface IEventManagerConnectorEvents
    {
        void EventFired(object sender, EventManagerEventArgs args);
    }
}
