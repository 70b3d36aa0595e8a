/*
 * A shared MEF part that serves as the application's IEnvironment. It exposes the project database
 * through IProjectPersistence and a GUI service. For the GUI, it prefers the one held by the FDT
 * container service and otherwise falls back to a lazily imported BaseAppEnvironmentGui. The
 * channel, extension, interceptor and multi-user members return null here.
 */
using System;
using System.ComponentModel.Composition;
using Cynorix.ClrExtension;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// With the shared creation policy, all importers of IEnvironment receive the same instance.
    /// </summary>
    [Export(typeof(IEnvironment))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BaseAppEnvironment : IEnvironment, IEnvironmentFdt1
    {
        private readonly IProjectPersistence _projectPersistence;
        private readonly IFDTCONTAINERService _fdtContainerService;

        /// <summary>
        /// Being Lazy, the fallback GUI part is created only when EnvironmentGui first needs it.
        /// </summary>
        [Import]
        private Lazy<BaseAppEnvironmentGui> AppEnvironmentGui { get; set; }

        [Import]
        public ICustomBusAddressProvider CustomBusAddressProvider { get; set; }

        public IEnvironmentCommChannelsFdt1 EnvironmentCommChannelsFdt1 => null;

        [Import]
        public ICustomBusAddressProviderFdt1 CustomBusAddressProviderFdt1 { get; set; }

        public IDTMCallbackInterceptor CallbackInterceptor => null;

        [ImportingConstructor]
        public BaseAppEnvironment(IProjectPersistence projectPersistence, IFDTCONTAINERService fdtCONTAINERService)
        {
            _projectPersistence = projectPersistence;
            _fdtContainerService = fdtCONTAINERService;
        }

        /// <inheritdoc/>
        public IClrExtensionManager ClrExtensionManager => null;

        /// <summary>
        /// Gets the database adapter instance. 
        /// </summary>
        public IDBAdapter2 Database => _projectPersistence?.DbAdapter;

        /// <summary>
        /// Gets the communication channel topology service instance.
        /// </summary>
        public IEnvironmentCommChannels EnvironmentCommChannels => null;

        /// <summary>
        /// Gets the environment GUI instance.
        /// </summary>
        public IEnvironmentGui EnvironmentGui
        {
            get
            {
                // Without a container service, the local GUI is used. With one, its GUI is used
                // unless it returns null, in which case the local GUI is used again.
                if(_fdtContainerService == null)
                {
                    return AppEnvironmentGui.Value;
                }
                IEnvironmentGui environmentGui = _fdtContainerService.EnvironmentGUI;
                return environmentGui ?? AppEnvironmentGui.Value;
            }
        }

        /// <summary>
        /// Gets the multi user environment interface.
        /// </summary>
        public IMultiUserEnvironment MultiUserEnvironment => null;
    }
}
