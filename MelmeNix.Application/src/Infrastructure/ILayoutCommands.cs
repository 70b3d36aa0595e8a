/*
 * Bundles the layout commands: showing five tool views, arranging document windows, closing,
 * auto-hiding and resizing docking windows, closing all documents, and saving or resetting the
 * layout. Settable flags and text sit beside some commands, and INotifyPropertyChanged lets bound
 * controls follow their changes.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace MelmeNix.Application.Infrastructure
{
    public interface ILayoutCommands : INotifyPropertyChanged
    {
        ICommand ShowNetworkViewCommand { get; }

        ICommand ShowDeviceCatalogueViewCommand { get; }

        ICommand ShowGeneralInfoViewCommand { get; }

        ICommand ShowErrorLogViewCommand { get; }

        ICommand ShowFdtMonitorViewCommand { get; }

        ICommand CascadeWindowCommand { get; }

        ICommand TileHorizontallyWindowCommand { get; }

        ICommand TileVerticallyWindowCommand { get; }

        ICommand CloseDockingWindowCommand { get; }

        ICommand AutoHideWindowCommand { get; }

        /// <summary>
        /// Settable state kept beside AutoHideWindowCommand.
        /// </summary>
        bool AutoHideWindow { get; set; }
        
        bool CanAutoHideWindow { get; set; }

        ICommand IncreaseWidthCommand { get; }

        ICommand DecreaseWidthCommand { get; }

        ICommand IncreaseHeightCommand { get; }

        ICommand DecreaseHeightCommand { get; }

        ICommand ShowSelectedDeviceUiOnlyCommand { get; }

        /// <summary>
        /// Toggle and enabled flags kept beside ShowSelectedDeviceUiOnlyCommand.
        /// </summary>
        bool IsShowSelectedDeviceUiOnly { get; set; }

        bool IsShowSelectedDeviceUiOnlyEnabled { get; set; }

        ICommand CloseAllDocumentsCommand { get; }

        /// <summary>
        /// Tooltip text is settable, so it can change at run time.
        /// </summary>
        string CloseDocumentWindowsTooltip { get; set; }

        ICommand SaveLayoutCommand { get; }

        ICommand ResetWindowLayoutCommand { get; }
    }
}
