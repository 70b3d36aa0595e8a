/*
 * Holds one open project: its DTM list, topology and custom attributes, plus the project record it
 * is loaded from and saved to. The constructor gives a fresh GUID as ProjectID, and Load or the
 * first SaveProject replaces it with the record's ID, so the ID can change once. DtmList and
 * Topology are built with this project and report back through the internal On methods, which
 * raise the public events. DTM, device-type and parameter changes also raise DataChanged.
 * DisposeRequest ends the DTMs, releases the record and unregisters from the RuntimeFrame, after
 * which every further call returns true at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fdt;
using Fdt.Communication;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Runtime.Project
{
    /// <summary>
    /// An open project of the runtime: its DTMs, its topology and its custom attributes, kept in
    /// the environment's project database.
    /// </summary>
    internal sealed class FrameProject : IFrameProject, IFrameProjectEvents, IDTMListEvents
    {
        private readonly RuntimeFrame m_runtimeFrame;
        /// <summary>
        /// Built with this project in the constructor, so the list can call back into the On
        /// methods below.
        /// </summary>
        private readonly DtmList m_dtms;
        private readonly Topology m_topology;
        private readonly CustomAttributes m_customAttributes = new CustomAttributes ();
        private readonly ILogEventListener m_logListener;
        /// <summary>
        /// Null until Load or the first SaveProject; DisposeRequest disposes it and sets it back to
        /// null, so a later save would create a new record.
        /// </summary>
        private IProjectRecord2 m_record;
        /// <summary>
        /// Set by DisposeRequest so that a second call returns true without ending the DTMs or
        /// unregistering again.
        /// </summary>
        private bool m_disposed;

        public event ProjectDisposedEventHandler Disposed;

        public event ProgressEventHandler Progress;

        public event ProjectDataChangedEventHandler DataChanged;

        public event DTMChangedEventHandler DTMChanged;

        public event DTMDeviceTypeChangedEventHandler DTMDeviceTypeChanged;

        public event DTMDownloadFinishedEventHandler DTMDownloadFinished;

        public event DTMUploadFinishedEventHandler DTMUploadFinished;

        public event DTMErrorEventHandler DTMError;

        public event DTMNavigationEventHandler DTMNavigation;

        public event DTMFunctionChangedEventHandler DTMFunctionChanged;

        public event DTMParameterChangedEventHandler DTMParameterChanged;

        public event DTMPrintEventHandler DTMPrint;

        public event DTMProgressEventHandler DTMProgress;

        public event DTMStateChangedEventHandler DTMStateChanged;

        public event DTMProgressablePeriodEnterEventHandler DtmProgressablePeriodEnter;

        public event DTMProgressablePeriodLeaveEventHandler DtmProgressablePeriodLeave;

        public event DTMProgressOperationStartedEventHandler DtmProgressOperationStarted;

        public event DTMProgressOperationStoppedEventHandler DtmProgressOperationStopped;

        public event DtmUiFunctionInitializedEventHandler DtmUiFunctionInitialized;

        /// <summary>
        /// Raised for every state change of a DTM of the project (the proxies listen to it).
        /// </summary>
        internal event DTMStateChangedEventHandler DtmStateChanged;

        public FrameProject (RuntimeFrame runtimeFrame, string projectName, IEnvironment environment, UserInformation user, DataAccessModeEnum dataAccessMode, ILogEventListener logListener)
        {
            this.m_runtimeFrame = runtimeFrame;
            this.ProjectName = projectName;
            // A new GUID in "D" form (hex digits in hyphen-separated groups); it stands only until
            // a record supplies its own ID in Load or SaveProject.
            this.ProjectID = Guid.NewGuid ().ToString ("D");
            this.Environment = environment;
            this.UserInfo = user;
            this.DataAccessMode = dataAccessMode;
            this.m_logListener = logListener;
            this.m_dtms = new DtmList (this);
            this.m_topology = new Topology (this);
            this.FrameHost = new FrameHost ();
        }

        public string ProjectName { get; private set; }

        public string ProjectID { get; private set; }

        public DataAccessModeEnum DataAccessMode { get; private set; }

        public UserInformation UserInfo { get; private set; }

        public ICustomAttributes CustomAttributes
        {
            get { return this.m_customAttributes; }
        }

        public IFrameProjectEvents Events
        {
            get { return this; }
        }

        public IDTMList DTMs
        {
            get { return this.m_dtms; }
        }

        public ITopology Topology
        {
            get { return this.m_topology; }
        }

        public bool HasOpenTransaction
        {
            // The getter returns false in every case, so callers never see an open transaction
            // here.
            get { return false; }
        }

        internal IEnvironment Environment { get; private set; }

        internal DtmList DtmListImpl
        {
            get { return this.m_dtms; }
        }

        internal Topology TopologyImpl
        {
            get { return this.m_topology; }
        }

        internal Fdt.Frame.IFrame FrameHost { get; private set; }

        internal RuntimeFrame RuntimeFrame
        {
            get { return this.m_runtimeFrame; }
        }

        /// <summary>
        /// Writes the project to the environment's database: the project record, a record for
        /// each DTM (with its data set) and for each topology node. Records of removed DTMs and
        /// nodes are deleted. The records stay locked for this user, unless
        /// <paramref name="releaseLocks"/> is set.
        /// </summary>
        public void SaveProject (bool releaseLocks)
        {
            // Checked before the record is touched, so a read-only project never creates a
            // database record.
            if (this.DataAccessMode == DataAccessModeEnum.ReadOnly)
            {
                throw new RuntimeFrameException ("The project is open read-only.");
            }

            if (this.Environment == null || this.Environment.Database == null)
            {
                throw new RuntimeFrameException ("The environment gives no project database.");
            }

            // The first save of a project that was never loaded creates the record and takes its
            // ProjectID, replacing the constructor's GUID; later saves reuse the same record.
            if (this.m_record == null)
            {
                this.m_record = this.Environment.Database.CreateNewProjectRecord (this.ProjectName, this.UserInfo);
                this.ProjectID = this.m_record.ProjectID;
            }

            // Progress is reported as 0 before the store and 100 after; if ProjectStore.Save
            // throws, the 100 report is never raised.
            this.OnProgress (0);
            ProjectStore.Save (this, this.m_record, this.UserInfo, releaseLocks);
            this.OnProgress (100);
        }

        /// <summary>
        /// Closes the project: its DTMs end. Online DTMs keep it open unless it is forced.
        /// </summary>
        public bool DisposeRequest (bool forced)
        {
            // A repeated call after disposal reports success without touching the DTMs, the record
            // or the frame again.
            if (this.m_disposed)
            {
                return true;
            }

            // Without force, one online DTM is enough to refuse, and nothing has changed yet
            // because this check runs before any DTM is taken offline.
            if (!forced && this.m_dtms.Items.Any (item => item.IsOnline))
            {
                return false;
            }

            // Forced, or with every DTM offline: each online DTM is taken offline with
            // GoOffline(true) before Release(false) is called on it.
            foreach (DtmListItem item in this.m_dtms.Items)
            {
                if (item.IsOnline)
                {
                    item.GoOffline (true);
                }

                item.Release (false);
            }

            if (this.m_record != null)
            {
                this.m_record.Dispose ();
                this.m_record = null;
            }

            // The flag is set before Unregister and the Disposed event, so a handler that calls
            // DisposeRequest again gets true at once.
            this.m_disposed = true;
            this.m_runtimeFrame.Unregister (this);
            ProjectDisposedEventHandler handler = this.Disposed;
            if (handler != null)
            {
                handler (this);
            }

            return true;
        }

        /// <summary>
        /// Reads the project from its record.
        /// </summary>
        internal void Load (IProjectRecord2 record)
        {
            // The record is kept for later saves, and its ProjectID replaces the constructor's
            // GUID before ProjectStore.Load runs, so the stored ID is already in place during
            // loading.
            this.m_record = record;
            this.ProjectID = record.ProjectID;
            ProjectStore.Load (this, record);
        }

        internal DtmListItem CreateStoredItem (string dtmId, string typeKey, string tag, Dataset dataset, Fdt.Dtm.DeviceTypeInfo storedType)
        {
            // The installed type from InstalledType may be null when the catalogue lacks the key;
            // typeKey and storedType are passed along as well.
            var item = new DtmListItem (this, dtmId, this.InstalledType (typeKey), tag, dataset, false, typeKey, storedType);
            this.m_dtms.Add (item);
            return item;
        }

        /// <summary>
        /// The catalogue's device type stored under the key; null when none is installed.
        /// </summary>
        internal Catalog.Fdt2TypeInfoProvider InstalledType (string typeKey)
        {
            // Flattens the device types of every catalogue DTM, keeps only Fdt2TypeInfoProvider
            // type infos and returns the first whose DtmListItem.TypeKey equals typeKey by ordinal
            // string comparison; when several match, catalogue order decides.
            return this.m_runtimeFrame.Catalog.Dtms
                .SelectMany (dtm => dtm.DeviceTypes)
                .Select (deviceType => deviceType.TypeInfo)
                .OfType<Catalog.Fdt2TypeInfoProvider> ()
                .FirstOrDefault (candidate => DtmListItem.TypeKey (candidate) == typeKey);
        }

        /// <summary>
        /// Raised on its own and also after each DTM, device-type and parameter change
        /// notification.
        /// </summary>
        internal void OnDataChanged ()
        {
            ProjectDataChangedEventHandler handler = this.DataChanged;
            if (handler != null)
            {
                handler (this);
            }
        }

        internal void OnDtmChanged (string dtmId)
        {
            DTMChangedEventHandler handler = this.DTMChanged;
            if (handler != null)
            {
                handler (this, dtmId);
            }

            this.OnDataChanged ();
        }

        internal void OnDtmDeviceTypeChanged (string dtmId)
        {
            DTMDeviceTypeChangedEventHandler handler = this.DTMDeviceTypeChanged;
            if (handler != null)
            {
                handler (this, dtmId);
            }

            this.OnDataChanged ();
        }

        internal void OnDtmParameterChanged (string dtmId)
        {
            DTMParameterChangedEventHandler handler = this.DTMParameterChanged;
            if (handler != null)
            {
                handler (this, dtmId);
            }

            this.OnDataChanged ();
        }

        internal void OnDtmStateChanged (string dtmId, DTMStateEnum state, CommunicationError error)
        {
            // The internal event fires before the public one, so the proxies learn of a state
            // change before outside listeners; unlike the change methods above, state changes do
            // not raise DataChanged.
            DTMStateChangedEventHandler internalHandler = this.DtmStateChanged;
            if (internalHandler != null)
            {
                internalHandler (this, dtmId, state, error);
            }

            DTMStateChangedEventHandler handler = this.DTMStateChanged;
            if (handler != null)
            {
                handler (this, dtmId, state, error);
            }
        }

        internal void OnDtmTransferFinished (string dtmId, bool upload, bool success)
        {
            // The upload flag picks which of the two events fires; success is passed through
            // unchanged.
            if (upload)
            {
                DTMUploadFinishedEventHandler handler = this.DTMUploadFinished;
                if (handler != null)
                {
                    handler (this, dtmId, success);
                }
            }
            else
            {
                DTMDownloadFinishedEventHandler handler = this.DTMDownloadFinished;
                if (handler != null)
                {
                    handler (this, dtmId, success);
                }
            }
        }

        internal void OnDtmOperation (string dtmId, bool started)
        {
            // The started flag picks the Started or the Stopped event; there is no pairing check
            // between them.
            if (started)
            {
                DTMProgressOperationStartedEventHandler handler = this.DtmProgressOperationStarted;
                if (handler != null)
                {
                    handler (this, dtmId);
                }
            }
            else
            {
                DTMProgressOperationStoppedEventHandler handler = this.DtmProgressOperationStopped;
                if (handler != null)
                {
                    handler (this, dtmId);
                }
            }
        }

        internal void OnDtmFunctionChanged (string dtmId)
        {
            // Function changes, unlike DTM, device-type and parameter changes, do not raise
            // DataChanged.
            DTMFunctionChangedEventHandler handler = this.DTMFunctionChanged;
            if (handler != null)
            {
                handler (this, dtmId);
            }
        }

        internal void OnDtmProgress (string dtmId, ProgressInfo progressInfo)
        {
            DTMProgressEventHandler handler = this.DTMProgress;
            // A null progressInfo is dropped silently. The last argument is true while
            // PercentComplete is below 100: 40 gives true, 100 gives false.
            if (handler != null && progressInfo != null)
            {
                handler (this, dtmId, progressInfo.PercentComplete, progressInfo.Message, progressInfo.PercentComplete < 100);
            }
        }

        internal void OnDtmError (string dtmId, string message)
        {
            // The error goes to DTMError listeners and then, when a log listener was given, is
            // logged as an Error entry carrying the project name, the message and the DTM ID, with
            // the other two fields empty.
            DTMErrorEventHandler handler = this.DTMError;
            if (handler != null)
            {
                handler (this, dtmId, message);
            }

            if (this.m_logListener != null)
            {
                this.m_logListener.LogEvent (LogEventTypeEnum.Error, this.ProjectName, message, string.Empty, dtmId, string.Empty);
            }
        }

        private void OnProgress (int percent)
        {
            ProgressEventHandler handler = this.Progress;
            if (handler != null)
            {
                // Reports a known percentage under the project name; the last flag is true below
                // 100, so SaveProject's 0 gives true and its 100 gives false.
                handler (this, new ProgressEventArgs (ProgressEventArgs.ProgressType.Known, percent, this.ProjectName, percent < 100));
            }
        }
    }
}
