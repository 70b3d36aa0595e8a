using System;
using System.ComponentModel;
using Fdt;
using Fdt.Communication;
using Fdt.Frame.ImportExport;
using MelmeNix.Application.ExtensionLibrary;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Services
{
	/// <summary>
	/// Order of the rules used when sorting project nodes; Default leaves the sort to the caller's
	/// own rule.
	/// </summary>
	public enum SortingMode{
	    Default,
	    DtmDefinition,
	    // ReSharper disable once InconsistentNaming
	    Customer,
	    // The names the sorting dialog and controller use.
	    Dtm = DtmDefinition,
	    Custom = Customer,
	    Manual = 3,
	    Disabled = 4,
	    Ascending = 5
	}
	
	/// <summary>
	/// Format of a project file as detected on load; the ReadOnly members mark formats that can be
	/// opened but not written back.
	/// </summary>
	public enum ProjectFileVersion 
    {
        Unknown,
        Invalid,
        V2,
        V3,
        V3ReadOnly,
        V4,
        V4ReadOnly,
        // The names the project management uses.
        Version2 = V2,
        Version3 = V3,
        // A read-only v3 file, as project management evaluates it; the current format is Version4ReadWrite.
        Version4 = V3ReadOnly,
        Version4ReadWrite = V4,
        Version4ReadOnly = V4ReadOnly,
        NotValid = Invalid,
        FileLocked = 7,
        WriteProtected = 8,
        // The out-of-date files the Open action converts: the versions the evaluation returns for them.
        OutofDateJalbetoSqlCe35 = Version3,
        OutofDateJalbetoSqlCe40 = Version4,
        OutofDateJalbetoPostgreSql = Version2
	}
	
	// Enumeration of actions affected by the operation context.
    // Each enumeration is represented using a bit flag as we may specify a combination of operation contexts that are valid for a certain operation
    // (the names after OnlyWithFrameProject share its bit)
    [Flags]
    public enum OperationContextEnum
    {
        /// <summary>
        /// Zero means no context, so a flag test against None always fails; test single bits with
        /// HasFlag or a mask instead.
        /// </summary>
        None = 0,
        /// <summary>
        /// Topology, Naming, Online, DTM and OnlyWithFrameProject are distinct bits that combine
        /// without overlap, e.g. Topology | Online is 5.
        /// </summary>
        Topology = 1 << 0,
        Naming = 1 << 1,
        Online = 1 << 2,
        DTM = 1 << 3,
        // The project service starts in OnlyWithFrameProject and nothing changes its context: the
        // contexts the actions ask for are that one, under the names they give it.
        OnlyWithFrameProject = 1 << 4,
        FrameProject = OnlyWithFrameProject,
        ProjectOpened = OnlyWithFrameProject,
        DeviceAvailable = OnlyWithFrameProject,
        DeviceOnline = OnlyWithFrameProject,
        DtmView = OnlyWithFrameProject,
        DtmNode = OnlyWithFrameProject,
        NetworkView = OnlyWithFrameProject,
        Project = OnlyWithFrameProject,
        Edit = OnlyWithFrameProject,
        Device = OnlyWithFrameProject,
        ProjectNode = OnlyWithFrameProject,
        Paste = OnlyWithFrameProject,
        OfflineMode = OnlyWithFrameProject,
        IsNewProject = OnlyWithFrameProject
    }
    
    /// <summary>
    /// Represents the project service
    /// </summary>
    public interface IProjectService
    {
        
        /// <summary>
        /// Import and export managers are exposed so callers use the project's own instances rather
        /// than creating new ones.
        /// </summary>
        IImportManager ImportManager { get; }

        IExportManager ExportManager { get; }

        IProjectServiceEvents Events { get; }

        /// <summary>
        /// Project description held as separate lines.
        /// </summary>
        string[] Description { get; set; }
        
        // Gets whether the project is new, i.e. it has not been already saved
        bool IsNew { get; }
        
        // Gets whether the project is readonly
        bool IsReadonly { get; }

        // Gets the project name
        string CurrentProject { get; }
        
        // Gets whether the project is dirty, i.e. it has been modified and it is not yet saved
        bool IsDirty { get; }

        // Gets the associated frame project instance
        IFrameProject FrameProject { get; }

        // Gets/Sets whether the project is busy, e.g. it is calculating or it is running DTMs
        bool Busy { get; set; }

        // Gets the current operation context
        OperationContextEnum OperationContext { get; set; }

        // Gets whether there are running DTMs
        bool HasRunningDTM { get; }
        
        /// <summary>
        /// Setting the active node is expected to raise ActiveNodeChanged on Events.
        /// </summary>
        IProjectNode ActiveNode { get; set; }

        /// <summary>
        /// Top-level nodes of the topology; child nodes are reached through their parents.
        /// </summary>
        IProjectNode[] RootNodes { get; }
        
        /// <summary>
        /// Total number of nodes in the current project.
        /// </summary>
        int NodesCount { get; }

        /// <summary>
        /// Whether a project is currently loaded; check this before using FrameProject or the node
        /// members.
        /// </summary>
        bool IsProjectAvailable { get; }

        // Creates a new project with the given name
        bool CreateProject(string projectName);

        // Creates a new project based in the given template using the given data access mode
        bool CreateProjectFromTemplate(string projectTemplateName, DataAccessModeEnum requestedAccessMode, out UserInformation[] competitiveUsers, ProgressEventHandler progressHandler);

        // Opens the project with the given name and access mode
        bool OpenProject(string projectName, DataAccessModeEnum requestedAccessMode, out UserInformation[] competitiveUsers, ProgressEventHandler progressHandler);
        
        // Opens the project with the given name and access mode. takes the project as it is for the istanceId. New access mode is not ReadConfirmationNeeded, Read or ReckeckableRead
        bool OpenProject(string projectName, DataAccessModeEnum requestedAccessMode, out UserInformation[] competitiveUsers, ProgressEventHandler progressHandler, bool takeAsNew);

        // Closes the current project
        bool CloseProject(bool forced);

        // Saves the current project using the new project name
        bool SaveAsProject(string newName, ProgressEventHandler progressHandler);

        // Saves the project on the current project name
        bool SaveProject(string newName, ProgressEventHandler progressHandler);

        // Starts the modification of the project by a block operation
        void StartBlockOperation();

        // Ends the modification of the project by a block operation
        void EndBlockOperation();
        
         /// <summary>
         /// True when the given combination of context flags is allowed by the current
         /// OperationContext.
         /// </summary>
         bool IsValidOperationContext(OperationContextEnum operationContext);
        
                // Adds a new DTM in the project topology
        IProjectNode AddDTM(ITypeInfoProvider deviceInfo, IProjectNode parent, string channelId, bool validate);

        // Removes the given DTM from the project topology
        bool RemoveDTM(IProjectNode node);

        // Removes a DTM according to the forced flag from the project topology
        bool RemoveDTM(IProjectNode node, bool forced);
        
        // Moves a node to given topology/channel 
        void MoveDTM(IProjectNode node, IProjectNode newParentNode, string channelId, bool validate);
        
        // Validates the connectability according to the given deviceInfo and parent node
        bool ValidateFitDTM(ITypeInfoProvider deviceInfo, IProjectNode parent);
        
        // Validates the replace of a selected DTM to a new type
        bool ValidateReplaceDtm(string dtmNodeId, ITypeInfoProvider newType);
        
        // Replaces given DTM to new type
        void ReplaceDtm(string dtmNodeId, ITypeInfoProvider newType);

        // Validates the protocol of the given DtmInfo against the given parent node
        bool ValidateDtmProtocolFit(IDeviceCatalogue deviceCatalogueItem, IProjectNode parent);

        // Validates the removal of the given DTM from the given parent
        bool ValidateRemoveDTM(IProjectNode node, IProjectNode parent);
        
        /// <summary>
        /// Finds a node by its DTM identifier; callers must handle the case where no node matches.
        /// </summary>
        IProjectNode GetProjectNode(string dtmId);
        
        // Disposes all the running DTMs on the current project
        bool DisposeAllDTMs(bool force);
        /// <summary>
        /// Returns false when the rename is not applied, so callers must not assume the new name
        /// took effect.
        /// </summary>
        bool RenameNode(IProjectNode node, string newName);

        /// <summary>
        /// Gives projectNode a new address under parent, used when the parent is an FDT2 node.
        /// </summary>
        void SetNewChildAddressOnFdt2Parent(IProjectNode parent, IProjectNode projectNode);
        
        /// <summary>
        /// Resolves the type information of an existing DTM node, as used by AddDTM and ReplaceDtm.
        /// </summary>
        ITypeInfoProvider GetTypeInfoProvider(DtmNode dtmNode);
    }

    /// <summary>
    /// Handler for ProjectStateChanged; it carries no arguments, so listeners re-read the state
    /// they need from the service.
    /// </summary>
    public delegate void ProjectStateChangeHandler(object sender);
    /// <summary>
    /// Called once for each template found while scanning.
    /// </summary>
    public delegate void ProjectTemplateFoundHandler(IProjectTemplateInfo projectTemplateInfo);

    /// <summary>
    /// Events of the project service, together with the On methods that raise them; raise events
    /// only through these methods.
    /// </summary>
    public interface IProjectServiceEvents
    {
        // Event that occurs when the project state changes
        // This event will be fired as collection of the project properties for example
        event ProjectStateChangeHandler ProjectStateChanged;
        
        // Event that occurs before a project is created
        event CancelableEventHandler CreatingProject;
        // Event that occurs when a project has been created
        event CreateEventHandler CreateProject;
        
        // Event that occurs before a project is opened
        event CancelableEventHandler OpeningProject;
        // Event that occurs when a project has been opened
        event OpenEventHandler OpenProject;
        
        // Event that occurs before a project is closed
        event CancelableEventHandler ClosingProject;
        // Event that occurs when the project has been closed
        event CloseEventHandler CloseProject;
        
        // Event that occurs before a project is saved
        event CancelableEventHandler SavingProject;
        // Event that occurs when a project has been saved
        event SaveEventHandler SaveProject;
        
        // Event that occurs when the project starts the modification by a block operation
        event BlockOperationStartEventHandler BlockOperationStart;
        // Event that occurs when the project stops the modification by a block operation
        event BlockOperationEndEventHandler BlockOperationEnd;

        // Event that occurs when the amount of running DTMs has been changed
        event DTMRunningChangedHandler DTMRunningChanged;
        // Event that occurs when there is a DTM error
        event DTMErrorLogEventHandler DTMError;
        // Event that occurs when the properties of a DTM have changed
        event DTMChangedEventHandler DTMChanged;
        // Event that occurs when a DTM parameter has changed
        event DTMParameterChangedEventHandler DTMParameterChanged;
        // Event that occurs when the device type of a DTM is changed
        event DTMDeviceTypeChangedEventHandler DTMDeviceTypeChanged;
        // Event that occurs when the upload operation has been finished
        event DTMUploadFinishedEventHandler DTMUploadFinished;
        // Event that occurs when the download operation has been finished
        event DTMDownloadFinishedEventHandler DTMDownloadFinished;
        // Event that occurs when the state of a DTM has changed
        event DTMStateChangedEventHandler DTMStateChanged;
        // Event that occurs when a function of a DTM has changed
        event DTMFunctionChangedEventHandler DTMFunctionChanged;
        // Event that occurs when the user sends a print request with the specified function from the selected DTM
        event DTMPrintEventHandler DTMPrint;
        // Event that occurs when the user sends a navigation request from from the selected DTM
        event DTMNavigationEventHandler DTMNavigation;
        
        // Event that occurs when a node has been added to the project topology
        event TopologyNodeAddedEventHandler NodeAdded;
        // Event that occurs when a node has been moved within the project topology
        event TopologyNodeMovedEventHandler NodeMoved;
        // Event that occurs when a node has been removed from the project topology
        event TopologyNodeRemovedEventHandler NodeRemoved;
        
        // Event that occurs when the project becomes dirty, e.g. it has been modified and it is not yet saved
        event NoArgumentEventHandler BecameDirty;
        // Event that occurs when the project becomes clean, e.g. it not has been modified and it is either unmodified or saved
        event NoArgumentEventHandler BecameClean;
        
        // Event that occurs when a DTM progress event has been sent
        event DTMProgressEventHandler DTMProgress;
        // Event that occurs when a progressable operation has been started 
        event DTMProgressOperationStartedEventHandler DTMProgressOperationStarted;
        // Event that occurs when a progressable operation has been stopped
        event DTMProgressOperationStartedEventHandler DTMProgressOperationStopped;
        // Event that occurs when a progressable period has been entered
        event DTMProgressablePeriodEnterEventHandler DTMProgressablePeriodEnter;
        // Event that occurs when a progressable period has been left event 
        event DTMProgressablePeriodLeaveEventHandler DTMProgressablePeriodLeave;
        
        // Event that occurs when the topology progress value changed
        event ProgressEventHandler TopologyProgress;

        /// <summary>
        /// Raised after ActiveNode changes.
        /// </summary>
        event EventHandler ActiveNodeChanged; 

        /// <summary>
        /// Raised when labeling of a node ends, reporting whether it succeeded.
        /// </summary>
        event LabelingFinishedEventHandler LabelingFinished;
        
        // MelmeNix events below
        // ===================================
        // Event that occurs when the project busy value changed
        event EventHandler BusyChanged;
        // Event that occurs when the project property changed
        event EventHandler ProjectPropertyChanged;
        
        /// <summary>
        /// Raised once a DTM user interface function has been initialized.
        /// </summary>
        event DtmUiFunctionInitializedEventHandler DtmUiFunctionInitialized;
        
        // Methods to raise the events
        void OnChangeProjectState(object sender);
        /// <summary>
        /// Handlers can set args.Cancel to stop the creation; check it after the call returns.
        /// </summary>
        void OnCreating(object sender, System.ComponentModel.CancelEventArgs args);
        /// <summary>
        /// Raised only after creation has completed.
        /// </summary>
        void OnCreated(object sender);
        /// <summary>
        /// Handlers can set args.Cancel to stop the project from opening.
        /// </summary>
        void OnOpening(object sender, System.ComponentModel.CancelEventArgs args);
        void OnOpened(object sender);
        /// <summary>
        /// Handlers can set args.Cancel to veto closing.
        /// </summary>
        void OnClosing(object sender, System.ComponentModel.CancelEventArgs args);
        void OnClosed(object sender);
        /// <summary>
        /// Handlers can set args.Cancel to stop the save.
        /// </summary>
        void OnSaving(object sender, System.ComponentModel.CancelEventArgs args);
        void OnSaved(object sender);

        /// <summary>
        /// Each start should be matched by an OnBlockOperationEnded call, or listeners stay in
        /// block mode.
        /// </summary>
        void OnBlockOperationStarted(object sender);
        void OnBlockOperationEnded(object sender);

        /// <summary>
        /// dtmCount is the new total of running DTMs, not a change in the count.
        /// </summary>
        void OnDTMRunningChanged(object sender, int dtmCount);
        void OnDTMError(object sender, IDTMListItem dtmInfo, string message);
        void OnDTMChanged(object sender, string dtmID); 
        void OnDTMParameterChanged(object sender, string dtmID);
        void OnDTMDeviceTypeChanged(object sender, string dtmID);
        void OnUploadFinished(object sender, string dtmID, bool success);
        void OnDownloadFinished(object sender, string dtmId, bool success);
        /// <summary>
        /// error gives the communication failure that went with the state change.
        /// </summary>
        void OnStateChanged(object sender, string dtmID, DTMStateEnum dtmState, CommunicationError error);
        void OnDTMPrint(object sender, string dtmID, string functionID);
        void OnDTMNavigation(object sender, string dtmID);
        void OnDTMFunctionChanged(object sender, string dtmID);
        
        void OnNodeAdded(object sender, string nodeID, string parentNodeID);
        /// <summary>
        /// Both the old and the new parent and channel are passed, so listeners can update each
        /// side.
        /// </summary>
        void OnNodeMoved(object sender, string nodeId, string fromTopologyNodeId, string fromChannelId, string toTopologyNodeId, string toChannelId);
        void OnNodeRemoved(object sender, string nodeID, string parentNodeID);
        
        void OnBecameDirty(object sender);
        void OnBecameClean(object sender);
        
        /// <summary>
        /// show tells listeners whether the progress should be made visible to the user.
        /// </summary>
        void OnDTMProgress(object sender, string dtmId, int progress, string message, bool show);
        void OnDtmUiFunctionInitialized(object sender, DtmUiFunctionInitializedEventArgs args);
        void OnDTMProgressOperationStarted(object sender, string dtmID);
        void OnDTMProgressOperationStopped(object sender, string dtmID);
        void OnDTMProgressablePeriodEnter(object sender, string dtmID);
        void OnDTMProgressablePeriodLeave(object sender, string dtmID);
        
        void OnTopologyProgress(object sender, ProgressEventArgs args);
        
        void OnActiveNodeChanged(object sender, EventArgs args);
        
        void OnLabelingFinished(object sender, IProjectNode node, bool success);
        
        void OnBusyChanged(object sender, EventArgs args); 
        void OnProjectPropertyChanged(object sender, EventArgs args);
        
        //"Fake" Progress event for triggering the Status-Bar-Progress-Bar
        event ProgressEventHandler Progress;
        /// <summary>
        /// Raises Progress only to drive the status bar progress bar.
        /// </summary>
        void OnProgress(object sender, ProgressEventArgs args);
    }

    // Specifies the method that will handle the 'ImportStateChanged' event
    public delegate void ImportStateChangedEventHandler();

    // Specifies the method that will handle the 'ImportFinished' event
    public delegate void ImportFinishedEventHandler(bool isCanceled);

    // Specifies the method that will handle the 'ImportError' event
    public delegate void ImportExportErrorEventHandler(object sender, ITypeInfoProvider dtmInfo, string tag, Exception exception);

    // Specifies the method that will handle a log event
    public delegate void LogEventHandler(object sender,FdtEventParameter logParam);
    
    // Specifies the method that will handle the 'ProjectService.BecameDirty' and 'ProjectService.BecameClean' events
     public delegate void NoArgumentEventHandler(object sender);

    // Specifies the method that will handle the 'ProjectService.OpenProject' event
    public delegate void OpenEventHandler(object sender);

    // Specifies the method that will handle the 'ProjectService.SaveProject' event
    public delegate void SaveEventHandler(object sender);
    
    /// <summary>Specifies the method that will handle the 'LabelingFinished' event.</summary>
    public delegate void LabelingFinishedEventHandler(object sender, IProjectNode node, bool success);

}
