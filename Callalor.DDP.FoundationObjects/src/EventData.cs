/*
 * Pairs a System.ComponentModel EventHandlerList with the key object that names one event in it,
 * so both can be passed around together; both are set once in the constructor and are read-only
 * afterwards.
 */
using System.ComponentModel;

namespace Callalor.DDP.FoundationObjects
{
    public class EventData
    {
        public EventData(EventHandlerList eventHandlerList, object eventKey)
        {
            _eventHandlerList = eventHandlerList;
            _eventKey = eventKey;
        }

        public EventHandlerList EventHandlerList
        {
            get
            {
                return _eventHandlerList;
            }
        }

        public object EventKey
        {
            get
            {
                return _eventKey;
            }
        }

        private readonly EventHandlerList _eventHandlerList;
        private readonly object _eventKey;
    }
}
