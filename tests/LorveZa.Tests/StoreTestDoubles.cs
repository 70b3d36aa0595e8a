/*
 * Supplies the collaborators that StoreServiceTests hands to StoreService. These are an in-memory
 * FDT 1.2 device type that is also its own DTM entry and type info, a marshal that runs UI work
 * inline, and a logger that keeps only error messages. There is also a dialog service that records
 * each terms dialog's parameters and answers with a settable value. A service locator serves only
 * that dialog's view model, and the user settings class just holds values.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Threading;
using CommonServiceLocator;
using Fdt;
using Fdt.Dtm;
using Fdt.Interfaces;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace LorveZa.Tests
{
    /// <summary>
    /// An installed FDT 1.2 device type with its DTM, as the catalogue describes it (this machine
    /// hosts no FDT 1.2 DTM).
    /// </summary>
    internal sealed class Fdt12DeviceType : IDeviceTypeInfoEntry, IDtmInfoEntryFdt1, ITypeInfoProvider
    {
        public Fdt12DeviceType(string vendor, string name, string version)
        {
            Name = name;
            Version = version;
            VendorName = vendor;
        }

        public string VendorName { get; }
        public string Id => string.Empty;
        public string IdVersion => Version;
        public string Name { get; }
        public string Description => Name;
        /// <summary>
        /// A new vendor entry is built on every read, carrying only the vendor name.
        /// </summary>
        public IDtmVendorEntry Vendor => new VendorEntry { Name = VendorName };
        public string Version { get; }
        public string Date => "2020-01-01";
        public string FdtVersion => "1.2.0";
        public DtmCategory DTMType => DtmCategory.Device;
        /// <summary>
        /// The device type information is named after the device, e.g. "Pressure Sensor
        /// information".
        /// </summary>
        public string FDTXml => "<fdt:DtmDeviceTypes xmlns:fdt=\"x-schema:FDTDTMInfoSchema.xml\"><fdt:DtmDeviceType deviceTypeInformation=\"" + Name + " information\"/></fdt:DtmDeviceTypes>";
        /// <summary>
        /// This object is its own DTM entry, its own type info provider and, through DeviceTypes,
        /// its own only device type, so all these views share one name, version and vendor.
        /// </summary>
        public IDtmInfoEntry DTM => this;
        /// <summary>
        /// Every list member returns an empty array, and a new one on each read.
        /// </summary>
        public IDeviceClassificationEntry[] Classifications => new IDeviceClassificationEntry[0];
        public IDeviceIdentificationEntry[] DeviceIdentifications => new IDeviceIdentificationEntry[0];
        public IDtmTypeEntry Type => null;
        public IProtocolEntry[] RequiredProtocols => new IProtocolEntry[0];
        public IProtocolEntry[] SupportedProtocols => new IProtocolEntry[0];
        public ILanguageEntry[] SupportedLanguages => new ILanguageEntry[0];
        public IDataSetFormatEntry CurrentDataSetFormatInfo => null;
        public ISupportedDataSetFormatEntry[] SupportedDataSetFormatInfos => new ISupportedDataSetFormatEntry[0];
        public ITypeInfoProvider TypeInfo => this;
        /// <summary>
        /// The DTM type id is the device name.
        /// </summary>
        public string DtmTypeId => Name;
        public string DtmRootPath => string.Empty;
        public string DtmInitData => string.Empty;
        public IDeviceTypeInfoEntry[] DeviceTypes => new IDeviceTypeInfoEntry[] { this };
        /// <summary>
        /// Vendor and name joined by a dot, e.g. "Vendor A.Pressure Sensor". The same value is the
        /// type info's Identifier and the DtmId that ToDtmInfo sets.
        /// </summary>
        public string ProgId => VendorName + "." + Name;
        /// <summary>
        /// The explicit implementations expose the same values under the type info interface's
        /// names.
        /// </summary>
        string ITypeInfoProvider.ID => Id;
        string ITypeInfoProvider.Identifier => ProgId;
        string ITypeInfoProvider.Vendor => VendorName;
        string ITypeInfoProvider.Descriptor => Description;
        /// <summary>
        /// Callers going through the type info see FDT version 1.2.
        /// </summary>
        FDTVersion ITypeInfoProvider.SupportedFDTVersion => FDTVersion.FdtVersion12;
        BusProtocol[] ITypeInfoProvider.RequiredProtocols => new BusProtocol[0];
        BusProtocol[] ITypeInfoProvider.SupportedProtocols => new BusProtocol[0];
        string[] ITypeInfoProvider.Classifications => new string[0];
        DatasetFormat ITypeInfoProvider.CurrentDataSetFormat => default(DatasetFormat);

        public MelmeNix.Application.Model.DtmInfo ToDtmInfo()
        {
            // Returns a new DtmInfo on each call; its TypeInfoEntry and TypeInfo both point back
            // to this object.
            return new MelmeNix.Application.Model.DtmInfo { DtmId = ProgId, DeviceName = Name, DeviceVendor = VendorName, DeviceVersion = Version, TypeInfoEntry = this, TypeInfo = this };
        }

        private sealed class VendorEntry : IDtmVendorEntry
        {
            public string Name { get; set; }
        }
    }

    /// <summary>
    /// Runs the UI thread's work at once, on the calling thread.
    /// </summary>
    internal sealed class ImmediateMarshal : IMarshal
    {
        /// <summary>
        /// Every caller counts as being on the UI thread.
        /// </summary>
        public bool CheckAccess() => true;
        /// <summary>
        /// Both the synchronous and the asynchronous variants run the action before returning, so
        /// queued UI work happens in the caller's order.
        /// </summary>
        public void ToUiThread(Action action) => action();
        public void AsyncToUiThread(Action action) => action();
        /// <summary>
        /// The priority is ignored.
        /// </summary>
        public void AsyncToUiThread(Action action, DispatcherPriority dispatcherPriority) => action();
    }

    internal sealed class RecordingLoggingService : ILoggingService
    {
        /// <summary>
        /// A thread-safe queue, so errors can be added from any thread while the test reads them.
        /// </summary>
        public ConcurrentQueue<string> Errors { get; } = new ConcurrentQueue<string>();
        public LoggingEvents Events => null;
        public bool ErrorLogListenerActive { get; set; }
        /// <summary>
        /// FDT log events and the settings calls are dropped. Only the message text of DTM errors
        /// and error log events is kept.
        /// </summary>
        public void FdtLogEvent(LogEventTypeEnum eventType, string eventSource, string message) { }
        public void FdtLogEvent(LogEventTypeEnum eventType, string eventSource, string message, string parameters, string dtmId, string dtmLabel) { }
        public void DtmErrorLogEvent(IDTMListItem dtmInfo, string message) => Errors.Enqueue(message);
        public void ErrorLogEvent(string logParameter, string logSource, string message) => Errors.Enqueue(message);
        public void UpdateLogSetting(LogModel logModel) { }
        public LogModel RetriveLogSetting() => null;
        public void UpdateLogSetting(AuditTrailModel logModel) { }
        public AuditTrailModel RetriveAuditTrailSetting() => null;
    }

    /// <summary>
    /// The user answering a dialog: the vendor terms dialog is answered with Answer.
    /// </summary>
    internal sealed class AnsweringDialogService : IDialogService
    {
        /// <summary>
        /// Starts as true, so a dialog shown before a test changes it, such as the vendor's upload
        /// terms, is accepted.
        /// </summary>
        public bool? Answer { get; set; } = true;
        /// <summary>
        /// One entry per shown dialog, in order: the parameters its view model was initialized
        /// with.
        /// </summary>
        public List<object[]> Shown { get; } = new List<object[]>();
        public void Close(IDialogViewModel viewModel) { }

        public bool? ShowDialog(IDialogViewModel viewModel)
        {
            // The cast assumes every dialog is a TermsDialogViewModel, the only view model that
            // DialogLocator hands out.
            Shown.Add(((TermsDialogViewModel)viewModel).Parameters);
            return Answer;
        }
    }

    internal sealed class TermsDialogViewModel : IDialogViewModel
    {
        public event EventHandler DialogClosed = delegate { };
        public object[] Parameters { get; private set; }
        public bool? DialogResult { get; set; }
        public bool IsTopMost { get; set; }
        public DialogPosition DialogPosition { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// Keeps the parameters as given; the tests expect the vendor name and then its terms text.
        /// </summary>
        public void Initialize(params object[] parameters) => Parameters = parameters;
    }

    /// <summary>
    /// Hands out the vendor terms dialog by the name the store service asks for.
    /// </summary>
    internal sealed class DialogLocator : ServiceLocatorImplBase
    {
        protected override object DoGetInstance(Type serviceType, string key)
        {
            // Only this type and key pair is served. Any other request throws ActivationException
            // with the type and key in its message.
            if (serviceType == typeof(IDialogViewModel) && key == "VendorRepositoryGTCDialog")
            {
                return new TermsDialogViewModel();
            }
            throw new ActivationException(serviceType + " " + key);
        }

        /// <summary>
        /// GetAllInstances always yields nothing.
        /// </summary>
        protected override IEnumerable<object> DoGetAllInstances(Type serviceType) => new object[0];
    }

    internal sealed class UserSettings : IUserSettings
    {
        public string CurrentCulture { get; set; }
        public bool IsTouchMode { get; set; }
        public bool IsFilterOnAllowed { get; set; }
        public bool IsAskBeforeExit { get; set; }
        public bool IsShowStartScreen { get; set; }
        public bool IfUpdateCatalogAfterDtmInstallation { get; set; }
        public bool IsShowChannelNameInDeviceSummary { get; set; }
        public bool IsStartUpMaximized { get; set; }
        /// <summary>
        /// Fixed at false. Every other property only stores what is set, and the four methods at
        /// the end do nothing.
        /// </summary>
        public bool IsAskBeforeUpdating => false;
        public string ImportExportFileDefaultDirectory { get; set; }
        public string OpenSaveFileDefaultDirectory { get; set; }
        public StringCollection RecentFiles { get; set; }
        public StringCollection RecentFolders { get; set; }
        public int LastUserRole { get; set; }
        public bool IsAllowAutoScrollForMonitorView { get; set; }
        public bool IsAllowAutoScrollForErrorLogView { get; set; }
        public bool ShowSelectedDeviceUiOnly { get; set; }
        public string PdfReportDefaultDirectory { get; set; }
        public bool IsPdfReportNameFollowByTimestamp { get; set; }
        public string WindowStartupPosition { get; set; }
        public string WindowStartupState { get; set; }
        public bool IsDtmDeveloperMode { get; set; }
        /// <summary>
        /// The cache folder and its size are the only settings CreateService fills in.
        /// </summary>
        public string DownloadCacheFolder { get; set; }
        public long DownloadCacheFolderSize { get; set; }
        public bool IsUpgradeFromPreviousSetting { get; set; }
        public void UpdateSettings() { }
        public void Upgrade() { }
        public void Save() { }
        public void Reload() { }
    }
}
