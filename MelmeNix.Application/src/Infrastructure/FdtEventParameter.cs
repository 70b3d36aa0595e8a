using System.Collections;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// A batch of FDT log entries handed to the log event's subscribers at once.
    /// </summary>
    public class FdtEventParameter
    {
        private readonly ArrayList _eventList = new ArrayList();

        public IList EventList
        {
            get { return _eventList; }
        }

        public void AddParamItem(EventParameterItem item)
        {
            _eventList.Add(item);
        }
    }
}
