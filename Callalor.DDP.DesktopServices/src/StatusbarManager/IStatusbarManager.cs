/*
 * Declares status bar registration: a Statusbar is handed in and a string key comes back, and that
 * key then drives unregistering, activating and deactivating, each returning a bool.
 */
using Microsoft.Win32;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;

namespace Callalor.DDP.DesktopServices.StatusbarManager
{
    public interface IStatusbarManager
    {
        string RegisterStatusbar(Statusbar statusbar);
        bool UnRegisterStatusbar(string key);

        bool ActivateStatusbar(string key);
        bool DeActivateStatusbar(string key);

        StatusbarManagerEvents Events
        {
            get;
        }
    }
}
