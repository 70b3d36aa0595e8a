/*
 * Maps string action ids to action objects: CreateAction switches on the id, resolves the matching
 * action type through the common service locator, and returns it after VerifyAction and
 * UpdateState have run. Callers use the shared Instance and pass the id constants declared here,
 * so one action can hand work to another: drop hands off to move or copy, and device adding or
 * copying hands off to channel selection. The id strings are the only link between caller and
 * case, so a constant and its case label must stay equal. Whether a call yields a new or a reused
 * object depends on each action type's MEF creation policy.
 */
using ActiproSoftware.Windows.Controls.Docking;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Services;
using MelmeNix.Application.Services.Exceptions;
using MelmeNix.Runtime;
using System.ComponentModel.Composition.Hosting;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// VerifyAction comes from BaseActionFactory. The protected constructor lets only this class
    /// and subclasses create instances, so other code goes through Instance.
    /// </summary>
    public class ActionFactory : BaseActionFactory
    {
        /// <summary>
        /// Action id strings. Each is matched by one case label in CreateAction, and the shown
        /// callers pass these constants rather than literal strings.
        /// </summary>
        public const string RemoveDevice = "actionRemoveDevice";
        public const string RenameDevice = "actionRenameDevice";

        /// <summary>
        /// Combined online/offline id that resolves GoOnlineOfflineAction. GoOnline and GoOffline
        /// below resolve separate action types.
        /// </summary>
        public const string GoOnlineOffline = "actionGoOnlineOffline";

        public const string GoOnline = "actionGoOnline";
        public const string GoOffline = "actionGoOffline";
        public const string Upload = "actionUpload";
        public const string Download = "actionDownload";
        public const string UploadAllDevices = "actionUploadAllDevices";
        public const string DownloadAllDevices = "actionDownloadAllDevices";
        public const string OpenDTMGUI = "actionOpenDTMGUI";
        public const string Import = "actionImport";
        public const string ImportFromXml = "actionImportFromXml";
        /// <summary>
        /// Both export ids resolve ExportAction and differ only in the ExportProject flag that
        /// CreateAction sets.
        /// </summary>
        public const string ExportDtmToXml = "actionExport";
        public const string ExportProjectToXml = "actionExportProject";
        public const string ChannelFunctions = "actionChannelFunctions";
        public const string CommChannelSelect = "actionCommChannelSelect";
        public const string DTMContextMenu = "actionDTMContextMenu";
        public const string UpdateCatalogue = "actionUpdateCatalogue";
        public const string AddCatalogueDevice = "actionAddCatalogueDevice";
        public const string ClipboardCopy = "actionClipboardCopy";
        public const string ClipboardPaste = "actionClipboardPaste";
        public const string ClipboardCut = "actionClipboardCut";
        public const string Drop = "actionDrop";
        /// <summary>
        /// DropAction picks between MoveDevice and CopyDevice by these constants. Every value here
        /// must stay distinct from every other id, because duplicate case constants in the switch
        /// do not compile.
        /// </summary>
        public const string MoveDevice = "MoveDevice";
        public const string CopyDevice = "CopyDevice";
        public const string ReplaceDtm = "ReplaceDtm";

        /// <summary>
        /// Created lazily on the first Instance read and never reset here.
        /// </summary>
        private static ActionFactory _instance;

        protected ActionFactory() { }

        /// <summary>
        /// Creates the factory on first access and returns that same object on every later read.
        /// </summary>
        public static ActionFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ActionFactory();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Resolves the action for actionId; for example, CommChannelSelect yields a
        /// CommChannelSelectionAction from ServiceLocator.Current. The action is then passed to
        /// VerifyAction and refreshed with UpdateState before the caller invokes CommandHandler on
        /// it. An id that matches no case leaves action null, and that null is what reaches
        /// VerifyAction. The method is virtual, so a subclass can add ids.
        /// </summary>
        public virtual BaseAction CreateAction(string actionId)
        {
            BaseAction action = null;

            // Each case casts the locator result to its concrete type. If a registration returned
            // another type, the cast would throw InvalidCastException here.
            switch (actionId)
            {
                /* Network View */
                case RemoveDevice:
                    action = (RemoveDeviceAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(RemoveDeviceAction));
                    break;

                case RenameDevice:
                    action = (RenameDeviceAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(RenameDeviceAction));
                    break;

                case GoOnlineOffline:
                    action = (GoOnlineOfflineAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(GoOnlineOfflineAction));
                    break;

                case GoOnline:
                    action = (GoOnlineAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(GoOnlineAction));
                    break;

                case GoOffline:
                    action = (GoOfflineAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(GoOfflineAction));
                    break;

                case Upload:
                    action = (UploadAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(UploadAction));
                    break;

                case Download:
                    action = (DownloadAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(DownloadAction));
                    break;

                case UploadAllDevices:
                    action = (UploadAllDevicesAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(UploadAllDevicesAction));
                    break;

                case DownloadAllDevices:
                    action = (DownloadAllDevicesAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(DownloadAllDevicesAction));
                    break;

                case OpenDTMGUI:
                    action = (OpenDTMGUIAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(OpenDTMGUIAction));
                    break;

                /* Catalogue View */
                case Import:
                    action = (ImportAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ImportAction));
                    break;

                case ImportFromXml:
                    action = (ImportFromXmlAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ImportFromXmlAction));
                    break;

                case ExportDtmToXml:
                    // ExportProject is assigned on every call, so whichever ExportAction object
                    // the locator returns carries the mode of the id that was asked for: false for
                    // ExportDtmToXml, true for ExportProjectToXml.
                    var exportDtmAction = (ExportAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ExportAction));
                    exportDtmAction.ExportProject = false;
                    action = exportDtmAction;
                    break;

                case ExportProjectToXml:
                    var exportProjectAction = (ExportAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ExportAction));
                    exportProjectAction.ExportProject = true;
                    action = exportProjectAction;
                    break;

                case ChannelFunctions:
                    action = (ChannelFunctionAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ChannelFunctionAction));
                    break;

                case CommChannelSelect:
                    action = (CommChannelSelectionAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(CommChannelSelectionAction));
                    break;

                case DTMContextMenu:
                    action = (DTMContextMenuEntryAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(DTMContextMenuEntryAction));
                    break;

                case AddCatalogueDevice:
                    action = (AddCatalogueDeviceAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(AddCatalogueDeviceAction));
                    break;

                case UpdateCatalogue:
                    action = (UpdateCatalogueAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(UpdateCatalogueAction));
                    break;

                case ClipboardCopy:
                    action = (ExtendedCopyAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ExtendedCopyAction));
                    break;

                case ClipboardPaste:
                    action = (ExtendedPasteAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ExtendedPasteAction));
                    break;

                case ClipboardCut:
                    action = (ClipboardCutAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ClipboardCutAction));
                    break;

                case Drop:
                    action = (DropAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(DropAction));
                    break;

                case MoveDevice:
                    action = (MoveDeviceAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(MoveDeviceAction));
                    break;

                case CopyDevice:
                    action = (CopyDeviceAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(CopyDeviceAction));
                    break;

                case ReplaceDtm:
                    action = (ReplaceDtmAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(ReplaceDtmAction));
                    break;

                // The constant for this id is declared after the method. A const is usable
                // anywhere in its class, so its position does not matter.
                case CatalogueDeviceIdentExport:
                    action = (CatalogueDeviceIdentExportAction)CommonServiceLocator.ServiceLocator.Current.GetInstance(typeof(CatalogueDeviceIdentExportAction));
                    break;
            }

            // VerifyAction runs first, then UpdateState is called directly on the result.
            VerifyAction(action);
            action.UpdateState();
            return action;
        }

        /// <summary>
        /// Id matched by the last case in CreateAction, resolving CatalogueDeviceIdentExportAction.
        /// </summary>
        public const string CatalogueDeviceIdentExport = "actionCatalogueDeviceIdentExport";
    }
}
