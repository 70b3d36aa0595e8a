/*
 * Gives the rest of the application one place to reach its standard actions: each IAction property
 * forwards to the ActionFactory.Instance singleton with that action's key and returns what the
 * factory creates. The class keeps no fields, so nothing is cached here and every property read is
 * a new factory call. MEF exports it as IBaseApplicationActions with a shared creation policy, so
 * importers get one instance; any state the actions hold sits behind the factory.
 */
using System.ComponentModel.Composition;

using MelmeNix.Application.Services;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Class defines all available base application actions to bepopulated
    /// </summary>
    [Export(typeof(IBaseApplicationActions))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BaseApplicationActions : IBaseApplicationActions
    {
        #region Public Properties

        /// <summary>
        /// Every read asks ActionFactory for the action by a fixed key; the keys must match the
        /// names the factory knows.
        /// </summary>
        public IAction AddCatalogueDevice
        {
            get
            {
                // A caller that keeps the returned IAction keeps working with that object; reading
                // the property again calls the factory again, and whether that gives the same
                // object is up to the factory.
                return ActionFactory.Instance.CreateAction("actionAddCatalogueDevice");
            }
        }

        public IAction ChannelFunctions
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionChannelFunctions");
            }
        }

        /// <summary>
        /// Cut, copy and paste each have their own key, so they are three separate factory requests
        /// and nothing here links them.
        /// </summary>
        public IAction ClipboardCopy
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionClipboardCopy");
            }
        }

        public IAction ClipboardCut
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionClipboardCut");
            }
        }

        public IAction ClipboardPaste
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionClipboardPaste");
            }
        }

        public IAction CommChannelSelect
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionCommChannelSelect");
            }
        }

        /// <summary>
        /// The key is matched as written, with DTM in capitals, so it must be spelled here exactly
        /// as the factory expects.
        /// </summary>
        public IAction DTMContextMenu
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionDTMContextMenu");
            }
        }

        /// <summary>
        /// Download and Upload use literal keys, while their all-devices counterparts below take
        /// their keys from ActionFactory constants.
        /// </summary>
        public IAction Download
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionDownload");
            }
        }

        public IAction DownloadAllDevices
        {
            get
            {
                // The key is the ActionFactory.DownloadAllDevices constant, so renaming it in the
                // factory also updates this property; the literal keys elsewhere in this class are
                // not updated by such a change.
                return ActionFactory.Instance.CreateAction(ActionFactory.DownloadAllDevices);
            }
        }

        public IAction Drop
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionDrop");
            }
        }

        /// <summary>
        /// Used by the device ident CSV export.
        /// </summary>
        public IAction CatalogueDeviceIdentExport
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionCatalogueDeviceIdentExport");
            }
        }

        /// <summary>
        /// Key is "actionExport", not named after the property.
        /// </summary>
        public IAction ExportDtmToXml
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionExport");
            }
        }

        /// <summary>
        /// Key is "actionExportProject", not named after the property.
        /// </summary>
        public IAction ExportProjectToXml
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionExportProject");
            }
        }

        public IAction GoOffline
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionGoOffline");
            }
        }

        public IAction GoOnline
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionGoOnline");
            }
        }

        /// <summary>
        /// Separate key from GoOnline and GoOffline.
        /// </summary>
        public IAction GoOnlineOffline
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionGoOnlineOffline");
            }
        }

        /// <summary>
        /// Import and ImportFromXml ask for different keys, so the factory can map and change each
        /// one separately.
        /// </summary>
        public IAction Import
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionImport");
            }
        }

        public IAction ImportFromXml
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionImportFromXml");
            }
        }

        public IAction OpenDTMGUI
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionOpenDTMGUI");
            }
        }

        /// <summary>
        /// ClipboardCutAction also requests this key by its literal string, so a rename must change
        /// both.
        /// </summary>
        public IAction RemoveDevice
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionRemoveDevice");
            }
        }

        public IAction RenameDevice
        {
            get
            {
                // Renaming a device has its own key, separate from RemoveDevice, so changing one
                // key leaves the other request as it is.
                return ActionFactory.Instance.CreateAction("actionRenameDevice");
            }
        }

        public IAction UpdateCatalogue
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionUpdateCatalogue");
            }
        }

        public IAction Upload
        {
            get
            {
                return ActionFactory.Instance.CreateAction("actionUpload");
            }
        }

        public IAction UploadAllDevices
        {
            get
            {
                // As with DownloadAllDevices, the key is the factory's own constant, so this
                // getter and the factory use the same key for this action.
                return ActionFactory.Instance.CreateAction(ActionFactory.UploadAllDevices);
            }
        }
        #endregion Public Properties
    }
}
