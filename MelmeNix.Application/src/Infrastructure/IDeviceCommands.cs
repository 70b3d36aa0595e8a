/*
 * Exposes the device and project commands as properties for binding, with property change
 * notification.
 */
using System.ComponentModel;
using System.Windows.Input;
using Cinch;
using Microsoft.Practices.Prism.Commands;

namespace MelmeNix.Application.Infrastructure
{
    public interface IDeviceCommands : INotifyPropertyChanged
    {
        ICommand AddDevice { get; }

        ICommand RemoveDevice { get; }

        /// <summary>
        /// RenameDevice is typed as a Prism DelegateCommand&lt;object&gt;, so callers can call
        /// RaiseCanExecuteChanged on it without a cast.
        /// </summary>
        DelegateCommand<object> RenameDevice { get; }

        /// <summary>
        /// AddDeviceWithGui is likewise exposed as its concrete Cinch SimpleCommand type.
        /// </summary>
        SimpleCommand<object, object> AddDeviceWithGui { get; }

        ICommand OpenDeviceDefaultGui { get; }

        ICommand Configuration { get; }

        ICommand UpdateCatalogue { get; }

        ICommand GoOnline { get; }

        ICommand GoOffline { get; }

        ICommand LoadFromDevice { get; }

        ICommand StoreToDevice { get; }

        ICommand Parameterize { get; }

        ICommand ParameterizeOnline { get; }

        ICommand OnlineCompare { get; }

        ICommand OfflineCompare { get; }

        ICommand Observe { get; }

        ICommand Diagnosis { get; }

        ICommand ScanAndSelect { get; }

        ICommand ScanAndCreate { get; }

        ICommand ImportFromFile { get; }

        ICommand ExportDtmToXml { get; }

        ICommand ExportProjectToXml { get; }

        ICommand CreatePdfReport { get; }

        ICommand CreateProjectPdfReport { get; }

        ICommand ExportToHtml { get; }

        ICommand ExportEverythingToHtml { get; }

        ICommand ChannelFunctions { get; }

        ICommand GetDtmInfo { get; }

        ICommand ReplaceDtm { get; }

        ICommand GetDtmInfoForCatalogue { get; }

        ICommand Cut { get; }

        ICommand Copy { get; }

        ICommand Paste { get; }

        ICommand SortChildren { get; }

        ICommand ExpandAll { get; }

        ICommand CollapseAll { get; }

        /// <summary>
        /// This is the only command with a setter, so it can be assigned after the implementing
        /// object is built.
        /// </summary>
        ICommand ExportDeviceIdentInfo { get; set; }
    }
}
