/*
 * Keeps the status bars by a key built in RegisterStatusbar and tracks at most one active key.
 * Activating a bar first deactivates the bar that was active before it. Unregistering the active
 * bar deactivates it first, so listeners see Deactivated before the following Activated or
 * UnRegistered. Each change is reported through the events declared at the end.
 */
using System.Collections.Generic;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopServices.StatusbarManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopFoundationLayer.StatusbarManagerImplementation
{
    /// <summary>
    /// Keeps the status bars of the desktop applications by key; one of them is the active
    /// status bar of the frame.
    /// </summary>
    public class DFLStatusbarManager : StatusbarManagerEvents, IStatusbarManager
    {
        private readonly Dictionary<string, Statusbar> _statusbars = new Dictionary<string, Statusbar>();
        /// <summary>
        /// Null when no bar is active; otherwise a key of _statusbars, because UnRegisterStatusbar
        /// clears it before removing the bar.
        /// </summary>
        private string _activeKey;

        // Registered in the Services store because it is a singleton and needs to be easily found.
        public DFLStatusbarManager()
        {
            ServiceManager.GetInstance().RegisterService(StatusbarManagerService.GUID, this);
        }

        /// <summary>
        /// Gets the active status bar; null if none is active.
        /// </summary>
        public Statusbar ActiveStatusbar
        {
            get { return _activeKey != null ? _statusbars[_activeKey] : null; }
        }

        public string RegisterStatusbar(Statusbar statusbar)
        {
            // The key is the access path, prefixed by the GUID of the attached pool when there is
            // one, so the same access path in two pools gives two keys.
            string key = statusbar.AccessPath;
            if (statusbar.AttachedDesktopObjectPool != null)
            {
                key = statusbar.AttachedDesktopObjectPool.GUID + key;
            }
            // An existing key is overwritten and Registered is raised again for the new bar; if
            // that key is active, the new bar becomes the active one.
            _statusbars[key] = statusbar;
            if (StatusbarRegistered != null)
            {
                StatusbarRegistered(this, new StatusbarManagerEventArgs(statusbar));
            }
            return key;
        }

        public bool UnRegisterStatusbar(string key)
        {
            Statusbar statusbar;
            if (key == null || !_statusbars.TryGetValue(key, out statusbar))
            {
                return false;
            }
            if (key == _activeKey)
            {
                DeActivateStatusbar(key);
            }
            _statusbars.Remove(key);
            if (StatusbarUnRegistered != null)
            {
                StatusbarUnRegistered(this, new StatusbarManagerEventArgs(statusbar));
            }
            return true;
        }

        public bool ActivateStatusbar(string key)
        {
            Statusbar statusbar;
            if (key == null || !_statusbars.TryGetValue(key, out statusbar))
            {
                return false;
            }
            // Activating the bar that is already active deactivates nothing and raises Activated
            // again.
            if (_activeKey != null && _activeKey != key)
            {
                DeActivateStatusbar(_activeKey);
            }
            _activeKey = key;
            if (StatusbarActivated != null)
            {
                StatusbarActivated(this, new StatusbarManagerEventArgs(statusbar));
            }
            return true;
        }

        public bool DeActivateStatusbar(string key)
        {
            // Only the active key can be deactivated; any other key, known or not, returns false.
            if (key == null || key != _activeKey)
            {
                return false;
            }
            Statusbar statusbar = _statusbars[key];
            _activeKey = null;
            if (StatusbarDeactivated != null)
            {
                StatusbarDeactivated(this, new StatusbarManagerEventArgs(statusbar));
            }
            return true;
        }

        StatusbarManagerEvents IStatusbarManager.Events
        {
            get { return this; }
        }

        public override event StatusbarManagerEventHandler StatusbarRegistered;

        public override event StatusbarManagerEventHandler StatusbarUnRegistered;

        public override event StatusbarManagerEventHandler StatusbarActivated;

        public override event StatusbarManagerEventHandler StatusbarDeactivated;
    }
}
