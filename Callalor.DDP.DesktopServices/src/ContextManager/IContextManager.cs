using Microsoft.Win32;

using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.ContextManager
{
    /// <summary>
    /// Obtained as a service; contexts are switched by their guid string, and creation and state
    /// changes are reported through Events.
    /// </summary>
    public interface IContextManager
    {
        /// <summary>Activate or deactivate the context given in guid.</summary>
        void ActivateContext(string guid, bool enabled);

        /// <summary>Get the events of the context manager.</summary>
        ContextManagerEvents Events { get; }
    }
}
