/*
 * Keeps a Hashtable of Action objects keyed by their GUID, filled by RegisterAction and emptied by
 * UnRegisterAction or ClearAll. Callers get the manager through GetInstance.
 */
using System;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using System.Collections;

namespace Callalor.DDP.DDPMenuEditor
{
    public class DDPActionGUIDManager
    {
        private readonly Hashtable actionGUIDs = new Hashtable();

        private static readonly ServicesCreationManager<DDPActionGUIDManager> _serviceCreationManager = new ServicesCreationManager<DDPActionGUIDManager>();
        public static DDPActionGUIDManager GetInstance()
        {
            // Call the creation manager to get the singleton
            return _serviceCreationManager.GetServiceInstance();
        }

        public void RegisterAction(Callalor.DDP.DesktopObjects.Actions.Action action)
        {
            // Actions with an empty GUID are skipped. A GUID that is already present keeps its
            // first Action, so a later Action with the same GUID is ignored.
            if (action.GUID != string.Empty && !this.actionGUIDs.Contains(action.GUID))
            {
                this.actionGUIDs.Add(action.GUID, action);
            }
        }
        public void UnRegisterAction(Callalor.DDP.DesktopObjects.Actions.Action action)
        {
            this.actionGUIDs.Remove(action.GUID);
        }

        public Hashtable GetAllActionGUIDs()
        {
            // Returns the manager's own table rather than a copy, so any change a caller makes to
            // it changes what this manager holds.
            return this.actionGUIDs;
        }

        public void ClearAll()
        {
            this.actionGUIDs.Clear();
        }
        
    }
}
