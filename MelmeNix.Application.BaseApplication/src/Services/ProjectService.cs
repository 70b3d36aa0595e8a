/*
 * Acts as the single shared MEF service that owns the one open FRAME project. It creates, opens,
 * saves and closes that project through the runtime frame and the persistence service, and edits
 * its DTM topology by adding, inserting, moving, replacing, renaming and removing DTMs. Every
 * runtime project is created or opened under one fixed name, while the user-visible name is kept
 * in CurrentProject. After a create or open, RegisterEvents hooks project, DTM list and topology
 * events. Their handlers re-post themselves to the desktop dispatcher when called off its thread,
 * then forward to Events. Project nodes live in ProjectNodeFactory, which the open paths fill and
 * CloseProject clears.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Threading;
using Fdt.Communication;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Microsoft.Practices.Prism.Events;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Interfaces;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Services.Exceptions;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Utilities;

namespace MelmeNix.Application.Services
{
    using Fdt.Frame.ImportExport;

    /// <summary>
    /// Object representing a generic FRAME project.
    /// </summary>
    [Export(typeof(IProjectService))]
    [Export(typeof(IOpendedDtmUiInfoProvider))]
    [Export(typeof(IDtmUiOperations))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ProjectService : IProjectService, IOpendedDtmUiInfoProvider, IDtmUiOperations
    {
        #region Constants

        public const string ExceptionOccur = "Exception occur :";
        /// <summary>
        /// Name handed to the runtime frame by CreateProject, CreateProjectFromTemplate and
        /// OpenProject; the name shown to users and given to persistence is kept separately in
        /// CurrentProject.
        /// </summary>
        public const string FixedProjectName = "TheOnlyOneProject";

        /// <summary>
        /// Resource key in the ExceptionMessage category for the heading of the box built by
        /// ShowErrorMessage; the two keys below head the create-failure and replace-DTM-failure
        /// boxes.
        /// </summary>
        private const string ProjectServiceOpenFailed = "ProjectService_Open_Failed";

        private const string ProjectServiceCreateFailed = "ProjectService_Create_Failed";

        private const string ProjectServiceReplaceDtmFailed = "ProjectService_ReplaceDtmFailed";

        #endregion

        #region Fields                            

        protected IProjectNode m_activeNode;
        /// <summary>
        /// Nesting depth of StartBlockOperation/EndBlockOperation pairs; it never goes below zero
        /// because EndBlockOperation ignores calls made at zero.
        /// </summary>
        protected int m_blockOperationCounter;
        /// <summary>
        /// While true, OnNodeRemoved drops topology NodeRemoved events; RemoveDTM sets it around
        /// the topology removal and raises the notification itself afterwards.
        /// </summary>
        protected bool m_blockTopologyEvents;
        protected bool m_busy;
        protected bool m_dirty;

        /// <summary>
        /// Resolved on the first read of Value, which happens when a project is created or opened
        /// and the environment is handed to the runtime frame.
        /// </summary>
        [Import]
        protected Lazy<IEnvironment> m_environment;

        protected IExportManager m_exportManager;
        protected IImportManager m_importManager;

        [Import("LogEventListener")]
        protected ILogEventListener m_logListener;

        protected bool m_new;
        protected OperationContextEnum m_operationContext;
        protected IFrameProject m_project;
        /// <summary>
        /// Upper bound for generated tags; CreateUniqueTag cuts tags to this length and numbered
        /// variants never exceed it.
        /// </summary>
        private const int MaxTagLength = 256;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IFDTCONTAINERService _fDTCONTAINERService;
        private readonly IProjectPersistence _projectPersistence;
        /// <summary>
        /// Guards _dtmStates, which OnDTMStateChanged writes on whatever thread the DTM list raises
        /// from and RaiseDTMStateChanged reads on the dispatcher thread.
        /// </summary>
        private readonly object _dtmStateLock = new object();
        /// <summary>
        /// Latest pending state per DTM id. An entry lives only from OnDTMStateChanged until
        /// RaiseDTMStateChanged consumes it, so only the newest state reaches subscribers.
        /// </summary>
        private readonly Dictionary<string, DtmStateInfo> _dtmStates = new Dictionary<string, DtmStateInfo>();
        private bool _isProjectAvailable;
        /// <summary>
        /// Tri-state switch set by SetHartBasicAndFskInteroperabilityEnabled; only the value true
        /// turns on the HART fallback match in CheckWhetherProtocolFit, while null and false both
        /// leave it off.
        /// </summary>
        private bool? _hartBasicAndFskInteroperabilityEnabled;
        private ProjectProperties m_properties;
        private IExceptionService _exceptionService;
        #endregion

        #region Constructors

        /// <summary>
        /// MEF calls this constructor with the four imported services. The [Import] members are
        /// filled only afterwards, so they cannot be used here.
        /// </summary>
        [ImportingConstructor]
        public ProjectService(
            IFDTCONTAINERService fDTCONTAINERService,
            IProjectPersistence projectPersistence,
            IDesktopFrameManager desktopFrameManager, IExceptionService exceptionService)
        {
            this._fDTCONTAINERService = fDTCONTAINERService;
            this._projectPersistence = projectPersistence;
            this._desktopFrameManager = desktopFrameManager;
            this._exceptionService = exceptionService;
            // Default context that IsValidOperationContext tests requested flags against.
            m_operationContext = OperationContextEnum.OnlyWithFrameProject;

            m_project = null;
            m_importManager = null;
            m_exportManager = null;
            m_activeNode = null;
            m_busy = false;
            m_blockTopologyEvents = false;

            // Events is also an [Import] property, so MEF may replace this instance once property
            // imports are satisfied.
            Events = new ProjectServiceEvents();
        }

        #endregion

        #region Public properties
        [Import]
        public IDtmProxyService DtmProxyService { get; set; }

        public IProjectNode ActiveNode
        {
            get { return m_activeNode; }
            set
            {
                // Raises ActiveNodeChanged on every assignment, even when the same node is
                // assigned again.
                m_activeNode = value;
                Events.OnActiveNodeChanged(this, null);
            }
        }

        public bool Busy
        {
            get { return m_busy; }
            set
            {
                // BusyChanged fires only on an actual change, unlike the IsDirty and ActiveNode
                // setters, which raise on every assignment.
                if (m_busy != value)
                {
                    m_busy = value;
                    Events.OnBusyChanged(this, EventArgs.Empty);
                }
            }
        }

        public string CurrentProject { get; private set; }

        public string[] Description
        {
            get
            {
                // With no project open the getter returns an empty array and creates nothing.
                if (m_project == null)
                {
                    return new string[0];
                }
                // ProjectProperties is built lazily on first read and dropped by CloseProject, so
                // the first read after an open builds it from the new project.
                if (m_properties == null)
                {
                    m_properties = new ProjectProperties(m_project);
                }
                return m_properties.Properties;
            }
            set
            {
                // Assignments made before the getter has built m_properties are ignored. A
                // sequence equal element by element also changes nothing and raises no event.
                if (m_properties != null)
                {
                    var changed = !(value.SequenceEqual(m_properties.Properties));
                    if (changed)
                    {
                        m_properties.Properties = value;
                        IsDirty = true;
                        Events.OnProjectPropertyChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        [Import]
        public IProjectServiceEvents Events { get; private set; }

        public IExportManager ExportManager
        {
            // Resolved from the service locator on first access and cached; CloseProject clears
            // the cache, so the next access after a close resolves again.
            get { return m_exportManager ?? (m_exportManager = ServiceLocator.Current.GetInstance<IExportManager>()); }
        }

        /// <summary>
        /// Gets <see cref="IFrameProject"/> object.
        /// </summary>
        public IFrameProject FrameProject
        {
            get { return m_project; }
        }

        public bool HasRunningDTM
        {
            get
            {
                if (m_project == null)
                {
                    return false;
                }
                // Delegates to the DTM list; DisposeAllDTMs uses this to skip disposal when
                // nothing runs.
                return m_project.DTMs.HasRunningDtm;
            }
        }

        public IImportManager ImportManager
        {
            // Same lazy resolve-and-cache as ExportManager, and it is also cleared by
            // CloseProject.
            get { return m_importManager ?? (m_importManager = ServiceLocator.Current.GetInstance<IImportManager>()); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is dirty.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is dirty; otherwise, <c>false</c>.
        /// </value>
        public bool IsDirty
        {
            get { return m_dirty; }
            set
            {
                // Raises BecameDirty or BecameClean on every assignment, including when the value
                // does not change, so handlers that set it repeatedly raise the event each time.
                m_dirty = value;
                if (m_dirty)
                {
                    Events.OnBecameDirty(this);
                }
                else
                {
                    Events.OnBecameClean(this);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is new.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is new; otherwise, <c>false</c>.
        /// </value>
        public bool IsNew
        {
            get { return m_new; }
        }

        public bool IsProjectAvailable
        {
            get { return _isProjectAvailable; }
            // Raises ChangeProjectState on every assignment. The create and open paths set it to
            // true as their last step, and CloseProject sets it to false as its last step.
            set { _isProjectAvailable = value;
                Events.OnChangeProjectState(null);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the service is in readonly
        /// mode.
        /// </summary>
        public bool IsReadonly
        {
            get { return ReadOnlyHelper.GetInstance().Readonly; }
        }

        [Import]
        public INamedPipesManager NamedPipesManager { get; set; }
        /// <summary>
        /// Get the number of nodes in the project.
        /// </summary>
        public int NodesCount
        {
            // Counts entries in ProjectNodeFactory, which the open paths fill, OnNodeAdded extends
            // and CloseProject clears.
            get { return ProjectNodeFactory.Count; }
        }

        /// <summary>
        /// Gets or sets the operation context.
        /// </summary>
        /// <value>The operation context.</value>
        public OperationContextEnum OperationContext
        {
            get { return m_operationContext; }
            set { m_operationContext = value; }
        }

        public IProjectNode[] RootNodes
        {
            get
            {
                if (m_project == null)
                {
                    return new IProjectNode[0];
                }
                var topology = m_project.Topology;
                var rootNodes = topology.RootNodes;
                // The array is sized from one enumeration of RootNodes and filled during a second.
                // Each topology node is mapped to its project node through ProjectNodeFactory by
                // NodeID.
                var rootProjectNodes = new IProjectNode[rootNodes.Count()];
                var i = 0;
                foreach (var node in rootNodes)
                {
                    rootProjectNodes[i++] = ProjectNodeFactory.Get(node.NodeID);
                }
                return rootProjectNodes;
            }
        }

        protected IRuntimeFrame RuntimeFrame
        {
            get { return _fDTCONTAINERService.RuntimeFrame; }
        }

        #endregion



        #region Private properties

        private bool InvokeRequired
        {
            // True only when a desktop dispatcher exists and the calling thread is not its thread;
            // with no dispatcher, every handler runs inline on the raising thread.
            get { return this._desktopFrameManager.CurrentDispatcher != null && 
                      !this._desktopFrameManager.CurrentDispatcher.CheckAccess(); }
        }

        #endregion

        #region Public methods
        /// <summary>
        /// Inserts a DTM in communication channel.
        /// </summary>
        /// <param name="deviceInfo">The device info.</param>
        /// <param name="parent">The parent node, <c>null</c> for root nodes.</param>
        /// <param name="channelId">The id of the communication channel where the device is inserted.</param>
        /// <param name="validate">Indicates whether the dtm should be validated for fitting in topology. 
        /// If true and the dtm does not fit into the topology an exception is thrown.</param>
        public IProjectNode AddDTM(ITypeInfoProvider deviceInfo, IProjectNode parent, string channelId, bool validate)
        {
            IDTMProxy parentProxy = null;
            // The current memory optimization setting is saved and switched off for the whole add;
            // the finally block restores it whether the add succeeds or throws.
            var autoMemoryOptimization = FrameProject.DTMs.IsMemoryOptimizationEnabled;
            try
            {
                FrameProject.DTMs.IsMemoryOptimizationEnabled = false;
                if (parent != null)
                {
                    // The parent's proxy is opened before the DTM is created and kept open until
                    // the finally block disposes it.
                    parentProxy = DtmProxyService.OpenDtm(parent);
                }
                var newDtmItem = m_project.DTMs.AddDtm(deviceInfo);
                var fdt2DtmListItem = newDtmItem as IFdt2DTMListItem;
                if (fdt2DtmListItem != null)
                {
                    // FDT 2 list items are waited on until they reach the running state; other
                    // items go straight to the termination check.
                    fdt2DtmListItem.WaitForRunningState();
                }
                // A DTM that has already terminated aborts the add with DTMStartupException. The
                // catch below does not handle it, so it reaches the caller after the finally
                // block.
                if (newDtmItem.DTMState == DTMStateEnum.Terminated)
                {
                    throw new DTMStartupException("DTM start up failed.");
                }
                // make tag unique
                var desiredTag = newDtmItem.TAG;
                // CreateUniqueTag may append a number or truncate. The tag is written back through
                // a proxy only when it differs, so an unchanged tag causes no DTM call.
                var uniqueTag = CreateUniqueTag(newDtmItem, desiredTag);
                if (uniqueTag != desiredTag)
                {
                    using (var dtmProxy = DtmProxyService.OpenDtm(newDtmItem))
                    {
                        dtmProxy.TAG = uniqueTag;
                    }
                }
                IsDirty = true;
                // InsertDtm attaches the new DTM to the topology under the given parent and
                // channel and returns its project node.
                return InsertDtm(newDtmItem, parent, channelId, validate);
            }
            catch (EnvironmentBrokenException ex)
            {
                _exceptionService.HandleException(ex);
                // A broken environment is passed to the exception service, and then the process
                // exits with code -1.
                System.Environment.Exit(-1);
            }
            finally
            {
                if (parentProxy != null)
                {
                    parentProxy.Dispose();
                }
                FrameProject.DTMs.IsMemoryOptimizationEnabled = autoMemoryOptimization;
            }
            // Reached only after the catch block runs, since the try returns on every other path.
            return null;
        }

        /// <summary>
        /// Closes the project.
        /// </summary>
        /// <param name="forced">Indicates if the closing operation should be forced.
        /// In this case the user will not ne asked.</param>
        public bool CloseProject(bool forced)
        {
            var cancelEvent = new CancelEventArgs();
            // Subscribers to Closing may cancel; on cancel the project stays open and the method
            // returns false.
            Events.OnClosing(this, cancelEvent);

            // Stop namedpipe server
            NamedPipesManager.StopServer();

            if (cancelEvent.Cancel)
            {
                return false;
            }
            try
            {
                if (m_project != null)
                {
                    // The forced flag is passed through unchanged to the runtime project's
                    // DisposeRequest.
                    m_project.DisposeRequest(forced);
                }

                Log4NetService.Instance.LogInfo(this, "Project was closed - " + CurrentProject); 

                // UnregisterEvents returns early when m_project is null, so it has to run before
                // the project reference is cleared.
                UnregisterEvents();
                m_project = null;
                m_properties = null;
                m_importManager = null;
                m_exportManager = null;
                CurrentProject = null;
                IsDirty = false;
                // All project nodes are dropped before Closed is raised, so Closed handlers
                // already see a NodesCount of zero.
                ProjectNodeFactory.Clear();
                Events.OnClosed(this);
                m_new = false;
                // Assigning ActiveNode raises ActiveNodeChanged. When it is already null the event
                // is raised directly, so listeners are told in both cases.
                if (ActiveNode != null)
                {
                    ActiveNode = null;
                }
                else
                {
                    Events.OnActiveNodeChanged(this, null);
                }

                if (_projectPersistence != null)
                {
                    _projectPersistence.Close();
                }
                IsProjectAvailable = false;
                return true;
            }
            catch
            {
                // Any exception during teardown yields false; fields that were reset before the
                // exception stay reset.
                return false;
            }
        }
       

        /// <summary>
        /// Creates a new project.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        public bool CreateProject(string projectName)
        {
            // Creation is refused while a project is open or unsaved changes remain, so the caller
            // must close first.
            if (m_project != null || IsDirty)
            {
                return false;
            }
            var cancelEvent = new CancelEventArgs();
            Events.OnCreating(this, cancelEvent);

            if (cancelEvent.Cancel)
            {
                return false;
            }

            try
            {
                // The runtime project always gets FixedProjectName; projectName is used only in
                // the log line below.
                m_project = RuntimeFrame.CreateProject(FixedProjectName, m_environment.Value, m_logListener);
            }
            catch (RuntimeFrameException e)
            {
                // On a runtime failure the user sees the localized create-failure heading, a blank
                // line and the exception text. The method then returns false with no project set.
                var message = new StringBuilder();
                message.Append(ServiceLocator.Current.GetInstance<ILocalizeService>()
                    .GetLocalizedStringByKey(ResourceCategory.ExceptionMessage, ProjectServiceCreateFailed));
                message.Append(Environment.NewLine).Append(Environment.NewLine);
                message.Append(e.ToString());
                ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(message.ToString(),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            Log4NetService.Instance.LogInfo(this, "Application has create a project - " + projectName);
            // A fresh project is marked new but clean: IsNew is true while IsDirty stays false
            // until something changes.
            m_new = true;
            IsDirty = false;
            RegisterEvents();
            Events.OnCreated(this);
            Events.OnActiveNodeChanged(this, null);
            IsProjectAvailable = true;
            return true;
        }

        /// <summary>
        /// Creates a new project from a project template.
        /// </summary>
        /// <param name="projectTemplateName">The project template name.</param>
        /// <param name="requestedAccessMode">The required access mode for the project.</param>
        /// <param name="competitiveUsers">Gets the users, that have try to access the project simultaneously, of the FRAME Core.</param>
        /// <param name="progressHandler">the progress handler</param>
        /// <returns>bool.</returns>
        public bool CreateProjectFromTemplate(
            string projectTemplateName,
            DataAccessModeEnum requestedAccessMode,
            out UserInformation[] competitiveUsers,
            ProgressEventHandler progressHandler)
        {
            // Same precondition as CreateProject: no open project and no unsaved changes.
            if (m_project != null || IsDirty)
            {
                competitiveUsers = null;
                return false;
            }
            var cancelEvent = new CancelEventArgs();
            Events.OnCreating(this, cancelEvent);

            if (cancelEvent.Cancel)
            {
                competitiveUsers = null;
                return false;
            }
            try
            {
                if (progressHandler != null)
                {
                    // The progress handler listens to the runtime frame only during the load; the
                    // finally block unhooks it on every exit, including the early returns.
                    RuntimeFrame.Events.Progress += progressHandler;
                }
                if (_projectPersistence != null)
                {

                    // Persistence stages the template data first. When it refuses, the method
                    // returns before the runtime frame is asked to open anything.
                    if (!_projectPersistence.LoadProjectTemplateData(projectTemplateName, requestedAccessMode))
                    {
                        competitiveUsers = null;
                        return false;
                    }
                }
                try
                {
                    m_project = RuntimeFrame.OpenProject(FixedProjectName, m_environment.Value, requestedAccessMode,
                        out competitiveUsers, m_logListener);
                }
                catch (RuntimeFrameException e)
                {
                    var message = new StringBuilder();
                    message.Append(ServiceLocator.Current.GetInstance<ILocalizeService>()
                        .GetLocalizedStringByKey(ResourceCategory.ExceptionMessage, ProjectServiceCreateFailed));
                    message.Append(Environment.NewLine).Append(Environment.NewLine);
                    message.Append(e.ToString());
                    ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(message.ToString(),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    competitiveUsers = null;
                    return false;
                }
                Log4NetService.Instance.LogInfo(this, string.Format("Application has created a project from project template {0}.", projectTemplateName));
            }
            finally
            {
                if (progressHandler != null)
                {
                    RuntimeFrame.Events.Progress -= progressHandler;
                }
                if (_projectPersistence != null)
                {
                    // The template file is released on every exit path, whether the load succeeded
                    // or failed.
                    _projectPersistence.ReleaseProjectTemplateFile();
                }
            }
            if (m_project == null)
            {
                return false;
            }
            RegisterEvents();
            var dtms = m_project.DTMs;
            var nodes = m_project.Topology.AllNodes;
            // A template already contains nodes, so a project node is created for every topology
            // node and paired with the DTM list item of the same id.
            foreach (var node in nodes)
            {
                ProjectNodeFactory.Create(node, dtms[node.NodeID]);
            }
            m_new = true;
            // A project made from a template is dirty at once, so CreateProject and further
            // template creation are refused until it is saved or closed.
            IsDirty = true;
            Events.OnCreated(this);
            Events.OnActiveNodeChanged(this, null);
            IsProjectAvailable = true;
            return true;
        }
        /// <summary>
        /// Try to dispose all DTMs of the project.
        /// </summary>
        /// <param name="force"><c>true</c> if force; otherwise <c>false</c>.</param>
        /// <exception cref="DTMShutdownException">If unable to dispose all DTMs normally.</exception>
        public bool DisposeAllDTMs(bool force)
        {
            if (m_project == null)
            {
                return true;
            }
            // Nothing is disposed when no DTM runs, and the method still returns true.
            if (HasRunningDTM)
            {
                try
                {
                    // Every DTM list handler except DTMParameterChanged is unhooked before
                    // disposal. The parameter-changed handler stays attached while DTMs shut down
                    // and is removed right after.
                    UnregisterDtmListEventsExceptDtmParameterChanged();
                    m_project.DTMs.DisposeAllDTMs(force);
                    UnregisterDtmListDtmParameterChangedEvent();
                }
                catch (Exception e)
                {
                    // Failures are rethrown as DTMShutdownException only for a normal shutdown;
                    // with force, the exception is dropped and the method returns true.
                    if (!force)
                    {
                        Log4NetService.Instance.LogWarning(this, ExceptionOccur + e);
                        throw new DTMShutdownException(e.Message, e);
                    }
                }
                finally
                {
                    // Runs whether disposal succeeded or threw: the DTM list handlers are
                    // registered again and a full garbage collection is forced.
                    RegisterDtmListEvents();
                    GC.Collect();
                }
            }
            return true;
        }

        /// <summary>
        /// Ends a block operation.
        /// </summary>
        public void EndBlockOperation()
        {
            // Unmatched calls at zero are ignored, so the counter never goes negative.
            if (m_blockOperationCounter == 0)
            {
                return;
            }
            // BlockOperationEnded fires only when the outermost block ends. Start, Start, End, End
            // raises Started twice and Ended once.
            m_blockOperationCounter--;
            if (m_blockOperationCounter == 0)
            {
                Events.OnBlockOperationEnded(this);
            }
        }

        public IProjectNode GetProjectNode(string dtmId)
        {
            return ProjectNodeFactory.Get(dtmId);
        }

        /// <summary>
        /// Determines whether the specified operation is available in the current operation context.
        /// </summary>
        /// <param name="operationContext">The operation context.</param>
        /// <returns><c>true</c> if the specified operation is available; otherwise, <c>false</c>.</returns>
        public bool IsValidOperationContext(OperationContextEnum operationContext)
        {
            // True when every flag set in operationContext is also set in the current context.
            // With a current context of A|B, a request for A yields true and a request for A|C
            // yields false.
            return ((m_operationContext & operationContext) == operationContext);
        }

        /// <summary>
        /// Moves a DTM.
        /// </summary>
        /// <param name="node">The node which should be moved.</param>
        /// <param name="newParentNode">The new parent node. If <c>null</c> the DTM is moved to the root nodes.</param>
        /// <param name="channelID">The identifier of the channel in which the node should be inserted.</param>
        /// <param name="validate">Indicates whether the dtm should be validated after moving. If true and the dtm
        /// does not fit into the topology an exception is thrown.</param>
        public void MoveDTM(IProjectNode node, IProjectNode newParentNode, string channelID, bool validate)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            try
            {
                // Ids are read before the block operation starts. Only the first parent counts as
                // the old parent, and having no parents means the node sits at root level.
                var nodeId = node.ListItem.DTMID;
                var oldParents = node.Parents;
                var oldParentNodeId = (oldParents.Length == 0) ? null : oldParents[0].ListItem.DTMID;
                var newParentNodeId = (newParentNode == null) ? null : newParentNode.ListItem.DTMID;

                // The block starts before the null and membership checks; the finally block ends
                // it on every path, including the early returns.
                StartBlockOperation();
                if (FrameProject == null)
                {
                    return;
                }
                var dtmList = FrameProject.DTMs;
                // Contains is checked for the old and new parent ids as well when they are not
                // null; a null id means root level. If any check fails, the method returns without
                // moving anything and without an error.
                if (dtmList == null || !dtmList.Any() || !dtmList.Contains(nodeId) ||
                    (oldParentNodeId != null && !dtmList.Contains(oldParentNodeId)) ||
                    (newParentNodeId != null && !dtmList.Contains(newParentNodeId)))
                {
                    return;
                }
                m_project.Topology.MoveDTM(nodeId, oldParentNodeId, newParentNodeId, channelID, validate);
                // After the move, an FDT 2 or later parent is given the moved node's id through
                // SetChildBusAddresses; older parents and moves to root skip this step.
                if (newParentNode != null &&
                    newParentNode.ListItem.DTMTypeInfo.SupportedFDTVersion >= FDTVersion.FdtVersion2)
                {
                    using (var dtmProxy = DtmProxyService.OpenDtm(newParentNode))
                    {
                        if (dtmProxy != null)
                        {
                            dtmProxy.SetChildBusAddresses(new[] { nodeId });
                        }
                    }
                }

                IsDirty = true;
            }
            finally
            {
                EndBlockOperation();
            }
            // Runs only after a completed move, because early returns and exceptions leave the
            // method first. It raises DTMParameterChanged for the moved node and marks the project
            // dirty.
            OnDTMParameterChanged(node.ListItem, node.ListItem.DTMID);
        }

        /// <summary>
        /// Opens a project.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="requestedAccessMode">The access mode desired for the project. Some access modes
        /// are available only if no other user has any access rights to the project (see remarks).</param>
        /// <param name="competitiveUsers">Is set to the users which have opened the project in a conflicting mode
        /// (e.g. if exclusive access was desired. In this case this is a list of all users which have 
        /// opened the project.</param>
        /// <param name="progressHandler">The progress handler.</param>
        /// <returns></returns>
        public bool OpenProject(string projectName, DataAccessModeEnum requestedAccessMode, out UserInformation[] competitiveUsers, ProgressEventHandler progressHandler)
        {
            // Delegates with takeAsNew false, so the opened project is not marked new.
            return OpenProject(projectName, requestedAccessMode, out competitiveUsers, progressHandler, false);
        }

        /// <summary>
        /// Opens a project.
        /// </summary>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="requestedAccessMode">The access mode desired for the project. Some access modes
        /// are available only if no other user has any access rights to the project (see remarks).</param>
        /// <param name="competitiveUsers">Is set to the users which have opened the project in a conflicting mode
        /// (e.g. if exclusive access was desired. In this case this is a list of all users which have 
        /// opened the project.</param>
        /// <param name="progressHandler">The progress handler.</param>
        /// <param name="takeAsNew">Indicates whether the project should be taken as new or not.
        /// If it is taken as new, the save dialog will be shown when saving the project.</param>
        /// <returns></returns>
        public bool OpenProject(string projectName, DataAccessModeEnum requestedAccessMode, out UserInformation[] competitiveUsers, ProgressEventHandler progressHandler, bool takeAsNew)
        {
            // Reopening the project that is already current and open counts as success and does nothing.
            // CurrentProject is set before the remaining checks, so a failed open still leaves it
            // set to the new name.
            if (this.CurrentProject == projectName && m_project != null)
            {
                competitiveUsers = new UserInformation[0];
                return true;
            }
            this.CurrentProject = projectName;
            // The named pipe for the requested name is created and started before the open checks
            // run.
            CreateAndStartNamedpipe();
            if (m_project != null)
            {
                // Another project is already open: the method fails and reports that project's
                // user as the competing user.
                competitiveUsers = new[] { m_project.UserInfo };
                return false;
            }
            var cancelEvent = new CancelEventArgs();
            Events.OnOpening(this, cancelEvent);

            if (cancelEvent.Cancel)
            {
                competitiveUsers = new UserInformation[0];
                return false;
            }

            var runtimeFrame = RuntimeFrame;
            try
            {
                if (progressHandler != null)
                {
                    runtimeFrame.Events.Progress += progressHandler;
                }

                if (_projectPersistence != null)
                {
                    // Persistence opens the project file first. A refusal returns false with
                    // competitiveUsers null before the runtime frame is involved.
                    if (!_projectPersistence.OpenProjectFile(projectName, requestedAccessMode))
                    {
                        competitiveUsers = null;
                        return false;
                    }
                }
                try
                {
                    m_project = runtimeFrame.OpenProject(FixedProjectName, m_environment.Value, requestedAccessMode,
                        out competitiveUsers, m_logListener);
                }
                catch (FdtVersionDisabledException ex)
                {
                    // A disabled FDT version goes to the exception service instead of the error
                    // box used for other runtime failures.
                    _exceptionService.HandleException(ex);
                    competitiveUsers = null;
                    return false;
                }
                catch (RuntimeFrameException e)
                {
                    ShowErrorMessage(e.ToString());
                    competitiveUsers = null;
                    return false;
                }
                Log4NetService.Instance.LogInfo(this, "Application has open a project - " + projectName);
            }
            finally
            {
                if (progressHandler != null)
                {
                    // The handler was attached to the runtime frame's own event, so it is detached
                    // from there on every exit.
                    runtimeFrame.Events.Progress -= progressHandler;
                }
            }
            if (m_project == null)
            {
                return false;
            }
            // Event hooks are registered before project nodes are built; each topology node is
            // paired with the DTM list item of the same id.
            RegisterEvents();
            var dtms = m_project.DTMs;
            var nodes = m_project.Topology.AllNodes;
            foreach (var node in nodes)
            {
                ProjectNodeFactory.Create(node, dtms[node.NodeID]);
            }
            // takeAsNew decides IsNew, and an opened project always starts clean.
            m_new = takeAsNew;
            IsDirty = false;
            Events.OnOpened(this);
            Events.OnActiveNodeChanged(this, null);
            IsProjectAvailable = true;
            return true;
        }

        /// <summary>
        /// Removes a DTM from the project.
        /// </summary>
        /// <param name="node">The node that should be removed.</param>
        public bool RemoveDTM(IProjectNode node)
        {
            return RemoveDTM(node, false);
        }

        /// <summary>
        /// Removes a DTM from the project.
        /// </summary>
        /// <param name="node">The node that should be removed.</param>
        /// <param name="forced">Indicates whether the DTM should be forced to shut down if it can't (normally) be removed.</param>
        /// <exception cref="DTMStartupException"> If a forced shut down fails.</exception>
        public bool RemoveDTM(IProjectNode node, bool forced)
        {
            if (node == null)
            {
                return false;
            }
            // The node's position is recorded before the topology changes: its parent, channel,
            // index among siblings and the id of the preceding sibling, or its index among root
            // nodes. These values drive reinsertion on failure and the choice of the next active
            // node.
            var nodeId = node.TopologyNode.NodeID;
            string oldPreSiblingId = null;
            string parentId;
            string oldChannelId;
            var index = 0;
            var commIndex = 0;
            var oldParents = node.Parents;
            // Only the first parent is considered. A node with no parents is a root node, and
            // commIndex stays 0 when no project is open.
            if (oldParents.Length == 0)
            {
                parentId = null;
                oldChannelId = null;
                if (FrameProject != null)
                {
                    var rootNodes = FrameProject.Topology.RootNodes.ToList();
                    commIndex = rootNodes.IndexOf(node.TopologyNode);
                }
            }
            else
            {
                var parent = oldParents[0];
                parentId = parent.TopologyNode.NodeID;
                oldChannelId = node.TopologyNode.GetCommChannelID(parentId);
                var oldSiblings = parent.TopologyNode.GetChildrenInChannel(oldChannelId).ToList();
                index = oldSiblings.IndexOf(node.TopologyNode);
                // oldPreSiblingId ends as the sibling just before the node in channel order, or
                // null when the node is first. For siblings A, B, C, removing C gives index 2 and
                // pre-sibling B.
                foreach (var oldSibling in oldSiblings)
                {
                    if (oldSibling.NodeID == nodeId)
                    {
                        break;
                    }
                    oldPreSiblingId = oldSibling.NodeID;
                }
            }
            try
            {
                // Topology NodeRemoved events are dropped while the flag is set. The finally block
                // clears the flag even if removal throws.
                m_blockTopologyEvents = true;
                m_project.Topology.RemoveDTM(nodeId, parentId, true, true);
            }
            finally
            {
                m_blockTopologyEvents = false;
            }
            // Raised manually once the flag is cleared, with this service as sender, so
            // subscribers get exactly one notification.
            OnNodeRemoved(this, nodeId, parentId);
            // The DTM itself leaves the DTM list and ProjectNodeFactory only when node.Parents is
            // empty after the topology removal; otherwise only the link to this parent is removed.
            if (node.Parents.Length == 0)
            {
                try
                {
                    m_project.DTMs.RemoveDTM(nodeId, forced);
                }
                catch (DTMException)
                {
                    // reinsert at old position to ensure to be in a consistent state
                    m_project.Topology.AddDTM(nodeId, parentId, oldChannelId, oldPreSiblingId, false);
                    throw;
                }
                ProjectNodeFactory.Remove(nodeId);
            }
            // The new active node is chosen from the positions recorded before the removal.
            SetProjectActiveNode(oldParents, commIndex, index, oldChannelId);
            IsDirty = true;
            // IsDirty was just set, so a successful removal returns true; failures surface as
            // exceptions.
            return m_dirty;
        }

        public virtual bool RenameNode(IProjectNode node, string newName)
        {
            var result = false;
            try
            {
                if (node == null)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(newName))
                {
                    return false;
                }
                var dtmItem = node.ListItem;
                // An unchanged name returns false without opening the DTM.
                if (newName != dtmItem.TAG)
                {
                    using (var proxy = DtmProxyService.OpenDtm(dtmItem))
                    {
                        proxy.TAG = newName;
                        // Success means the DTM reports back exactly the new tag; a DTM that
                        // adjusts or rejects the name yields false.
                        result = proxy.TAG.Equals(newName);
                    }
                }
                return result;
            }
            finally
            {
                // LabelingFinished is raised on every exit, also for a null node or an empty name,
                // and carries false in those cases.
                Events.OnLabelingFinished(this, node, result);
            }
        }

        /// <summary>
        /// Saves the project under a new name.
        /// </summary>
        /// <param name="newName">with new name.</param>
        /// <param name="progressHandler">The progress handler</param>
        public bool SaveAsProject(string newName, ProgressEventHandler progressHandler)
        {
            // Stop namedpipe server
            NamedPipesManager.StopServer();
            // The pipe server is stopped here; SaveProject creates and starts a pipe for the new
            // name after persisting.
            return SaveProject(newName, progressHandler);
        }

        /// <summary>
        /// Saves the project.
        /// </summary>
        /// <param name="newName">with new name.</param>
        /// <param name="progressHandler">The progress handler</param>
        /// <returns></returns>
        public bool SaveProject(string newName, ProgressEventHandler progressHandler)
        {
            if (m_project == null)
            {
                return false;
            }
            // A non-empty name replaces CurrentProject before the Saving event, so Saving handlers
            // already see the new name.
            if (string.IsNullOrEmpty(newName) == false)
            {
                CurrentProject = newName;
            }
            var cancelEvent = new CancelEventArgs();
            Events.OnSaving(this, cancelEvent);

            if (cancelEvent.Cancel)
            {
                return false;
            }
            try
            {
                if (progressHandler != null)
                {
                    // Here the handler is attached to this service's own Events.Progress, not to
                    // the runtime frame as in the open paths.
                    Events.Progress += progressHandler;
                }
                // The runtime save is skipped for read-only projects, but the persistence step and
                // the clean state below still happen.
                if (m_project.DataAccessMode != DataAccessModeEnum.ReadOnly)
                {
                    m_project.SaveProject(false);
                }
                Log4NetService.Instance.LogInfo(this, "Project has been saved - " + CurrentProject);
            }
            finally
            {
                if (progressHandler != null)
                {
                    Events.Progress -= progressHandler;
                }
            }
            // Without a persistence service the method returns false even though the runtime save
            // above has run, and the project stays dirty.
            if (_projectPersistence == null)
            {
                return false;
            }
            // The new name is passed to persistence only when it differs from the runtime
            // project's name; otherwise the project is saved by its id alone.
            if (string.IsNullOrEmpty(newName) == false && newName != m_project.ProjectName)
            {
                _projectPersistence.SaveProject(m_project.ProjectID, newName);
            }
            else
            {
                _projectPersistence.SaveProject(m_project.ProjectID);
            }

            // The pipe is recreated from CurrentProject, which may now hold the new name.
            CreateAndStartNamedpipe();
            m_new = false;
            IsDirty = false;
            Events.OnSaved(this);
            return true;
        }

        /// <summary>
        /// Sets the new child address on FDT2 parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="projectNode">The project node.</param>
        public void SetNewChildAddressOnFdt2Parent(IProjectNode parent, IProjectNode projectNode)
        {
            if (parent == null)
            {
                return;
            }
            // Parents below FDT 2 are left alone; FDT 2 and later parents get the child's DTM id
            // through SetChildBusAddresses, as in MoveDTM.
            if (parent.ListItem.DTMTypeInfo.SupportedFDTVersion < FDTVersion.FdtVersion2)
            {
                return;
            }
            using (var parentProxy = DtmProxyService.OpenDtm(parent))
            {
                if (parentProxy != null)
                {
                    parentProxy.SetChildBusAddresses(new[] { projectNode.ListItem.DTMID });
                }
            }
        }

        /// <summary>
        /// Gets the type info provider for the specified DTM node.
        /// </summary>
        /// <param name="dtmNode">The DTM node.</param>
        /// <exception cref="ImportConversionException">If the xml has a bad format or is not conform
        /// to its xml schema.</exception>
        /// <returns><see cref="ITypeInfoProvider"/></returns>
        public ITypeInfoProvider GetTypeInfoProvider(DtmNode dtmNode)
        {
            if (dtmNode == null)
            {
                throw new ArgumentNullException("dtmNode");
            }
            try
            {
                // Yields null when no project or DTM list exists, and any exception from the
                // lookup is also turned into null.
                return FrameProject?.DTMs?.GetTypeInfoProvider(dtmNode);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Starts a block operation.
        /// </summary>
        public void StartBlockOperation()
        {
            m_blockOperationCounter++;
            Events.OnBlockOperationStarted(this);
        }

        /// <summary>
        /// Checks to ensure that a device fits
        /// into the current topology
        /// </summary>
        /// <param name="deviceInfo">Device info of
        /// the deivce to be checked.</param>
        /// <param name="parent">Potential parent node.</param>
        public bool ValidateFitDTM(ITypeInfoProvider deviceInfo, IProjectNode parent)
        {
            if (deviceInfo == null || m_project == null)
            {
                return false;
            }
            // A null parent means a root-level fit check; any exception from the topology yields
            // false.
            var parentId = (parent == null) ? null : parent.TopologyNode.NodeID;
            try
            {
                var topology = m_project.Topology;
                if (topology == null)
                {
                    return false;
                }
                return topology.ValidateFitDTM(deviceInfo, parentId);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether [validate replace DTM] [the specified dtm node id].
        /// </summary>
        /// <param name="dtmNodeId">The dtm node id.</param>
        /// <param name="newType">The new type.</param>
        /// <returns><c>true</c> if [validate replace DTM] [the specified dtm node id]; otherwise, <c>false</c>.</returns>
        /// <exception cref="DtmNodeNotFoundException">when DTM is not found.</exception>
        /// <exception cref="DTMTypeNotAvailableException">when new DTM type is not available.</exception>
        /// <exception cref="DTMOperationNotApplicableException">when new DTM type is not applicable.</exception>
        public bool ValidateReplaceDtm(string dtmNodeId, ITypeInfoProvider newType)
        {
            // There are no null checks here, so a closed project or an unknown node lets the
            // exception reach the caller.
            return m_project.Topology.ValidateReplaceDtm(dtmNodeId, newType);
        }

        public void ReplaceDtm(string dtmNodeId, ITypeInfoProvider newType)
        {
            var projectNode = GetProjectNode(dtmNodeId);
            // The FDT major version is captured before replacement so that a change of major
            // version can be detected afterwards.
            var oldFdtMajorVersion = projectNode.ListItem.DTMTypeInfo.SupportedFDTVersion.Major;
            try
            {
                m_project.Topology.ReplaceDtm(dtmNodeId, newType);
            }
            catch (RuntimeFrameException e)
            {
                // A failed replace shows the localized replace-failure box and returns before
                // DTMDeviceTypeChanged is raised, so the project is not marked dirty.
                var message = new StringBuilder();
                message.Append(ServiceLocator.Current.GetInstance<ILocalizeService>()
                    .GetLocalizedStringByKey(ResourceCategory.ExceptionMessage, ProjectServiceReplaceDtmFailed));
                message.Append(Environment.NewLine).Append(Environment.NewLine);
                message.Append(e);
                ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(message.ToString(),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (oldFdtMajorVersion != newType.SupportedFDTVersion.Major)
            {
                // When the major version changed, the project node is pointed at the DTM list item
                // now stored under the same id.
                projectNode.UpdateListItem(m_project.DTMs[dtmNodeId]);
            }
            // Raises DTMDeviceTypeChanged, marshaled if needed, and marks the project dirty.
            OnDTMDeviceTypeChanged(this, dtmNodeId);
        }


        /// <summary>
        /// Determines whether [validate DTM protocol fit] [the specified device catalogue item].
        /// </summary>
        /// <param name="deviceCatalogueItem">The device catalogue item.</param>
        /// <param name="parent">The parent.</param>
        /// <returns><c>true</c> if [validate DTM protocol fit] [the specified device catalogue item]; otherwise, <c>false</c>.</returns>
        public bool ValidateDtmProtocolFit(IDeviceCatalogue deviceCatalogueItem, IProjectNode parent)
        {
            // A null catalogue item or no open project yields false before any topology access.
            if (deviceCatalogueItem == null || m_project == null)
            {
                return false;
            }
            var parentId = parent == null ? null : parent.TopologyNode.NodeID;
            try
            {
                var topology = m_project.Topology;
                if (topology == null)
                {
                    return false;
                }

                // Host DTMs fit only at root level, with no parent id. Every other category needs
                // a parent and is checked against that parent's supported protocols.
                if (deviceCatalogueItem.DtmCategory == DtmCategory.Host)
                {
                    return string.IsNullOrEmpty(parentId);
                }

                if (string.IsNullOrEmpty(parentId))
                {
                    return false;
                }

                return CheckWhetherProtocolFit(deviceCatalogueItem.RequiredProtocols, 
                    parent.ListItem.DTMTypeInfo.SupportedProtocols);
            }
            catch
            {
                return false;
            }
        }

        private bool CheckWhetherProtocolFit(IReadOnlyCollection<BusProtocol> childRequiredProtocols,
            IReadOnlyCollection<BusProtocol> parentSupportedProtocols)
        {
            // A null collection on either side means no fit.
            if (childRequiredProtocols == null)
            {
                return false;
            }

            if (parentSupportedProtocols == null)
            {
                return false;
            }

            // Two protocols count as equal when their ProtocolId values match; no other field is
            // compared.
            Func<BusProtocol, BusProtocol, bool> protocolCompare = (protocol1, protocol2) =>
            {
                if (protocol1.ProtocolId != protocol2.ProtocolId)
                {
                    return false;
                }
                return true;
            };
            // One shared protocol is enough. A child requiring P1 and P2 under a parent supporting
            // only P2 fits.
            var fit = childRequiredProtocols.Any(requiredProtocol =>
                parentSupportedProtocols
                    .Any(supportedProtocol => protocolCompare(requiredProtocol, supportedProtocol)));

            // HartOperations.IsMatch is tried only when the id match found nothing and
            // interoperability is explicitly enabled; it receives the supported protocol first and
            // the required one second.
            if (_hartBasicAndFskInteroperabilityEnabled == true && !fit)
            {
                fit = childRequiredProtocols.Any(requiredProtocol =>
                    parentSupportedProtocols
                        .Any(supportedProtocol => HartOperations.IsMatch(supportedProtocol, requiredProtocol)));
            }

            return fit;          
        }


        /// <summary>
        /// Validates whether removing a DTM
        /// from a topology is possible
        /// </summary>
        /// <param name="node">The node which should be removed.</param>
        /// <param name="parent">The parent node of the node.</param>
        /// <returns>true, if removal is possible.</returns>
        /// <exception cref="DtmNodeNotFoundException">If the
        /// parameters don't resolve to a node in this project's topology.</exception>
        public bool ValidateRemoveDTM(IProjectNode node, IProjectNode parent)
        {
            if (node == null)
            {
                return false;
            }
            // Unlike RemoveDTM, the parent comes from the caller rather than from the node; any
            // exception yields false.
            var parentNodeId = (parent == null) ? null : parent.TopologyNode.NodeID;
            var dtmNodeId = node.ListItem.DTMID;
            try
            {
                return m_project.Topology.ValidateRemoveDTM(dtmNodeId, parentNodeId);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets information about the UIs of the open DTMs.
        /// </summary>
        /// <returns>The open DTM UIs.</returns>
        public IEnumerable<DtmUiInfo> GetOpenedDtmUiInfos()
        {
            var openedDtmUiWindows = new List<IEnvironmentWindow>();
            // Walks all root nodes and, recursively, their children, gathering every window each
            // node reports as open.
            CollectOpenWindows(openedDtmUiWindows, RootNodes);

            var openedDtmUiInfos = new List<DtmUiInfo>();
            foreach (var dtmWindow in openedDtmUiWindows)
            {
                var dtmWindowBaseInfo = dtmWindow as IEnvironmentWindowBaseInfo;
                if (dtmWindowBaseInfo != null)
                {
                    var functionId = dtmWindowBaseInfo.FunctionID;
                    var dtmId = dtmWindowBaseInfo.DTMID;
                    // Only windows exposing IEnvironmentWindowBaseInfo with both a DTM id and a
                    // function id become entries; all others are skipped.
                    if (!string.IsNullOrEmpty(dtmId) && !string.IsNullOrEmpty(functionId))
                    {
                        openedDtmUiInfos.Add(new DtmUiInfo { DtmId = dtmId, FunctionId = functionId });
                    }
                }
            }
            return openedDtmUiInfos;
        }

        private void CollectOpenWindows(List<IEnvironmentWindow> openWindows, IProjectNode[] projectServiceNodes)
        {
            foreach (var projectServiceNode in projectServiceNodes)
            {
                var envWins = projectServiceNode.OpenedWindows;
                if (envWins != null)
                    openWindows.AddRange(envWins);

                // Depth-first: a node's own windows are added before those of its children.
                if (projectServiceNode.Children != null)
                    CollectOpenWindows(openWindows, projectServiceNode.Children);
            }
        }

        /// <summary>
        /// Opens UIs of DTMs.
        /// </summary>
        /// <param name="dtmUiInfos">The DTM UIs.</param>
        public void OpenDtmUis(IEnumerable<DtmUiInfo> dtmUiInfos)
        {
            // A null or empty sequence is ignored. Each entry is opened in order, and OpenDtmUi
            // skips entries it cannot resolve.
            if (dtmUiInfos == null || dtmUiInfos.Count() == 0)
            {
                return;
            }
            foreach (var dtmUiInfo in dtmUiInfos)
            {
                OpenDtmUi(dtmUiInfo);
            }
        }

        /// <summary>
        /// Shows the DTM UI.
        /// </summary>
        /// <param name="dtmUiInfo">Information about the requested DTM UI to be shown.</param>
        public void OpenDtmUi(DtmUiInfo dtmUiInfo)
        {
            if (dtmUiInfo == null)
            {
                return;
            }
            // The node is looked up by DtmId in the IFdtProject from the service locator, not in
            // ProjectNodeFactory; an unknown id returns silently.
            var project = ServiceLocator.Current.GetInstance<IFdtProject>();
            var node = project.Nodes.FirstOrDefault(it => it.DtmId == dtmUiInfo.DtmId);
            if (node == null)
            {
                return;
            }
            OpenDtmUi(node, dtmUiInfo);
        }

        private void OpenDtmUi(INetworkInfo dtmNode, DtmUiInfo dtmUiInfo)
        {
            // The DTM proxy is disposed after the function runs. Nothing happens when the DTM has
            // no functions or no function with the requested id.
            using (var dtmProxy = dtmNode.DtmListItem.OpenDTM())
            {
                if (dtmProxy.DTMFunctions != null && dtmProxy.DTMFunctions.FunctionItems != null)
                {
                    var functionItem = FindDtmFunctionItem(dtmUiInfo.FunctionId, dtmProxy.DTMFunctions.FunctionItems);
                    if (functionItem != null)
                    {
                        dtmProxy.ExecuteFunction(functionItem);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search in which each UiFunction id is compared as an invariant-culture
        /// string and each FunctionGroup is searched recursively in place; the first match wins.
        /// </summary>
        private UiFunction FindDtmFunctionItem(string functionId, FdtList<FunctionItem> functionItems)
        {
            foreach (var functionItem in functionItems)
            {
                UiFunction uiFunctionItem = functionItem as UiFunction;
                if (uiFunctionItem != null)
                {
                    if (uiFunctionItem.FunctionId.ToString(CultureInfo.InvariantCulture) == functionId)
                    {
                        return uiFunctionItem;
                    }
                }
                var itemAsFunctionGroup = functionItem as FunctionGroup;
                if (itemAsFunctionGroup != null)
                {
                    var subFunction = FindDtmFunctionItem(functionId, itemAsFunctionGroup.FunctionItems);
                    if (subFunction != null)
                    {
                        return subFunction;
                    }
                }
            }
            return null;
        }

        #endregion


        #region Internal methods

        /// <summary>
        /// Adds an existing DTM list item to the topology under the given parent and channel and
        /// returns its project node. The parent's proxy stays open for the whole insertion and is
        /// disposed in the finally block.
        /// </summary>
        internal IProjectNode InsertDtm(IDTMListItem newDtmItem, IProjectNode parent, string channelId, bool validate)
        {
            if (newDtmItem == null)
            {
                return null;
            }
            var nodeItem = (parent == null) ? null : parent.ListItem;
            IDTMProxy parentProxy = null;
            if (nodeItem != null)
            {
                parentProxy = DtmProxyService.OpenDtm(nodeItem);
            }
            IProjectNode newNode = null;
            try
            {
                var nodeId = newDtmItem.DTMID;
                // A node already present is not added again; the method then only resolves its
                // project node.
                if (!m_project.Topology.AllNodes.Contains(nodeId))
                {
                    ITopologyNode node = null;
                    try
                    {
                        var parentId = (parent == null)
                            ? null
                            : parent.TopologyNode.NodeID;
                        node = m_project.Topology.AddDTM(nodeId, parentId, channelId, validate);
                    }
                    finally
                    {
                        // If the topology add threw or returned null, the DTM is force-removed
                        // from the DTM list so no DTM is left without a topology node. A thrown
                        // exception still propagates afterwards.
                        if (node == null)
                        {
                            var tmp = m_project.DTMs[nodeId];
                            if (tmp != null)
                            {
                                m_project.DTMs.RemoveDTM(nodeId, true);
                            }
                        }
                    }
                }
                // A DTM that terminated during insertion raises ProjectAlreadyClosedException.
                if (newDtmItem.DTMState == DTMStateEnum.Terminated)
                {
                    throw new ProjectAlreadyClosedException();
                }
                // The returned node is looked up in ProjectNodeFactory by DTM id; OnNodeAdded is
                // where topology additions get their factory entries.
                newNode = ProjectNodeFactory.Get(newDtmItem.DTMID);
            }
            finally
            {
                if (parentProxy != null)
                {
                    parentProxy.Dispose();
                }
            }
            return newNode;
        }

        /// <summary>
        /// Sets the tri-state HART switch; passing null turns the fallback off just as false does.
        /// </summary>
        internal void SetHartBasicAndFskInteroperabilityEnabled(bool? isEnabled)
        {
            _hartBasicAndFskInteroperabilityEnabled = isEnabled;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Called after every successful create or open; subscribes the project, DTM list and
        /// topology handlers.
        /// </summary>
        protected void RegisterEvents()
        {
            if (m_project != null)
            {
                var frameProjectEvents = m_project.Events;
                frameProjectEvents.Disposed += OnProjectDisposed;
                frameProjectEvents.Progress += OnProgress;
                frameProjectEvents.DataChanged += OnProjectDataChanged;
                RegisterDtmListEvents();
                var toplogyEvents = m_project.Topology.Events;
                toplogyEvents.NodeAdded += OnNodeAdded;
                toplogyEvents.NodeMoved += OnNodeMoved;
                toplogyEvents.NodeRemoved += OnNodeRemoved;
                toplogyEvents.Progress += OnTopologyProgress;
            }
        }

        /// <summary>
        /// Detaches the project-level Disposed, Progress and DataChanged handlers. It returns early
        /// with no project, so callers run it before clearing m_project.
        /// </summary>
        protected void UnregisterEvents()
        {
            if (m_project == null)
            {
                return;
            }
            var frameProjectEvents = m_project.Events;
            frameProjectEvents.Disposed -= OnProjectDisposed;
            frameProjectEvents.Progress -= OnProgress;
            frameProjectEvents.DataChanged -= OnProjectDataChanged;
        }

        #endregion

        #region Private methods

        private void OnDtmUiFunctionInitialized(object sender, DtmUiFunctionInitializedEventArgs args)
        {
            // Off the dispatcher thread, the handler queues itself through BeginInvoke with this
            // service as sender and returns. The queued call finds InvokeRequired false and
            // forwards to Events. Forwarded events therefore carry the service as sender when
            // marshaled and the original sender when not. The other forwarding handlers below
            // follow the same pattern.
            if (InvokeRequired)
            {
                object[] args2 = { this, args };
                BeginInvoke(new DtmUiFunctionInitializedEventHandler(OnDtmUiFunctionInitialized), args2);
                return;
            }

            Events.OnDtmUiFunctionInitialized(sender, args);
        }

        private void OnDtmProgressOperationStopped(object sender, string dtmId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId };
                BeginInvoke(new DTMNavigationEventHandler(OnDtmProgressOperationStopped), args);
                return;
            }

            Events.OnDTMProgressOperationStopped(sender, dtmId);
        }

        private void OnDtmProgressOperationStarted(object sender, string dtmId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId };
                BeginInvoke(new DTMNavigationEventHandler(OnDtmProgressOperationStarted), args);
                return;
            }

            Events.OnDTMProgressOperationStarted(sender, dtmId);
        }

        private void OnDtmProgressablePeriodEnter(object sender, string dtmId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId };
                BeginInvoke(new DTMNavigationEventHandler(OnDtmProgressablePeriodEnter), args);
                return;
            }

            Events.OnDTMProgressablePeriodEnter(sender, dtmId);
        }

        private void OnDtmProgressablePeriodLeave(object sender, string dtmId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId };
                BeginInvoke(new DTMNavigationEventHandler(OnDtmProgressablePeriodLeave), args);
                return;
            }

            Events.OnDTMProgressablePeriodLeave(sender, dtmId);
        }

        private void UnregisterDtmListDtmParameterChangedEvent()
        {
            if (m_project == null)
            {
                return;
            }
            var dtmListEvents = m_project.DTMs.Events;
            dtmListEvents.DTMParameterChanged -= OnDTMParameterChanged;
        }

        /// <summary>
        /// Queues the delegate asynchronously on the desktop dispatcher at Send priority, and the
        /// caller returns immediately. Only reached when InvokeRequired was true, so
        /// CurrentDispatcher is non-null here.
        /// </summary>
        private void BeginInvoke(Delegate action, object[] args)
        {
            this._desktopFrameManager.CurrentDispatcher.BeginInvoke(action, DispatcherPriority.Send, args);
        }

        private void CreateAndStartNamedpipe()
        {
            // No pipe is created without a current project name. The pipe name comes from
            // NamedPipesManager, and the server starts only if the pipe was created.
            if (string.IsNullOrEmpty(CurrentProject))
            {
                return;
            }
            var namedPipeName = NamedPipesManager.GenerateNamedPipeByProjectFilePath(CurrentProject);
            if (!string.IsNullOrEmpty(namedPipeName))
            {
                if (NamedPipesManager.CreatePipe(namedPipeName))
                {
                    NamedPipesManager.StartServer();
                }
            }
        }

        private string CreateUniqueTag(IDTMListItem dtmItem, string desiredTag)
        {
            // Builds a tag for dtmItem that no other DTM in the project already uses, ignoring
            // case. Empty desired or current tags fall back to the DTM type name.
            var currentTag = dtmItem.TAG;
            if (string.IsNullOrEmpty(desiredTag))
            {
                desiredTag = dtmItem.DTMTypeInfo.Name;
            }
            if (string.IsNullOrEmpty(currentTag))
            {
                currentTag = dtmItem.DTMTypeInfo.Name;
            }
            var fdtVersion = dtmItem.DTMTypeInfo.SupportedFDTVersion;
            // FDT 1.2 and 1.2.1 DTMs keep the desired tag as is, with no truncation or uniqueness
            // check.
            if (fdtVersion.Equals(FDTVersion.FdtVersion12) || fdtVersion.Equals(FDTVersion.FdtVersion121))
            {
                return !string.IsNullOrEmpty(desiredTag) ? desiredTag : currentTag;
            }
            var uniqueTag = string.IsNullOrEmpty(desiredTag) ? currentTag : desiredTag;
            var maxTagLength = GetMaxTagLengthForDeviceType(dtmItem.DTMTypeInfo);
            // The candidate is first cut to the type's maximum length.
            if (uniqueTag.Length > maxTagLength)
            {
                uniqueTag = uniqueTag.Substring(0, maxTagLength);
            }
            var counter = 0;
            // Other DTMs' tags are compared upper-cased; the item itself, matched by reference,
            // and items with a null tag are left out.
            var existingTags = m_project.DTMs
                .Where(item => !ReferenceEquals(item, dtmItem) && item.TAG != null) // do not consider the tag of the given dtm item
                .Select(item => item.TAG.ToUpper()).ToList();
            // On a clash, numbering starts at 2: Pump, then Pump2, then Pump3, and so on. Each
            // variant is built from desiredTag rather than from the truncated tag.
            while (existingTags.Contains(uniqueTag.ToUpper()))
            {
                counter++;
                uniqueTag = GenerateNameWithNumer(desiredTag, counter + 1, maxTagLength);
            }
            return uniqueTag;
        }

        /// <summary>
        /// Appends number to baseName, shortening baseName so the result never exceeds maxLength.
        /// </summary>
        private string GenerateNameWithNumer(string baseName, int number, int maxLength)
        {
            var digits = 1;

            // Counts decimal digits: 2 gives 1, 10 gives 2 and 100 gives 3.
            while (number >= Math.Pow(10, digits))
            {
                digits++;
            }
            // Pump with number 12 and limit 256 gives length 6 and Pump12. A 256-character base
            // with number 2 keeps its first 255 characters and appends 2.
            var desiredLength = Math.Min(baseName.Length + digits, maxLength);
            var uniqueTag = baseName.Substring(0, desiredLength - digits) + number.ToString("D");
            return uniqueTag;
        }

        private int GetMaxTagLengthForDeviceType(ITypeInfoProvider typeInfo)
        {
            // Host types get MaxTagLength; other types get the smallest limit over their required
            // protocols.
            if (typeInfo.DTMType == DtmCategory.Host)
            {
                return MaxTagLength;
            }
            return typeInfo.RequiredProtocols.Min(p => GetMaxTagLengthForProtocol(p));
        }

        private int GetMaxTagLengthForProtocol(BusProtocol bugCategory)
        {
            // Every protocol gets MaxTagLength, so a non-empty protocol set also ends up with 256.
            return MaxTagLength;
        }

        private void OnDTMChanged(object sender, string dtmId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId };
                BeginInvoke(new DTMChangedEventHandler(OnDTMChanged), args);
                return;
            }
            Events.OnDTMChanged(sender, dtmId);
            // DTMChanged, DTMDeviceTypeChanged and DTMParameterChanged mark the project dirty; the
            // download, upload, error, navigation, print and progress handlers do not.
            IsDirty = true;
        }

        private void OnDTMDeviceTypeChanged(object sender, string dtmId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId };
                BeginInvoke(new DTMDeviceTypeChangedEventHandler(OnDTMDeviceTypeChanged), args);
                return;
            }
            Events.OnDTMDeviceTypeChanged(sender, dtmId);
            IsDirty = true;
        }

        private void OnDTMDownloadFinished(object sender, string dtmId, bool success)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId, success };
                BeginInvoke(new DTMDownloadFinishedEventHandler(OnDTMDownloadFinished), args);
                return;
            }
            Events.OnDownloadFinished(sender, dtmId, success);
        }

        private void OnDTMError(object sender, string dtmId, string message)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId, message };
                BeginInvoke(new DTMErrorEventHandler(OnDTMError), args);
                return;
            }
            // A failed lookup of the DTM id is swallowed, so DTMError is raised with a null list
            // item.
            IDTMListItem dtmListItem = null;
            try
            {
                dtmListItem = m_project.DTMs[dtmId];
            }
            catch
            {
            }
            Events.OnDTMError(sender, dtmListItem, message);
        }

        private void OnDTMNavigation(object sender, string dtmId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId };
                BeginInvoke(new DTMNavigationEventHandler(OnDTMNavigation), args);
                return;
            }
            Events.OnDTMNavigation(sender, dtmId);
        }

        private void OnDTMFunctionChanged(object sender, string dtmId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId };
                BeginInvoke(new DTMFunctionChangedEventHandler(OnDTMFunctionChanged), args);
                return;
            }

            Events.OnDTMFunctionChanged(sender, dtmId);
        }

        private void OnDTMParameterChanged(object sender, string dtmId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId };
                BeginInvoke(new DTMParameterChangedEventHandler(OnDTMParameterChanged), args);
                return;
            }

            Events.OnDTMParameterChanged(sender, dtmId);
            IsDirty = true;
        }

        private void OnDTMPrint(object sender, string dtmId, string functionId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId, functionId };
                BeginInvoke(new DTMPrintEventHandler(OnDTMPrint), args);
                return;
            }
            Events.OnDTMPrint(sender, dtmId, functionId);
        }

        private void OnDTMProgress(object sender, string dtmId, int progress, string message, bool show)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId, progress, message, show };
                BeginInvoke(new DTMProgressEventHandler(OnDTMProgress), args);
                return;
            }
            Events.OnDTMProgress(sender, dtmId, progress, message, show);
        }

        private void OnDTMStateChanged(object sender, string dtmId, DTMStateEnum dtmState, CommunicationError error)
        {
            // The state is stored under the lock before any marshaling and replaces any earlier
            // pending state for the same DTM.
            var state = new DtmStateInfo(dtmState, error);
            lock (_dtmStateLock)
            {
                if (_dtmStates.ContainsKey(dtmId))
                {
                    _dtmStates.Remove(dtmId);
                }
                _dtmStates.Add(dtmId, state);
            }
            // Only the id is queued, and RaiseDTMStateChanged reads the latest stored state. If
            // Running and then Terminated arrive before the dispatcher runs, the first queued call
            // raises Terminated and the second finds no entry and does nothing.
            if (InvokeRequired)
            {
                object[] args = { dtmId };
                BeginInvoke(new Action<string>(RaiseDTMStateChanged), args);
                return;
            }
            RaiseDTMStateChanged(dtmId);
        }

        private void OnDTMUploadFinished(object sender, string dtmId, bool success)
        {
            if (InvokeRequired)
            {
                object[] args = { this, dtmId, success };
                BeginInvoke(new DTMUploadFinishedEventHandler(OnDTMUploadFinished), args);
                return;
            }
            Events.OnUploadFinished(sender, dtmId, success);
        }

        private void OnNodeAdded(object sender, string nodeId, string parentNodeId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, nodeId, parentNodeId };
                BeginInvoke(new TopologyNodeAddedEventHandler(OnNodeAdded), args);
                return;
            }
            // Ids missing from the topology or without a DTM list item are ignored; a topology
            // entry that resolves to null causes the DTM to be force-removed instead.
            var topologyNodes = m_project.Topology.AllNodes;
            if (!topologyNodes.Contains(nodeId))
            {
                return;
            }
            var node = topologyNodes[nodeId];
            if (!m_project.DTMs.Any(d => d.DTMID == nodeId))
            {
                return;
            }
            var dtmItem = m_project.DTMs[nodeId];
            if (node == null)
            {
                m_project.DTMs.RemoveDTM(nodeId, true);
                return;
            }
            // The project node is created before NodeAdded is raised, so subscribers can already
            // look it up through GetProjectNode.
            ProjectNodeFactory.Create(node, dtmItem);
            Events.OnNodeAdded(sender, nodeId, parentNodeId);
        }

        private void OnNodeMoved(object sender, string nodeId, string fromTopologyNodeId, string fromChannelId,
            string toTopologyNodeId, string toChannelId)
        {
            if (InvokeRequired)
            {
                object[] args = { this, nodeId, fromTopologyNodeId, fromChannelId, toTopologyNodeId, toChannelId };
                BeginInvoke(new TopologyNodeMovedEventHandler(OnNodeMoved), args);
                return;
            }
            Events.OnNodeMoved(sender, nodeId, fromTopologyNodeId, fromChannelId, toTopologyNodeId, toChannelId);
        }

        private void OnNodeRemoved(object sender, string nodeId, string parentNodeId)
        {
            // The block flag is checked before marshaling, so while RemoveDTM holds it the event
            // is dropped even when it arrives on another thread.
            if (m_blockTopologyEvents)
            {
                return;
            }
            if (InvokeRequired)
            {
                object[] args = { this, nodeId, parentNodeId };
                BeginInvoke(new TopologyNodeRemovedEventHandler(OnNodeRemoved), args);
                return;
            }
            Events.OnNodeRemoved(sender, nodeId, parentNodeId);
        }

        private void OnProgress(object sender, ProgressEventArgs eventArgs)
        {
            if (InvokeRequired)
            {
                object[] args = { this, eventArgs };
                BeginInvoke(new ProgressEventHandler(OnProgress), args);
                return;
            }
            // Progress is always forwarded with this service as sender, whereas OnTopologyProgress
            // passes the original sender when no marshaling is needed.
            Events.OnProgress(this, eventArgs);
        }

        private void OnProjectDataChanged(object sender)
        {
            // This handler is not marshaled, so IsDirty and its BecameDirty event are set on
            // whatever thread the project raises DataChanged.
            IsDirty = true;
        }

        private void OnProjectDisposed(object sender)
        {
            if (InvokeRequired)
            {
                object[] args = { this };
                BeginInvoke(new DisposedEventHandler(OnProjectDisposed), args);
                return;
            }
            // A disposal of the runtime project is reported to subscribers as Closed.
            Events.OnClosed(sender);
        }

        private void OnTopologyProgress(object sender, ProgressEventArgs args)
        {
            if (InvokeRequired)
            {
                object[] args2 = { this, args };
                BeginInvoke(new ProgressEventHandler(OnTopologyProgress), args2);
                return;
            }

            Events.OnTopologyProgress(sender, args);
        }

        private void RaiseDTMStateChanged(string dtmId)
        {
            // Takes and removes the pending state under the lock, then raises StateChanged with
            // this service as sender. A missing entry means an earlier queued call already
            // delivered the newest state.
            DtmStateInfo state = null;
            lock (_dtmStateLock)
            {
                if (!_dtmStates.ContainsKey(dtmId))
                {
                    return;
                }
                state = _dtmStates[dtmId];
                _dtmStates.Remove(dtmId);
            }
            if (state != null)
            {
                Events.OnStateChanged(this, dtmId, state.State, state.CommunicationError);
            }
        }

        private void SetPreSiblingAsActive(IProjectNode[] parents, int index, string channelID)
        {
            //Set active node to its pre-sibling node in the same communication layer.
            var siblings = parents[0].TopologyNode.GetChildrenInChannel(channelID).ToList();
            if (!siblings.Any())
            {
                ActiveNode = parents[0];
            }
            else
            {
                ActiveNode = (index == 0) ? parents[0] : GetProjectNode(siblings[index - 1].NodeID);
            }
        }

        private void SetProjectActiveNode(IProjectNode[] parents, int commIndex, int index, string channelID)
        {
            if (parents.Length == 0)
            {
                SetRootNodeAsActive(commIndex);
            }
            else
            {
                SetPreSiblingAsActive(parents, index, channelID);
            }
        }

        private void SetRootNodeAsActive(int commIndex)
        {
            // With no project open, the active node is left unchanged.
            if (FrameProject != null)
            {
                var rootNodes = FrameProject.Topology.RootNodes.ToList();
                if (!rootNodes.Any())
                {
                    ActiveNode = null;
                }
                else
                {
                    // commIndex 0 or an empty root list clears the active node; otherwise the root
                    // node that preceded the removed one becomes active.
                    ActiveNode = commIndex == 0 ? null : GetProjectNode(rootNodes[commIndex - 1].NodeID);
                }
            }
        }

        private void ShowErrorMessage(string detailMessage)
        {
            // Builds the open-failure box from the localized heading, a blank line and then the
            // detail text.
            var message = new StringBuilder();
            message.Append(ServiceLocator.Current.GetInstance<ILocalizeService>()
                .GetLocalizedStringByKey(ResourceCategory.ExceptionMessage, ProjectServiceOpenFailed));
            message.Append(Environment.NewLine).Append(Environment.NewLine);
            message.Append(detailMessage);
            ServiceLocator.Current.GetInstance<IMessageBoxService>().Show(message.ToString(), MessageBoxButtons.OK,
                MessageBoxIcon.Error);
        }

        #endregion

        /// <summary>
        /// Immutable pair of DTM state and communication error, held in _dtmStates until
        /// RaiseDTMStateChanged delivers it.
        /// </summary>
        private class DtmStateInfo
        {
            public DtmStateInfo(DTMStateEnum state, CommunicationError communicationError)
            {
                State = state;
                CommunicationError = communicationError;
            }

            public CommunicationError CommunicationError { get; private set; }
            public DTMStateEnum State { get; private set; }
        }
    }
}
