using System;
using System.Windows;
using Fdt;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Dtm.AccessControl;
using Fdt.Dtm.DataAccess;
using Fdt.Dtm.Ui;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Network;
using Fdt.Frame.Ui;

namespace MelmeNix.Runtime.Callbacks
{
    /// <summary>
    /// What the frame application gives the runtime: its database, its user interface and its
    /// address handling.
    /// </summary>
    public interface IEnvironment
    {
        IDBAdapter2 Database { get; }

        IEnvironmentGui EnvironmentGui { get; }

        IEnvironmentCommChannels EnvironmentCommChannels { get; }

        ICustomBusAddressProvider CustomBusAddressProvider { get; }

        IDTMCallbackInterceptor CallbackInterceptor { get; }

        IClrExtensionManager ClrExtensionManager { get; }

        IMultiUserEnvironment MultiUserEnvironment { get; }
    }

    public interface IEnvironmentFdt1
    {
        IEnvironmentCommChannelsFdt1 EnvironmentCommChannelsFdt1 { get; }

        ICustomBusAddressProviderFdt1 CustomBusAddressProviderFdt1 { get; }
    }

    /// <summary>
    /// Windows, dialogs and progress of the frame application, for DTM user interfaces.
    /// </summary>
    public interface IEnvironmentGui
    {
        string GetWindowCaption (string dtmID, string defaultCaption, bool defaultCaptionIsApplicationID);

        bool NotifyUiFunctionFailedToClose (string dtmId, UiFunction uiFunction, string dtmTag, bool unexpectedError);

        IEnvironmentDialog OpenDialog (string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback);

        IEnvironmentWindow OpenWindow (string dtmID, string caption, string functionID, bool isDefaultOfflineWindow, bool isDefaultOnlineWindow, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback);

        DTMDialog.ResultMessageEnum ShowDialog (string dtmID, string text, string caption, DTMDialog.MessageButtonsEnum buttons, DTMDialog.MessageTypeEnum icon, DTMDialog.DefaultMessageButtonsEnum defaultButton, string helpFile, string helpContext);

        IProgressUi ShowProgress (string dtmId, string caption, CancelEventHandler cancelCallback);

        bool BringToFrontIfNeeded (ExecutableFunction executableFunction, string dtmId);
    }

    /// <summary>
    /// A window the frame opened for a DTM user interface.
    /// </summary>
    public interface IEnvironmentWindow
    {
        void RequestFocus ();
    }

    /// <summary>
    /// A window that hosts a WPF DTM user interface.
    /// </summary>
    public interface IEnvironmentDtmUiHostWpf
    {
        void AddWPFControl (UIElement control);

        void CloseWindow ();
    }

    /// <summary>
    /// A window that hosts a Windows Forms DTM user interface.
    /// </summary>
    public interface IEnvironmentDtmUiHostWinForms
    {
        void AddWinFormsControl (System.Windows.Forms.Control control);
    }

    /// <summary>
    /// A window whose DTM user interface runs in another process.
    /// </summary>
    public interface IEnvironmentDtmUiHostRemote
    {
        bool OnDtmCloseRequest ();
    }

    /// <summary>
    /// The DTM user interface's side of a window: the frame asks through it.
    /// </summary>
    public interface IEnvironmentWindowCallback
    {
        bool CloseRequest (bool forced);
    }

    public interface IEnvironmentWindowCallbackFdt2 : IEnvironmentWindowCallback
    {
        IUiStatusFacade UiStatus { get; }
    }

    public delegate void DataSourceChangedEventHandler (DataSource newDataSource);

    public delegate void ModifiedChangedEventHandler (Guid dtmSystemTag, bool modified);

    public delegate void DeviceStatusChangedEventHandler (Guid dtmSystemTag, DeviceStatus newDeviceStatus);

    public delegate void ServiceModeActiveChangedEventHandler (bool serviceModeIsActive, string descriptor);

    public delegate void ParametersSummaryStateChangedEventHandler (ParametersSummaryState newSummaryState);

    /// <summary>
    /// Status of the DTM behind a user interface (online, communicating, modified, device
    /// status) that the frame shows around it.
    /// </summary>
    public interface IUiStatusFacade
    {
        bool IsCommunicationAllowed { get; }

        OnlineState OnlineState { get; }

        bool CommunicationInProgress { get; }

        DataSource DataSource { get; }

        ModificationInDtm ModifiedInDtm { get; }

        ModificationInDevice ModifiedInDevice { get; }

        bool ServiceModeIsActive { get; }

        ParametersSummaryState ParameterSummaryState { get; }

        event CommunicationInProgressChangedEventHandler CommunicationInProgressChanged;

        event DataSourceChangedEventHandler DataSourceChanged;

        event ModifiedChangedEventHandler ModifiedInDtmChanged;

        event ModifiedChangedEventHandler ModifiedInDeviceChanged;

        event ParametersSummaryStateChangedEventHandler ParametersSummaryStateChanged;

        event OnlineStateChangedEventHandler OnlineStateChanged;

        event ServiceModeActiveChangedEventHandler ServiceModeActiveChanged;

        event DeviceStatusChangedEventHandler DeviceStatusChanged;

        IAsyncResult BeginReadDeviceStatus (ProgressCallback progress, AsyncCallback callback, object asyncState);

        DeviceStatus EndReadDeviceStatus (IAsyncResult asyncResult);
    }

    /// <summary>
    /// Host of a DTM web user interface.
    /// </summary>
    public interface IDtmWebUiHost
    {
    }

    public interface IEnvironmentCommChannels
    {
    }

    public interface IEnvironmentCommChannelsFdt1
    {
    }

    public interface IDTMCallbackInterceptor
    {
    }

    public interface IClrExtensionManager
    {
    }

    public interface IMultiUserEnvironment
    {
    }

    /// <summary>
    /// Receives what the runtime and the DTMs log.
    /// </summary>
    public interface ILogEventListener
    {
        void LogEvent (LogEventTypeEnum eventType, string eventSource, string message, string parameters, string dtmId, string dtmLabel);

        void LogEvent (LogEventTypeEnum eventType, string eventSource, string message);

        void LogEvent (LogEvent eventData);

        void NotifyAuditTrail (Fdt.Frame.AuditTrail.AuditTrailEvent eventData);
    }

    /// <summary>
    /// A bus address as the application shows and sorts it.
    /// </summary>
    public interface ICustomBusAddress
    {
        string DisplayAddress { get; }

        string SortAddress { get; }
    }

    public interface ICustomBusAddressProvider
    {
        ICustomBusAddress GetBusAddressForFdt1 (Guid protocolId, string protocolXmlDocument);

        ICustomBusAddress GetBusAddressForFdt2 (Guid protocolId, DeviceAddress deviceAddress);

        bool IsProtocolSupported (Guid protocolId);
    }

    public interface ICustomBusAddressProviderFdt1
    {
        bool IsProtocolSupported (Guid protocolId);

        ICustomBusAddress GetBusAddressForFdt1 (Guid protocolId, string protocolXmlDocument);
    }

    /// <summary>
    /// Texts and answers of the message boxes DTMs ask the frame to show.
    /// </summary>
    public static class DTMDialog
    {
        public enum MessageButtonsEnum
        {
            MessageButtonsOK,
            MessageButtonsOKCancel,
            MessageButtonsYesNo,
            MessageButtonsYesNoCancel,
            MessageButtonsRetryCancel,
            MessageButtonsAbortRetryIgnore,
        }

        public enum DefaultMessageButtonsEnum
        {
            DefaultMessageButton,
            DefaultMessageButtonsMsgBoxHelp,
            DefaultMessageButtonsMsgBoxSetForeground,
            DefaultMessageButton2,
            DefaultMessageButton3,
        }

        public enum MessageTypeEnum
        {
            MessageTypeInformation,
            MessageTypeExclamation,
            MessageTypeQuestion,
            MessageTypeStop,
        }

        public enum ResultMessageEnum
        {
            ResultMessageOK,
            ResultMessageCancel,
            ResultMessageYes,
            ResultMessageNo,
            ResultMessageRetry,
            ResultMessageIgnore,
            ResultMessageContinue,
            ResultMessageTryAgain,
        }
    }

    public enum LogEventTypeCustomEnum
    {
        Information,
        Warning,
        Error,
    }
}
