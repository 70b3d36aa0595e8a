/*
 * Declares the event argument classes and delegate signatures the runtime uses to report progress,
 * DTM activity, topology changes, catalogue updates and log entries. Most DTM delegates name the
 * DTM only by its string id and pass any result as plain parameters. The found-DTM argument
 * classes expose a settable flag that starts as true, so a handler can mark a DTM or device type
 * to be left out of the catalogue. LogEvent is a plain settable record with no checks.
 */
using System;
using System.Collections.Generic;
using Fdt.Communication;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// Progress of a long runtime operation.
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Says which kind of operation a progress report belongs to, so a listener can tell
        /// catalogue, loading, transfer and report progress apart.
        /// </summary>
        public enum ProgressType
        {
            Known,
            Text,
            Show,
            DtmCatalogue,
            DtmLoading,
            Upload,
            UploadProgress,
            Download,
            Transfer,
            Import,
            Export,
            ReportGeneration,
            PDFReportExport,
        }

        /// <summary>
        /// Values are stored exactly as given, and Progress is not clamped to the 0 to 100 range
        /// here.
        /// </summary>
        public ProgressEventArgs (ProgressType type, int progress, string message, bool show)
        {
            this.Type = type;
            this.Progress = progress;
            this.Message = message;
            this.Show = show;
        }

        public ProgressType Type { get; private set; }

        /// <summary>
        /// Percent done, 0 to 100.
        /// </summary>
        public int Progress { get; private set; }

        public string Message { get; private set; }

        /// <summary>
        /// False when the progress display is to be closed.
        /// </summary>
        public bool Show { get; private set; }
    }

    public delegate void ProgressEventHandler (object sender, ProgressEventArgs e);

    public delegate void ProjectDisposedEventHandler (object sender);

    public delegate void ProjectDataChangedEventHandler (object sender);

    public delegate void DTMChangedEventHandler (object sender, string dtmId);

    public delegate void DTMDeviceTypeChangedEventHandler (object sender, string dtmId);

    public delegate void DTMNavigationEventHandler (object sender, string dtmId);

    public delegate void DTMFunctionChangedEventHandler (object sender, string dtmId);

    public delegate void DTMParameterChangedEventHandler (object sender, string dtmId);

    public delegate void DTMProgressablePeriodEnterEventHandler (object sender, string dtmId);

    public delegate void DTMProgressablePeriodLeaveEventHandler (object sender, string dtmId);

    public delegate void DTMProgressOperationStartedEventHandler (object sender, string dtmId);

    public delegate void DTMProgressOperationStoppedEventHandler (object sender, string dtmId);

    /// <summary>
    /// The running flag tells whether the DTM with this id is now running or has stopped.
    /// </summary>
    public delegate void DTMRunningChangedHandler (object sender, string dtmId, bool running);

    /// <summary>
    /// The success flag reports whether the upload finished without error. The download handler
    /// below uses the same flag the same way.
    /// </summary>
    public delegate void DTMUploadFinishedEventHandler (object sender, string dtmId, bool success);

    public delegate void DTMDownloadFinishedEventHandler (object sender, string dtmId, bool success);

    public delegate void DTMErrorEventHandler (object sender, string dtmId, string message);

    /// <summary>
    /// Carries the id of the DTM function to print next to the DTM id.
    /// </summary>
    public delegate void DTMPrintEventHandler (object sender, string dtmId, string functionId);

    /// <summary>
    /// Passes the same progress, message and show values as ProgressEventArgs as separate
    /// parameters, plus the DTM id.
    /// </summary>
    public delegate void DTMProgressEventHandler (object sender, string dtmId, int progress, string message, bool show);

    /// <summary>
    /// Pairs the DTM's new state with a CommunicationError value from the communication layer.
    /// </summary>
    public delegate void DTMStateChangedEventHandler (object sender, string dtmId, DTMStateEnum dtmState, CommunicationError error);

    /// <summary>
    /// Gives both the added node and the parent node it was placed under.
    /// </summary>
    public delegate void TopologyNodeAddedEventHandler (object sender, string nodeId, string parentNodeId);

    public delegate void TopologyNodeRemovedEventHandler (object sender, string nodeId, string parentNodeId);

    /// <summary>
    /// A move names both ends: the topology node and channel it left, then the topology node and
    /// channel it joined.
    /// </summary>
    public delegate void TopologyNodeMovedEventHandler (object sender, string nodeId, string fromTopologyNodeId, string fromChannelId, string toTopologyNodeId, string toChannelId);

    public delegate void CatalogChangedEventHandler (object sender);

    public delegate void CatalogDisposedEventHandler (object sender);

    /// <summary>
    /// resultMessage carries a text outcome of the catalogue update.
    /// </summary>
    public delegate void CatalogUpdatedEventHandler (object sender, string resultMessage);

    public delegate void FoundDtmEventHandler (object sender, FoundDtmEventArgs args);

    public delegate void FoundDtmLoadedEventHandler (object sender, FoundDtmLoadedEventArgs args);

    public delegate void FoundDtmDeviceTypesEventHandler (object sender, FoundDtmDeviceTypesEventArgs args);

    public delegate void GenericActionHandler ();

    public delegate void DtmUiFunctionInitializedEventHandler (object sender, DtmUiFunctionInitializedEventArgs args);

    /// <summary>
    /// A user interface function of a DTM was set up, or failed to be.
    /// </summary>
    public class DtmUiFunctionInitializedEventArgs : EventArgs
    {
        public DtmUiFunctionInitializedEventArgs (string dtmId, Exception failedReason)
        {
            this.DtmId = dtmId;
            this.FailedReason = failedReason;
        }

        public string DtmId { get; private set; }

        /// <summary>
        /// Success is derived only from FailedReason, so constructing the arguments with a null
        /// exception means success.
        /// </summary>
        public bool IsSucceeded
        {
            get { return this.FailedReason == null; }
        }

        public Exception FailedReason { get; private set; }
    }

    /// <summary>
    /// A DTM the catalogue update found; a handler may keep it out of the catalogue.
    /// </summary>
    public class FoundDtmEventArgs : EventArgs
    {
        public FoundDtmEventArgs (IDtmInfoEntry dtmInfo)
        {
            this.DtmInfo = dtmInfo;
            // The major version is read through FDTVersion from the entry's FdtVersion. A null
            // entry gives 0 instead of throwing.
            this.MajorFdtVersion = dtmInfo == null ? 0 : new FDTVersion (dtmInfo.FdtVersion).Major;
            // Starts as true, so the DTM goes into the catalogue unless a handler sets this to
            // false.
            this.UseForDTMCatalogue = true;
        }

        public IDtmInfoEntry DtmInfo { get; private set; }

        public int MajorFdtVersion { get; private set; }

        public bool UseForDTMCatalogue { get; set; }
    }

    /// <summary>
    /// A found DTM was loaded and read.
    /// </summary>
    public class FoundDtmLoadedEventArgs : EventArgs
    {
        public FoundDtmLoadedEventArgs (IDtmInfoEntry dtmInfo)
        {
            this.DtmInfo = dtmInfo;
        }

        public IDtmInfoEntry DtmInfo { get; private set; }
    }

    /// <summary>
    /// A device type a found DTM brings; a handler may keep it out of the catalogue.
    /// </summary>
    public class FoundDtmDeviceTypeInfo
    {
        public FoundDtmDeviceTypeInfo (IDeviceTypeInfoEntry deviceTypeInfo)
        {
            this.DeviceTypeInfo = deviceTypeInfo;
            // Defaults to true, so the device type is kept unless a handler clears the flag for
            // this entry.
            this.UseForDtmCatalogue = true;
        }

        public IDeviceTypeInfoEntry DeviceTypeInfo { get; private set; }

        public bool UseForDtmCatalogue { get; set; }
    }

    /// <summary>
    /// All device types found by a catalogue update, before they are taken into the catalogue.
    /// </summary>
    public class FoundDtmDeviceTypesEventArgs : EventArgs
    {
        public FoundDtmDeviceTypesEventArgs (IList<FoundDtmDeviceTypeInfo> foundDtmDeviceTypeInfos)
        {
            // The caller's list is stored as the same reference, not a copy. A handler changing an
            // item's UseForDtmCatalogue therefore changes the object the raiser passed in.
            this.FoundDtmDeviceTypeInfos = foundDtmDeviceTypeInfos;
        }

        public IList<FoundDtmDeviceTypeInfo> FoundDtmDeviceTypeInfos { get; private set; }
    }

    /// <summary>
    /// An event the runtime or a DTM logs.
    /// </summary>
    public class LogEvent
    {
        /// <summary>
        /// Every member is settable and unchecked, so a log entry may have any of these fields left
        /// null.
        /// </summary>
        public LogEventTypeEnum Type { get; set; }

        public string Source { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Parameters of the message, an object array or null.
        /// </summary>
        public object Data { get; set; }

        public string DtmId { get; set; }

        public string DtmSystemGuiLabel { get; set; }
    }
}
