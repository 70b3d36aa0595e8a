/*
 * Registers one external UI host provider. Unregistering takes no argument, so callers need not
 * pass back the instance they registered.
 */
using MelmeNix.Application.OEMInterfaces.ExternalUiHost;

namespace MelmeNix.Application.OEMInterfaces.Services.ExternalUiHost
{
    public interface IExternalUiHostProviderRegistration
    {
        void RegisterExternalUiHostProvider(IExternalUiHostProvider uiHostProvider);

        void UnregisterExternalUiHostProvider();
    }
}
