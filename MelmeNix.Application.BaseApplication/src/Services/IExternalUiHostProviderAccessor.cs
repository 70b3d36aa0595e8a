using MelmeNix.Application.OEMInterfaces.ExternalUiHost;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// The interface for managing accessing the <see cref="IExternalUiHostProvider"/> implementations.
    /// </summary>
    public interface IExternalUiHostProviderAccessor
    {
        /// <summary>
        /// Gets the active external UI host instance.
        /// </summary>
        /// <returns>The active external UI host provider instance.</returns>
        IExternalUiHostProvider GetExternalUiHost();
    }
}
