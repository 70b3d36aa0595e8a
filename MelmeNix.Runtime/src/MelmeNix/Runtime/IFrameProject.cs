using System;
using System.Collections.Generic;
using System.Drawing;
using Fdt.Frame.ImportExport;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// An open FDT project: its DTMs and its topology.
    /// </summary>
    public interface IFrameProject
    {
        string ProjectName { get; }

        string ProjectID { get; }

        DataAccessModeEnum DataAccessMode { get; }

        UserInformation UserInfo { get; }

        ICustomAttributes CustomAttributes { get; }

        IFrameProjectEvents Events { get; }

        IDTMList DTMs { get; }

        ITopology Topology { get; }

        bool HasOpenTransaction { get; }

        /// <summary>
        /// Writes the project, its DTMs and its topology to the environment's database.
        /// </summary>
        void SaveProject (bool releaseLocks);

        /// <summary>
        /// Closes the project; false when it can not be closed now and was not forced.
        /// </summary>
        bool DisposeRequest (bool forced);
    }

    public interface IFrameProjectEvents
    {
        event ProjectDisposedEventHandler Disposed;

        event ProgressEventHandler Progress;

        event ProjectDataChangedEventHandler DataChanged;
    }

    /// <summary>
    /// Named attributes (strings) kept with a project or a DTM.
    /// </summary>
    public interface ICustomAttributes
    {
        string this [ string name ] { get; set; }

        bool Exists (string name);

        void Add (string name, string value, bool overwrite);

        void Remove (string name);

        IEnumerable<string> Names { get; }
    }

    /// <summary>
    /// The DTM instances of a project.
    /// </summary>
    public interface IDTMList : IEnumerable<IDTMListItem>
    {
        IDTMListItem this [ string dtmId ] { get; }

        bool Contains (string dtmId);

        int Count { get; }

        IDTMListEvents Events { get; }

        bool HasRunningDtm { get; }

        bool IsMemoryOptimizationEnabled { get; set; }

        IDTMListItem AddDtm (ITypeInfoProvider typeInfo);

        void RemoveDTM (string dtmId);

        void RemoveDTM (string dtmId, bool forced);

        void DisposeAllDTMs (bool forced);

        DtmNode ExportDTM (string dtmId);

        IDTMListItem ImportDTM (DtmNode dtmNode);

        ITypeInfoProvider GetTypeInfoProvider (DtmNode dtmNode);
    }

    public interface IDTMListEvents
    {
        event DTMChangedEventHandler DTMChanged;

        event DTMDeviceTypeChangedEventHandler DTMDeviceTypeChanged;

        event DTMDownloadFinishedEventHandler DTMDownloadFinished;

        event DTMUploadFinishedEventHandler DTMUploadFinished;

        event DTMErrorEventHandler DTMError;

        event DTMNavigationEventHandler DTMNavigation;

        event DTMFunctionChangedEventHandler DTMFunctionChanged;

        event DTMParameterChangedEventHandler DTMParameterChanged;

        event DTMPrintEventHandler DTMPrint;

        event DTMProgressEventHandler DTMProgress;

        event DTMStateChangedEventHandler DTMStateChanged;

        event DTMProgressablePeriodEnterEventHandler DtmProgressablePeriodEnter;

        event DTMProgressablePeriodLeaveEventHandler DtmProgressablePeriodLeave;

        event DTMProgressOperationStartedEventHandler DtmProgressOperationStarted;

        event DTMProgressOperationStoppedEventHandler DtmProgressOperationStopped;

        event DtmUiFunctionInitializedEventHandler DtmUiFunctionInitialized;
    }

    /// <summary>
    /// One DTM instance of a project.
    /// </summary>
    public interface IDTMListItem
    {
        string DTMID { get; }

        string TAG { get; set; }

        ITypeInfoProvider DTMTypeInfo { get; }

        /// <summary>
        /// The type the instance had when it was created or read, before a replacement.
        /// </summary>
        ITypeInfoProvider OriginalTypeInfo { get; }

        DTMStateEnum DTMState { get; }

        ICustomAttributes CustomAttributes { get; }

        bool IsInstalled { get; }

        Icon DeviceIcon { get; }

        IReadOnlyCollection<BusProtocol> GetActiveProtocols ();

        ICustomBusAddress GetCustomBusAddress (Guid protocolId);

        /// <summary>
        /// Starts the DTM when needed and hands out a proxy to it; disposing the proxy ends only
        /// the handle, the DTM runs on with the project.
        /// </summary>
        IDTMProxy OpenDTM ();
    }

    public interface IFdt2DTMListItem : IDTMListItem
    {
        void WaitForRunningState ();
    }

    public interface ILinkingDTMListItem : IDTMListItem
    {
        IDTMListItem LinkedItem { get; }
    }

    /// <summary>
    /// The topology (DTM tree) of a project.
    /// </summary>
    public interface ITopology
    {
        ITopologyEvents Events { get; }

        ITopologyNodeCollection RootNodes { get; }

        ITopologyNodeCollection AllNodes { get; }

        ITopologyNode this [ string nodeId ] { get; }

        ITopologyNode AddDTM (string dtmId, string parentNodeId, string channelId);

        ITopologyNode AddDTM (string dtmId, string parentNodeId, string channelId, bool validate);

        ITopologyNode AddDTM (string dtmId, string parentNodeId, string channelId, DTMAddActionEnum addAction);

        ITopologyNode AddDTM (string dtmId, string parentNodeId, string channelId, string preSiblingId, bool validate);

        void RemoveDTM (string dtmId, string parentNodeId);

        void RemoveDTM (string dtmId, string parentNodeId, bool removeChildren, bool validate);

        void MoveDTM (string dtmId, string oldParentNodeId, string newParentNodeId, string channelId, bool validate);

        bool ValidateFitDTM (ITypeInfoProvider typeInfo, string parentNodeId);

        bool ValidateRemoveDTM (string dtmId, string parentNodeId);

        bool ValidateReplaceDtm (string dtmId, ITypeInfoProvider newType);

        void ReplaceDtm (string dtmId, ITypeInfoProvider newType);

        TopologyImportExport Export (ITopologyExportProgress progress, string nodeId, bool onlyTopology);

        void Import (ITopologyImportProgress2 progress, TopologyImportExport importData, string parentNodeId, string channelId, bool topologyOnly);
    }

    public interface ITopologyEvents
    {
        event TopologyNodeAddedEventHandler NodeAdded;

        event TopologyNodeMovedEventHandler NodeMoved;

        event TopologyNodeRemovedEventHandler NodeRemoved;

        event ProgressEventHandler Progress;
    }

    /// <summary>
    /// A node of the topology: a DTM under its parents' channels.
    /// </summary>
    public interface ITopologyNode
    {
        string NodeID { get; }

        IDTMListItem ListItem { get; }

        ITopologyNodeCollection ChildNodes { get; }

        ITopologyNodeCollection ParentNodes { get; }

        /// <summary>
        /// The channel of the parent the node hangs on.
        /// </summary>
        string GetCommChannelID (string parentNodeId);

        /// <summary>
        /// The label of the parent's channel the node hangs on.
        /// </summary>
        string GetCommChannelLabel (string parentNodeId);

        /// <summary>
        /// The children hanging on one channel of this node, in their order.
        /// </summary>
        ITopologyNodeCollection GetChildrenInChannel (string channelId);
    }

    /// <summary>
    /// The DTM side of a topology node.
    /// </summary>
    public interface IDTMTopologyNode : ITopologyNode, IComparable<IDTMTopologyNode>
    {
        ITopologyNode TopologyNode { get; }

        ITopologyNodeCollection Parents { get; }

        ITopologyNodeCollection GetSiblingNodes (bool includeSelf, bool sameChannelOnly);
    }

    public interface ITopologyNodeCollection : IEnumerable<ITopologyNode>
    {
        ITopologyNode this [ string nodeId ] { get; }

        ITopologyNode this [ int index ] { get; }

        bool Contains (string nodeId);
    }

    public interface ITopologyExportProgress
    {
        bool ExportStart (int numberOfNodesToExport);

        bool ExportedNode (ITopologyNode topologyNode, IDTMListItem dtmListItem, DtmNode dtmExportData);

        bool ExportNodeError (ITopologyNode topologyNode, IDTMListItem dtmListItem, RuntimeFrameException occurredException);

        void ExportEnd (TopologyImportExport exportData);
    }

    public interface ITopologyImportProgress2
    {
        bool ImportStart (int numberOfNodesToImport);

        bool ImportedNode (DtmNode importData, ITopologyNode importedNode, IDTMListItem dtmListItem);

        bool ImportProgress (int percentage, DtmNode importData, IDTMListItem importedListItem);

        bool ImportNodeError (DtmNode importData, string dtmTag, ITypeInfoProvider dtmInfo, RuntimeFrameException occurredException);

        void ImportEnd ();
    }
}
