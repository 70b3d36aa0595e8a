/*
 * Gives one instance-based access point to four shared managers. It holds no state of its own;
 * each property calls the matching static GetInstance on every read.
 */
using Callalor.DDP.FoundationObjects.Commands;
using Callalor.DDP.FoundationObjects.Events;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.FoundationObjects
{
    public class FoundationObjectsManager
    {
        /// <summary>
        /// Not cached; repeated reads depend on GetInstance returning the same object.
        /// </summary>
        public CommandManager CommandManager { get { return CommandManager.GetInstance ( ) ; } }

        public EventManager EventManager { get { return EventManager.GetInstance ( ) ; } }

        public ServiceManager ServiceManager { get { return ServiceManager.GetInstance ( ) ; } }

        public GlobalResourceManager GlobalResourceManager { get { return GlobalResourceManager.GetInstance ( ) ; } }
    }
}
