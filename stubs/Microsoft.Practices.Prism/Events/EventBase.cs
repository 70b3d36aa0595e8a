// Stand-in for Prism 4's event base (Microsoft.Practices.Prism.Events): the subscriber list of one event.

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Identifies one subscription of an event.
    /// </summary>
    public class SubscriptionToken
    {
    }

    /// <summary>
    /// Base of the events handed out by the event aggregator.
    /// </summary>
    public abstract class EventBase
    {
    }
}
