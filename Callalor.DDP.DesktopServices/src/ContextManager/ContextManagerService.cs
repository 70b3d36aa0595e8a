/*
 * Defines the lookup key for the context manager service, the abstract events an implementation
 * must supply, and the two argument types that carry the affected Context to handlers. Both
 * argument classes hold one settable Context. Each can be built empty, and in that case Context
 * stays null until it is assigned.
 */
using System;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.ContextManager
{
    public class ContextManagerService : IServiceInfo
    {
        // the guid
        public static readonly string GUID = "{07D771D5-808E-4c8f-B90F-496C9DDB823D}";
    }

    public abstract class ContextManagerEvents
    {
        public abstract event ContextCreatedEventHandler ContextCreated;

        public abstract event ContextStateChangedEventHandler ContextStateChanged;
    }

    public class ContextCreatedEventArgs : EventArgs
    {
        private Context _context;

        /// <summary>
        /// Leaves Context null; only the setter or the other constructor fills it.
        /// </summary>
        public ContextCreatedEventArgs()
        {

        }

        public ContextCreatedEventArgs(Context context)
        {
            _context = context;
        }

        public Context Context
        {
            get => _context;
            set => _context = value;
        }
    }

    public class ContextStateChangedEventArgs : EventArgs
    {
        private Context _context;

        public ContextStateChangedEventArgs()
        {

        }

        public ContextStateChangedEventArgs(Context context)
        {
            _context = context;
        }

        public Context Context
        {
            get => _context;
            set => _context = value;
        }
    }
}
