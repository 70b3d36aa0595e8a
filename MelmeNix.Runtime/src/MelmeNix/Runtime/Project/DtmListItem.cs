/*
 * Represents one DTM instance of a project and controls its lifecycle. EnsureRunning creates the
 * DTM object on demand, GoOnline and GoOffline connect and disconnect it along the project
 * topology, and Release ends it, while the data set and tag stay with the item. Every state change
 * goes through SetState to the owning FrameProject. The DTM's online-state and function events and
 * the data set's Changed event are forwarded to the project under this item's DTMID. Without type
 * info the instance counts as not installed: it keeps its stored type key, and every attempt to
 * start it throws.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Fdt;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Dtm.AccessControl;
using Fdt.Dtm.Channels;
using Fdt.Frame;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Catalog;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Runtime.Project
{
    /// <summary>
    /// A DTM instance of a project: its device type, tag and data set, and the DTM object once it
    /// was started.
    /// </summary>
    internal sealed class DtmListItem : IFdt2DTMListItem
    {
        private readonly FrameProject m_project;
        private readonly Dataset m_dataset;
        private readonly CustomAttributes m_customAttributes = new CustomAttributes ();
        private readonly string m_storedTypeKey;
        /// <summary>
        /// Null when the device type is not installed; EnsureRunning then refuses to start, and
        /// StoredTypeKey falls back to m_storedTypeKey.
        /// </summary>
        private Fdt2TypeInfoProvider m_typeInfo;
        /// <summary>
        /// Never null: the type the instance was created with, or one built from the stored device
        /// type when that is not installed; ReplaceType leaves it unchanged.
        /// </summary>
        private Fdt2TypeInfoProvider m_originalTypeInfo;
        private string m_tag;
        /// <summary>
        /// True until the first successful start, which initialises the data set with InitData;
        /// later starts call LoadData instead.
        /// </summary>
        private bool m_isNew;
        /// <summary>
        /// Set only after a complete successful start and cleared by Release, so null means the DTM
        /// is not running.
        /// </summary>
        private IDtm2 m_dtm;
        private DTMStateEnum m_state = DTMStateEnum.NotRunning;
        /// <summary>
        /// Filled by Fdt2DtmProxy.OpenUi and emptied by DtmUi.CloseRequest.
        /// </summary>
        private readonly List<DtmUi> m_openUis = new List<DtmUi> ();

        public DtmListItem (FrameProject project, string dtmId, Fdt2TypeInfoProvider typeInfo, string tag, Dataset dataset, bool isNew, string storedTypeKey, DeviceTypeInfo storedType)
        {
            this.m_project = project;
            this.DTMID = dtmId;
            this.m_typeInfo = typeInfo;
            this.m_originalTypeInfo = typeInfo ?? new Fdt2TypeInfoProvider (null, null, null, null, storedType, null);
            this.m_tag = tag;
            this.m_dataset = dataset;
            this.m_isNew = isNew;
            this.m_storedTypeKey = storedTypeKey;
            if (typeInfo == null)
            {
                this.m_state = DTMStateEnum.DtmNotInstalled;
            }

            // Every change of the data set is reported to the project as a parameter change of
            // this DTM.
            dataset.Changed += this.OnDatasetChanged;
        }

        public string DTMID { get; private set; }

        public string TAG
        {
            get
            {
                return this.m_tag;
            }

            set
            {
                // Setting the same tag again does nothing, so the project is told only of real
                // changes.
                if (this.m_tag == value)
                {
                    return;
                }

                this.m_tag = value;
                if (this.m_dtm != null)
                {
                    // A running DTM shows the new tag as its label at once; a DTM started later
                    // gets it in EnsureRunning.
                    this.m_dtm.DtmSystemGuiLabel = value;
                }

                this.m_project.OnDtmChanged (this.DTMID);
            }
        }

        public ITypeInfoProvider DTMTypeInfo
        {
            // Falls back to the original type info, so callers get a type even for an instance
            // that is not installed.
            get { return this.m_typeInfo ?? this.m_originalTypeInfo; }
        }

        public ITypeInfoProvider OriginalTypeInfo
        {
            get { return this.m_originalTypeInfo; }
        }

        public DTMStateEnum DTMState
        {
            get { return this.m_state; }
        }

        public ICustomAttributes CustomAttributes
        {
            get { return this.m_customAttributes; }
        }

        public bool IsInstalled
        {
            get { return this.m_typeInfo != null; }
        }

        public Icon DeviceIcon
        {
            get { return null; }
        }

        public bool IsOnline
        {
            // Relies on the enum order: every state declared at or after OnlineAssigned counts as
            // online, but only while a DTM object exists.
            get { return this.m_dtm != null && this.m_state >= DTMStateEnum.OnlineAssigned; }
        }

        /// <summary>
        /// How the device type was stored: DTM class and device type id.
        /// </summary>
        internal string StoredTypeKey
        {
            // An installed type's key is rebuilt from the current type info, so after ReplaceType
            // it names the new type.
            get { return this.m_typeInfo == null ? this.m_storedTypeKey : TypeKey (this.m_typeInfo); }
        }

        internal Dataset Dataset
        {
            get { return this.m_dataset; }
        }

        internal FrameProject Project
        {
            get { return this.m_project; }
        }

        internal IDtm2 Dtm
        {
            get { return this.m_dtm; }
        }

        /// <summary>
        /// The DTM's user interface functions open in windows of the frame.
        /// </summary>
        internal List<DtmUi> OpenUis
        {
            get { return this.m_openUis; }
        }

        internal static string TypeKey (Fdt2TypeInfoProvider typeInfo)
        {
            // Joins the DTM class init data and the device type id with a slash; init data A and
            // id B give "A/B".
            return typeInfo.DtmInitData + "/" + typeInfo.ID;
        }

        public IReadOnlyCollection<BusProtocol> GetActiveProtocols ()
        {
            // An instance that is not installed reports an empty protocol list rather than null.
            return this.m_typeInfo == null ? new BusProtocol [ 0 ] : this.m_typeInfo.RequiredProtocols;
        }

        /// <summary>
        /// The address the DTM's network data holds for the protocol, as the application's
        /// protocol handler shows it; null when there is none.
        /// </summary>
        public ICustomBusAddress GetCustomBusAddress (Guid protocolId)
        {
            IEnvironment environment = this.m_project.Environment;
            // Each missing piece returns null before the DTM is touched; only then does
            // GetDeviceAddress start the DTM, which throws if starting fails.
            if (environment == null || environment.CustomBusAddressProvider == null || !environment.CustomBusAddressProvider.IsProtocolSupported (protocolId) || !this.IsInstalled)
            {
                return null;
            }

            Fdt.Dtm.Network.DeviceAddress deviceAddress = this.GetDeviceAddress (protocolId);
            return deviceAddress == null ? null : environment.CustomBusAddressProvider.GetBusAddressForFdt2 (protocolId, deviceAddress);
        }

        /// <summary>
        /// The address the DTM's network data holds for the protocol; null when there is none. The
        /// DTM is started for it.
        /// </summary>
        internal Fdt.Dtm.Network.DeviceAddress GetDeviceAddress (Guid protocolId)
        {
            this.EnsureRunning ();
            // Only the first address for the protocol is used; a DTM without network data, or
            // without data for the protocol, gives null.
            Fdt.Dtm.Network.AddressInfo addressInfo = this.m_dtm.NetworkData == null ? null : this.m_dtm.NetworkData.GetAddressInfo (protocolId);
            return addressInfo == null ? null : addressInfo.DeviceAddresses.FirstOrDefault ();
        }

        public IDTMProxy OpenDTM ()
        {
            this.EnsureRunning ();
            return new Fdt2DtmProxy (this);
        }

        public void WaitForRunningState ()
        {
            this.EnsureRunning ();
        }

        /// <summary>
        /// Creates, initialises and runs the DTM: a new instance gets the device type's initial
        /// data, a stored one its data set.
        /// </summary>
        internal void EnsureRunning ()
        {
            // Returns at once for a running DTM, so callers may call this before every access.
            if (this.m_dtm != null)
            {
                return;
            }

            if (this.m_typeInfo == null)
            {
                throw new DTMNotInstalledException (this.DTMID, "The DTM of '" + this.m_tag + "' is not installed.");
            }

            // A class that cannot be loaded marks the instance OpenFailed and throws before
            // anything is created.
            Type dtmClass = DtmCatalog.LoadDtmClass (this.m_typeInfo.DtmAssemblyPath, this.m_typeInfo.DtmInitData);
            if (dtmClass == null)
            {
                this.m_state = DTMStateEnum.OpenFailed;
                throw new DTMNotInstalledException (this.DTMID, "The DTM class " + this.m_typeInfo.DtmInitData + " was not found.");
            }

            try
            {
                // Init binds the DTM to this instance's DTMID and the frame host before label,
                // trace level and data are set, and Run follows only once the data is loaded.
                var dtm = (IDtm2)Activator.CreateInstance (dtmClass);
                dtm.Init (this.m_typeInfo.DtmRootPath, this.m_typeInfo.DtmInitData, new Guid (this.DTMID), new UserInfo (), this.m_project.FrameHost);
                dtm.DtmSystemGuiLabel = this.m_tag;
                dtm.TraceLevel = this.m_project.RuntimeFrame.Fdt2TraceLevel;
                if (this.m_isNew)
                {
                    dtm.InitData (this.m_typeInfo.DeviceTypeInfo.Id, this.m_dataset);
                    // Cleared only after InitData succeeded, so a failed first start initialises
                    // again on the next attempt.
                    this.m_isNew = false;
                }
                else
                {
                    dtm.LoadData (this.m_typeInfo.DeviceTypeInfo.Id, this.m_dataset);
                }

                dtm.Run ();
                // Handlers are attached after Run and m_dtm is assigned last, so a failure at any
                // step leaves m_dtm null and the next call starts over.
                dtm.OnlineStateChanged += this.OnOnlineStateChanged;
                if (dtm.Functions != null)
                {
                    dtm.Functions.FunctionsChanged += this.OnFunctionsChanged;
                }

                this.m_dtm = dtm;
            }
            catch (Exception exception)
            {
                this.SetState (DTMStateEnum.OpenFailed, null);
                throw new DTMException (this.DTMID, exception.Message, exception);
            }

            // Reached only on success, because the catch rethrows.
            this.SetState (DTMStateEnum.DTMRunning, null);
        }

        /// <summary>
        /// Connects the DTM through the channel of its parent; the parent goes online first.
        /// </summary>
        internal void GoOnline (ConnectMode connectMode)
        {
            // Starts this DTM, then walks up the topology: the parent is brought online
            // recursively first, so a chain of three DTMs connects from the root down.
            this.EnsureRunning ();
            ICommunicationChannelProxy parentChannel = null;
            Tuple<string, string> parentLink = this.m_project.TopologyImpl.GetParentLink (this.DTMID);
            if (parentLink != null)
            {
                DtmListItem parent = this.m_project.DtmListImpl.Get (parentLink.Item1);
                parent.GoOnline (connectMode);
                IChannels channels = parent.Dtm.Channels;
                // The parent link's second value names the parent's channel; a DTM without a
                // parent gets a null channel.
                parentChannel = channels == null ? null : channels.GetCommunicationChannel (parentLink.Item2);
            }

            try
            {
                // The resulting state changes arrive later through OnOnlineStateChanged; a failure
                // here surfaces as DTMOnlineRequestException.
                this.m_dtm.EnableCommunication (parentChannel, connectMode);
            }
            catch (Exception exception)
            {
                throw new DTMOnlineRequestException (this.DTMID, exception.Message, exception);
            }
        }

        /// <summary>
        /// Disconnects the DTM; its online children go offline first when forced, else they keep
        /// it online.
        /// </summary>
        internal void GoOffline (bool forced)
        {
            if (this.m_dtm == null)
            {
                return;
            }

            // Without forced, the first online child throws before this DTM stops. With forced,
            // each online child is taken offline recursively, so the deepest DTMs stop first.
            foreach (string childId in this.m_project.TopologyImpl.GetChildIds (this.DTMID))
            {
                DtmListItem child = this.m_project.DtmListImpl.Get (childId);
                if (child != null && child.IsOnline)
                {
                    if (!forced)
                    {
                        throw new DTMOfflineRequestException (this.DTMID, "The DTM '" + child.TAG + "' below is still online.");
                    }

                    child.GoOffline (true);
                }
            }

            // Begin and End are called back to back, so the call blocks until the DTM has stopped
            // communicating.
            this.m_dtm.EndStopCommunication (this.m_dtm.BeginStopCommunication (null, null, null));
        }

        /// <summary>
        /// Ends the DTM; the instance's data set stays with the project.
        /// </summary>
        internal void Release (bool deleteInstance)
        {
            IDtm2 dtm = this.m_dtm;
            if (dtm == null)
            {
                return;
            }

            // Handlers are detached before the release so the ending DTM raises no further events
            // into the project.
            dtm.OnlineStateChanged -= this.OnOnlineStateChanged;
            if (dtm.Functions != null)
            {
                dtm.Functions.FunctionsChanged -= this.OnFunctionsChanged;
            }

            // Blocks until the release finishes and passes deleteInstance to the DTM. Afterwards
            // EnsureRunning creates a fresh DTM object.
            dtm.EndRelease (dtm.BeginRelease (deleteInstance, null, null, null));
            this.m_dtm = null;
            this.SetState (DTMStateEnum.Terminated, null);
        }

        /// <summary>
        /// Gives the instance another device type; the data set is kept and read by the new type.
        /// </summary>
        internal void ReplaceType (Fdt2TypeInfoProvider newType)
        {
            // The old DTM is released without deleting its instance data. The new type starts on
            // the next EnsureRunning, with LoadData unless the instance was never started.
            this.Release (false);
            this.m_typeInfo = newType;
            this.m_project.OnDtmDeviceTypeChanged (this.DTMID);
        }

        internal void SetState (DTMStateEnum state, CommunicationError error)
        {
            // The value is stored before the project is told, so listeners that read DTMState see
            // the new state.
            this.m_state = state;
            this.m_project.OnDtmStateChanged (this.DTMID, state, error);
        }

        private void OnOnlineStateChanged (Guid dtmSystemTag, OnlineState onlineState, CommunicationError error)
        {
            // Maps FDT online states to item states; every other online state goes back to
            // DTMRunning.
            switch (onlineState)
            {
                case OnlineState.Connecting:
                    this.SetState (DTMStateEnum.DTMGoingOnline, error);
                    break;
                case OnlineState.Connected:
                    this.SetState (DTMStateEnum.DTMOnline, error);
                    break;
                case OnlineState.Disconnecting:
                    this.SetState (DTMStateEnum.DTMGoingOffline, error);
                    break;
                case OnlineState.Disturbed:
                    this.SetState (DTMStateEnum.DTMCommProblemDetected, error);
                    break;
                default:
                    this.SetState (DTMStateEnum.DTMRunning, error);
                    break;
            }
        }

        private void OnFunctionsChanged (Guid dtmSystemTag, Fdt.Dtm.Functions.FunctionInfo functions)
        {
            this.m_project.OnDtmFunctionChanged (this.DTMID);
        }

        private void OnDatasetChanged (object sender, EventArgs e)
        {
            this.m_project.OnDtmParameterChanged (this.DTMID);
        }
    }
}
