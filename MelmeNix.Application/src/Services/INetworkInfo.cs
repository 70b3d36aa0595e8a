/*
 * One device node as the network view shows it: names, versions, dates, icons, state, progress and
 * ordering. It extends INotifyPropertyChanged, so a binding to a member updates only when the
 * implementation raises PropertyChanged with that member's name. The using aliases pin IDtmInfo
 * and CustomVersion to the Infrastructure namespace, and aliases take precedence over same-named
 * types brought in by the namespace usings.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using MelmeNix.Runtime;
using IDtmInfo = MelmeNix.Application.Infrastructure.IDtmInfo;
using CustomVersion = MelmeNix.Application.Infrastructure.CustomVersion;

namespace MelmeNix.Application.Services
{
    public interface INetworkInfo : INotifyPropertyChanged
    {
        string AutomationId { get; set; }

        bool IsSelected { get; set; }

        /// <summary>
        /// The indication of Root Node
        /// </summary>
        bool IsRootNode { get; }
 
        string BusAddressForSorting { get; }

        string Address { get; }

        string Channel { get; set; }

        string DeviceDate { get; set; }

        string DeviceName { get; set; }

        string DeviceType { get; set; }

        string DeviceVendor { get; set; }

        /// <summary>
        /// Read-only text beside the settable DeviceVersion; a binding to this text refreshes only
        /// if setting the version also raises a notice for this name.
        /// </summary>
        string DisplayedDeviceVersion { get; }

        CustomVersion DeviceVersion { get; set; }

        string IsNodeChangedForDisplay { get; }

        bool IsNodeChanged { get; set; }

        string DtmDate { get; set; }

        ImageSource DtmLargeIcon { get; set; }

        ImageSource DtmSmallIcon { get; set; }

        string DtmId { get; set; }

        string DtmName { get; set; }

        string DtmNotes { get; set; }

        /// <summary>
        /// Likewise, this is read-only text beside the settable State below.
        /// </summary>
        string DtmState { get; }

        string Summary { get; }

        string DtmVendor { get; set; }

        CustomVersion DtmVersion { get; set; }
        
        CustomVersion FdtVersion { get; set; }
        
        string ParentDtmId { get; set; }

        int Progress { get; set; }

        Visibility ProgressVisibility { get; set; }

        /// <summary>
        /// Indicates whether this node is under progress operation.
        /// </summary>
        bool IsUnderProgressOperation { get; set; }

        string Protocol { get; set; }

        string ActiveProtocol { get; set; }

        DTMStateEnum State { get; set; }

        string Tag { get; set; }

        bool IsDtmNotInstalled { get; set; }

        IDtmInfo DtmInfo { get; }

        IDTMListItem DtmListItem { get; }

        long OriginalOrder { get; set; }

        long SortOrder { get; set; }

        /// <summary>
        /// Written as System.Guid because the file has no using System.
        /// </summary>
        System.Guid LastActivedDockingWindowUniqueId { get; set; }

        /// <summary>
        /// Only the service is passed, so any refreshed data must be read from that service.
        /// </summary>
        void OnDtmInfoUpdated(MelmeNix.Application.Infrastructure.IDtmInfoService dtmInfoService);
    }
}
