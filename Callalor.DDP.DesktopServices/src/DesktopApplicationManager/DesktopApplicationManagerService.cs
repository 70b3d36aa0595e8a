/*
 * Provides the lookup key for the desktop application manager service, the abstract set of
 * application lifecycle events an implementation must raise, and the argument objects passed with
 * them. The loading args name an application by assembly and type name, while the other stages
 * carry the application instance itself as a plain object. Only the loading and unloading args
 * have a writable Cancel flag, which starts false; every other value is fixed in the constructor.
 */
using System;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
    public class DesktopApplicationManagerService : IServiceInfo
    {
        public static readonly string GUID = "{35405E61-35DC-4dd9-9F5C-EC3EB9CE63AE}";
    }

    /// <summary>
    /// Carries the assembly and type names of an application about to be loaded. Cancel is the only
    /// member a handler can change. Because the args are a class, every handler and the code that
    /// raised the event share the same flag.
    /// </summary>
    public class DesktopApplicationLoadingEventArgs : EventArgs, IDesktopApplicationLoadingEventArgs
    {
        private readonly string assemblyName;
        private bool cancel;
        private readonly string typeName;

        public DesktopApplicationLoadingEventArgs(string assemblyName, string typeName)
        {
            this.assemblyName = assemblyName;
            this.typeName = typeName;
            cancel = false;
        }

        public string AssemblyName => assemblyName;

        public string TypeName => typeName;

        public bool Cancel
        {
            get => cancel;
            set => cancel = value;
        }
    }

    /// <summary>
    /// Counterpart of the loading args for unloading, which names the application by its instance
    /// rather than by names; Cancel again starts false.
    /// </summary>
    public class DesktopApplicationUnLoadingEventArgs : EventArgs, IDesktopApplicationUnLoadingEventArgs
    {
        private bool _cancel;
        private readonly object _desktopApplication;

        public DesktopApplicationUnLoadingEventArgs(object desktopApplication)
        {
            _desktopApplication = desktopApplication;
            _cancel = false;
        }

        public object DesktopApplication => _desktopApplication;

        public bool Cancel
        {
            get => _cancel;
            set => _cancel = value;
        }
    }

    public class DesktopApplicationLoadedEventArgs : EventArgs, IDesktopApplicationLoadedEventArgs
    {
        private readonly object _desktopApplication;

        public DesktopApplicationLoadedEventArgs(object desktopApplication)
        {
            _desktopApplication = desktopApplication;
        }

        public object DesktopApplication => _desktopApplication;
    }

    public class DesktopApplicationUnLoadedEventArgs : EventArgs, IDesktopApplicationUnLoadedEventArgs
    {
        private readonly object _desktopApplication;

        public DesktopApplicationUnLoadedEventArgs(object desktopApplication)
        {
            _desktopApplication = desktopApplication;
        }

        public object DesktopApplication => _desktopApplication;
    }

    public class DesktopApplicationActionsCreatedEventArgs : EventArgs
    {
        private readonly object _desktopApplication;

        public DesktopApplicationActionsCreatedEventArgs(object desktopApplication)
        {
            _desktopApplication = desktopApplication;
        }

        public object DesktopApplication => _desktopApplication;
    }

    public class DesktopApplicationInitializingEventArgs : EventArgs
    {
        private readonly object _desktopApplication;

        public DesktopApplicationInitializingEventArgs(object desktopApplication)
        {
            _desktopApplication = desktopApplication;
        }

        public object DesktopApplication => _desktopApplication;
    }

    /// <summary>
    /// Lifecycle events that each implementation must override, since they are declared abstract;
    /// each implementation supplies its own add and remove storage.
    /// </summary>
    public abstract class DesktopApplicationManagerEvents
    {
        public abstract event DesktopApplicationLoadingEventHandler DesktopApplicationLoading;
        public abstract event DesktopApplicationUnLoadingEventHandler DesktopApplicationUnLoading;

        public abstract event DesktopApplicationLoadedEventHandler DesktopApplicationLoaded;
        public abstract event DesktopApplicationUnLoadedEventHandler DesktopApplicationUnLoaded;

        public abstract event DesktopApplicationActionsCreatedEventHandler DesktopApplicationActionsCreated;

        public abstract event DesktopApplicationUserControlCreatedEventHandler DesktopApplicationUserControlCreated;

        public abstract event DesktopApplicationInitializingEventHandler DesktopApplicationInitializing;
    }
}
