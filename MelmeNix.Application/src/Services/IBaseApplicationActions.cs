/*
 * Device, catalogue, import, export and clipboard commands, each exposed as a read-only IAction.
 */
namespace MelmeNix.Application.Services
{
    public interface IBaseApplicationActions
    {
        IAction RemoveDevice { get; }
        
        IAction RenameDevice { get; }

        /// <summary>
        /// A combined online and offline action exists beside separate GoOnline and GoOffline
        /// actions, each with its own CanExecute.
        /// </summary>
        IAction GoOnlineOffline { get; }

        IAction GoOnline { get; }

        IAction GoOffline { get; }

        IAction Upload { get; }

        IAction Download { get; }

        /// <summary>
        /// Upload and download for all devices are separate actions from Upload and Download.
        /// </summary>
        IAction UploadAllDevices { get; }

        IAction DownloadAllDevices { get; }
        
        IAction OpenDTMGUI { get; }

        IAction Import { get; }

        IAction ImportFromXml { get; }

        IAction ExportDtmToXml { get; }

        IAction ExportProjectToXml { get; }

        IAction ChannelFunctions { get; }

        IAction CommChannelSelect { get; }

        IAction DTMContextMenu { get; }

        IAction UpdateCatalogue { get; }

        IAction AddCatalogueDevice { get; }

        IAction ClipboardCopy { get; }

        IAction ClipboardPaste { get; }

        IAction ClipboardCut { get; }

        IAction Drop { get; }

        IAction CatalogueDeviceIdentExport { get; }
    }
}
