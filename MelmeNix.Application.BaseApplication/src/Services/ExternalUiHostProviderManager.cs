namespace MelmeNix.Application.Services
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.OEMInterfaces.ExternalUiHost;
    using MelmeNix.Application.OEMInterfaces.Services.ExternalUiHost;

    /// <summary>
    /// This class holds the one and only provider of an external UI host that will be used to show DTM GUIs
    /// instead of embedding them in the context of the frame. 
    /// </summary>
    [Export(typeof(IExternalUiHostProviderAccessor))]
    [Export(typeof(IExternalUiHostProviderRegistration))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExternalUiHostProviderManager : IExternalUiHostProviderRegistration, IExternalUiHostProviderAccessor
    {
        /// <summary>
        /// Holds the ExternalUiHost reference (if any)
        /// </summary>
        private IExternalUiHostProvider _externalUiHostProvider;

        /// <summary>
        /// Returns the registered instance of <see cref="IExternalUiHostProvider"/> (if any)
        /// </summary>
        /// <returns>Instance of <see cref="IExternalUiHostProvider"/> or null</returns>
        public IExternalUiHostProvider GetExternalUiHost()
        {
            // Returns null while no provider is registered, which callers treat as hosting DTM
            // GUIs inside the frame.
            return _externalUiHostProvider;
        }

        /// <summary>
        /// Registers the provider as the <see cref="IExternalUiHostProvider"/>
        /// </summary>
        /// <param name="uiHostProvider">Provider that will be registered as the <see cref="IExternalUiHostProvider"/></param>
        public void RegisterExternalUiHostProvider(IExternalUiHostProvider uiHostProvider)
        {
            // Only one provider is held; registering again silently replaces the previous one, and
            // passing null acts like unregistering.
            _externalUiHostProvider = uiHostProvider;
        }

        /// <summary>
        /// Unregisters any previously registered <see cref="IExternalUiHostProvider"/>. DTMs will now host
        /// their GUIs again inside the context of the frame.
        /// </summary>
        public void UnregisterExternalUiHostProvider()
        {
            _externalUiHostProvider = null;
        }
    }
}
