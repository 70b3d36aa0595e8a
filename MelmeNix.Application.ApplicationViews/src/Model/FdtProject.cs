/*
 * Keeps a flat observable list of network nodes that mirrors the project service's topology, with
 * each node pointing at its parent through ParentDtmId instead of being nested. The list is
 * rebuilt when a project is opened or created, and it is then kept in step through project service
 * events: nodes added, removed or moved, DTM state, progress, selection, and dirty or clean state.
 * During a full compose and during an import, new nodes are staged in _temporaryNodes and moved
 * into Nodes with one AddRange. While a block operation is active, many of the per-node handlers
 * return without doing anything. Selection flows both ways: setting ActiveNode pushes the matching
 * project node to the project service, and the project service's ActiveNodeChanged event sets
 * ActiveNode back.
 */
namespace MelmeNix.Application.ApplicationViews.Model
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Composition;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Windows;
	using Cinch;
	using DevExpress.Xpf.Editors.Helpers;
	using CommonServiceLocator;
	using MelmeNix.Application.Infrastructure;
	using MelmeNix.Application.Infrastructure.Extension;
	using MelmeNix.Application.Model;
	using MelmeNix.Application.Services;
	using Fdt.Dtm;
	using MelmeNix.Runtime;
	using MelmeNix.Runtime.Callbacks;
	using CancelEventArgs = System.ComponentModel.CancelEventArgs;

	/// <summary>
	/// Composes the network info.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Will look into this later!")]
	[Export(typeof(IFdtProject))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class FdtProject : IFdtProject
	{
		#region Fields

		/// <summary>
		/// The root node identifier.
		/// </summary>
		private const string RootNodeId = "";

		/// <summary>
		/// The resource key to the localized string of the root node tag.
		/// </summary>
		private const string RootNodeTagResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:Network_NodeTag_RootNode";

		/// <summary>
		/// The dtm info service instance.
		/// </summary>
		private readonly IDtmInfoService _dtmInfoService;

		/// <summary>
		/// The exception service instance.
		/// </summary>
		private readonly IExceptionService _exceptionService;

		/// <summary>
		/// The localize service instance.
		/// </summary>
		private readonly ILocalizeService _localizeService;

		/// <summary>
		/// The message box service instance.
		/// </summary>
		private readonly IMessageBoxService _messageBoxService;

		/// <summary>
		/// The project service instance.
		/// </summary>
		private readonly IProjectService _projectService;

		/// <summary>
		/// The dtm icon provider service instance.
		/// </summary>
		private readonly IDtmIconProvider _dtmIconProvider;

		/// <summary>
		/// The network list item sorting controller.
		/// </summary>
		private readonly Lazy<ISortingController> _sortingController;

		/// <summary>
		/// The cursor state service instance.
		/// </summary>
		private readonly ICursorStateService _cursorStateService;

		/// <summary>
		/// Built once in the constructor from four services and handed to every NetworkInfo when it
		/// is initialized.
		/// </summary>
		private readonly INetworkInfoService _networkInfoService;
		/// <summary>
		/// Staging list for nodes built during a compose or an import. It is flushed into Nodes
		/// with a single AddRange and then cleared, so it is empty between those operations.
		/// </summary>
		private IList<NetworkInfo> _temporaryNodes;

		/// <summary>
		/// The project node selected in the project view.
		/// </summary>
		private INetworkInfo _activeNode;

		/// <summary>
		/// A value indicating whether the block operation is active
		/// </summary>
		private bool _blockOperationActive;

		/// <summary>
		/// The added node number.
		/// </summary>
		private int _addedNodeCount;

		/// <summary>
		///  The total number of nodes.
		/// </summary>
		private int _totalNodeCount;
		#endregion

		#region Events

		/// <summary>
		/// Occurs when the selected NetworkInfo has changed to another instance.
		/// </summary>
		public event EventHandler<ActiveNodeChangedEventArgs> ActiveNodeChanged = (a, b) => { };

		/// <summary>
		/// Occurs when the structure of networkInfo has changed. For example when networkInfo is added or removed.
		/// </summary>
		public event EventHandler NodeStructureChanged = (a, b) => { };

		/// <summary>
		/// Occurs when dtmstate of networkInfo has changed.
		/// </summary>
		public event DTMChangedEventHandler NodeStateChanged = (a, b) => { };

		/// <summary>
		/// Occurs when a project is closed.
		/// </summary>
		public event EventHandler ProjectClosed = (a, b) => { };

		/// <summary>
		/// Occurs when a project is opening.
		/// </summary>
		public event EventHandler<CancelEventArgs> ProjectOpening = (a, b) => { };

		/// <summary>
		/// Occurs when a project is created or opened.
		/// </summary>
		public event EventHandler ProjectGenerated = (a, b) => { };

		/// <summary>
		/// Occurs when the project progress.
		/// </summary>
		public event ProgressEventHandler ComposeNetworkInfo = (a, b) => { };

		#endregion

		#region Constructors and Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="FdtProject"/> class.
		/// </summary>
		/// <param name="projectService">The project service instance.</param>
		/// <param name="dtmInfoService">The device service.</param>
		/// <param name="localizeService">The localize service.</param>
		/// <param name="dtmIconProvider">The dtm icon provider service.</param>
		/// <param name="exceptionService">The exception service.</param>
		/// <param name="categoryNameService">The category name service.</param>
		/// <param name="messageBoxService">The message box service.</param>
		/// <param name="sortingController">The Network list item sorting controller.</param>
		/// <param name="protocolsProvider">The device protocols provider.</param>
		/// <param name="customBusAddressService">The custom bus address service.</param>
		/// <param name="cursorStateService">The cursor state service.</param>
		[ImportingConstructor]
		public FdtProject(
			IProjectService projectService,
			IDtmInfoService dtmInfoService,
			ILocalizeService localizeService,
			IDtmIconProvider dtmIconProvider,
			IExceptionService exceptionService,
			ICategoryNameService categoryNameService,
			IMessageBoxService messageBoxService,
			Lazy<ISortingController> sortingController,
			IProtocolsProvider protocolsProvider,
			ICustomBusAddressService customBusAddressService,
			ICursorStateService cursorStateService)
		{
			_projectService = projectService;
			_dtmInfoService = dtmInfoService;
			_localizeService = localizeService;
			_dtmIconProvider = dtmIconProvider;
			_exceptionService = exceptionService;
			_messageBoxService = messageBoxService;
			_sortingController = sortingController;
			_cursorStateService = cursorStateService;

			// The nested adapter only forwards calls, so the category name, protocols and bus
			// address services are reachable only through it.
			_networkInfoService = new NetworkInfoService(dtmInfoService, categoryNameService, protocolsProvider, customBusAddressService);

			// When the DTM info list changes, every existing node is asked to refresh itself from
			// the service.
			_dtmInfoService.DtmInfoListUpdated += OnDtmInfoService_DtmInfoListUpdated;
			RegisterProjectServiceEvents();
			// Nodes and _temporaryNodes must exist before ComposeNetworkInfos runs, because it
			// clears both. If no frame project is loaded yet, compose returns and leaves Nodes
			// empty.
			Nodes = new AddRangeObservableCollection<INetworkInfo>();
			_temporaryNodes = new List<NetworkInfo>();
			ComposeNetworkInfos();
		}

		private void OnDtmInfoService_DtmInfoListUpdated(object sender, EventArgs e)
		{
			// Nothing is refreshed while no project is loaded or the list is empty.
			if (_projectService.FrameProject != null && Nodes.Count > 0)
			{
				// Iterates over a copy, so a node update that changes Nodes cannot disturb the
				// loop.
				List<INetworkInfo> dtmInfos = new List<INetworkInfo>(Nodes);
				dtmInfos.ForEach(n => n.OnDtmInfoUpdated(_dtmInfoService));
			}
		}

		#endregion

		#region BusinessLogicHandler

		/// <summary>
		/// Registers the project service events.
		/// </summary>
		private void RegisterProjectServiceEvents()
		{
			// While an import runs, OnProjectNodeAdded only stages nodes. These two handlers are
			// what move the staged nodes into Nodes.
			_projectService.ImportManager.Events.ImportFinished += OnImportFinished;
			_projectService.ImportManager.Events.Error += OnImportError;

			_projectService.Events.NodeAdded += OnProjectNodeAdded;
			_projectService.Events.NodeRemoved += OnProjectNodeRemoved;
			_projectService.Events.OpenProject += OnOpenProject;
			_projectService.Events.SaveProject += OnEvents_SaveProject;
			_projectService.Events.CreateProject += OnCreateProject;
			_projectService.Events.CloseProject += OnCloseProject;
			_projectService.Events.DTMStateChanged += OnDtmStateChanged;
			_projectService.Events.DTMChanged += OnEventsDtmChanged;
			// Parameter changes take the same refresh path as general DTM changes.
			_projectService.Events.DTMParameterChanged += OnEventsDtmChanged;
			_projectService.Events.DTMDeviceTypeChanged += OnEventsDtmDeviceTypeChanged;
			_projectService.Events.DTMProgress += OnEvents_DTMProgress;
			_projectService.Events.DTMProgressablePeriodEnter += EventsOnDtmProgressablePeriodEnter;
			_projectService.Events.DTMProgressablePeriodLeave += EventsOnDtmProgressablePeriodLeave;
			_projectService.Events.DTMNavigation += OnEvents_DTMNavigation;
			_projectService.Events.DTMFunctionChanged += EventsOnDtmFunctionChanged;
			_projectService.Events.ActiveNodeChanged += OnEvents_ActiveNodeChanged;
			_projectService.Events.ProjectPropertyChanged += OnEvents_ProjectPropertyChanged;
			_projectService.Events.BecameDirty += OnEvents_BecameDirty;
			_projectService.Events.BecameClean += OnEvents_BecameClean;
			_projectService.Events.OpeningProject += OnOpeningProject;
			_projectService.Events.BlockOperationStart += OnEvents_BlockOperationStart;
			_projectService.Events.BlockOperationEnd += OnEvents_BlockOperationEnd;
			_projectService.Events.NodeMoved += OnEvents_NodeMoved;
			_projectService.Events.DTMUploadFinished += EventsDtmUploadFinished;
			_projectService.Events.DTMDownloadFinished += EventsDtmDownloadFinished;
		}

		/// <summary>
		/// After an import error, the nodes staged so far are still added to the tree, and the
		/// structure change is announced.
		/// </summary>
		private void OnImportError(object sender, ITypeInfoProvider dtmInfo, string tag, Exception exception)
		{
			Nodes.AddRange(_temporaryNodes);
			NodeStructureChanged(this, EventArgs.Empty);
			_temporaryNodes.Clear();
		}

		private void OnImportFinished(bool isCanceled)
		{
			// A canceled import discards the staged nodes without adding any of them.
			if (isCanceled)
			{
				_temporaryNodes.Clear();
				return;
			}

			Nodes.AddRange(_temporaryNodes);
			NodeStructureChanged(this, EventArgs.Empty);
			_temporaryNodes.Clear();
		}

		private void OnOpeningProject(object sender, CancelEventArgs args)
		{
			// Passes the same CancelEventArgs instance on, so a subscriber that sets Cancel is
			// seen by the project service.
			ProjectOpening(this, args);
		}

		#endregion

		#region ViewModel Implementation

		/// <summary>
		/// Gets or sets the project node selected in the project view.
		/// </summary>
		public INetworkInfo ActiveNode
		{
			get
			{
				return _activeNode;
			}

			set
			{
				// Changing the selection runs under a waiting cursor. The getter reads the field
				// directly.
				_cursorStateService.ExecuteWithWaitingStateCursor(() => UpdateActiveNode(value));
			}
		}

		/// <summary>
		/// Gets the collection of network informations.
		/// </summary>
		public AddRangeObservableCollection<INetworkInfo> Nodes { get; private set; }

		/// <summary>
		/// Gets the root node of the project.
		/// </summary>
		public INetworkInfo RootNode { get; private set; }

		/// <summary>
		/// Activates the node associated to the specified device id.
		/// </summary>
		/// <param name="dtmId">The device id of the node to select.</param>
		public void SetAsActiveNode(string dtmId)
		{
			// An id with no matching node leaves the selection unchanged.
			var node = FindNetworkInfo(dtmId);
			if (node != null)
			{
				ActiveNode = node;
			}
		}

		private void UpdateActiveNode(INetworkInfo newValue)
		{
			// Assigning the node that is already selected does nothing and raises no event. This
			// also stops a round trip if the project service reports the same node back through
			// its ActiveNodeChanged event.
			if (!ReferenceEquals(_activeNode, newValue))
			{
				if (_activeNode != null)
				{
					_activeNode.IsSelected = false;
				}

				if (newValue != null)
				{
					newValue.IsSelected = true;
				}

				_activeNode = newValue;
				// A null node, or a node without a DtmId, clears the project service's active
				// node.
				_projectService.ActiveNode = (_activeNode != null && !string.IsNullOrEmpty(_activeNode.DtmId)) ? _projectService.GetProjectNode(_activeNode.DtmId) : null;
				ActiveNodeChanged(this, new ActiveNodeChangedEventArgs(newValue));
			}
		}

		/// <summary>
		/// Adds only the direct children of parentNode. Deeper descendants are not visited here.
		/// </summary>
		private void AddChildren(IProjectNode parentNode)
		{
			var projectNodes = parentNode.Children;
			if (projectNodes == null)
			{
				return;
			}

			foreach (var projectNode in projectNodes)
			{
				AddProjectNode(projectNode.ListItem.DTMID, parentNode.ListItem.DTMID);
			}
		}

		/// <summary>
		/// Adds a new project node using the specified dtm information.
		/// </summary>
		/// <param name="nodeId">The device id of the project node to be added.</param>
		/// <param name="parentNodeId">The device id of the project node's parent.</param>
		private void AddProjectNode(string nodeId, string parentNodeId)
		{
			// A child gets the channel label of its connection to the parent. A node without a
			// parent id is attached under RootNodeId and gets no channel.
			var projectNode = _projectService.GetProjectNode(nodeId);
			var listItem = GetDtmInfoById(nodeId);
			string channelValue = string.Empty;
			if (!string.IsNullOrEmpty(parentNodeId))
			{
				channelValue = projectNode.TopologyNode.GetCommChannelLabel(parentNodeId);
			}
			else
			{
				parentNodeId = RootNodeId;
			}

			var networkInfo = CreateNetworkInfo(listItem, parentNodeId, channelValue);
			// A newly added node starts out marked as changed.
			networkInfo.IsNodeChanged = true;
			// If a node with the same DtmId is already in Nodes, the new instance is dropped and
			// an error box is shown. It is never added, sorted or subscribed to.
			if (FindNetworkInfo(networkInfo.DtmId) == null)
			{
				Nodes.Add(networkInfo);

				// The node must already be in Nodes before these calls, so that
				// UpdateChildrenOriginalOrder and the sorting controller can find it among its
				// siblings.
				UpdateChildrenOriginalOrder(parentNodeId, nodeId);
				_sortingController.Value.SortAmongSiblings(networkInfo);
				RegisterNodeEvent(networkInfo);
			}
			else
			{
				string errorMessage = string.Format(CultureInfo.InvariantCulture, _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "FDTProject_Error_DtmAlreadyAdded"), networkInfo.DtmId, networkInfo.DtmName);
				_messageBoxService.Show(errorMessage, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void UpdateChildrenOriginalOrder(string parentNodeId, string nodeId)
		{
			// A top-level node gets the current tick count as its OriginalOrder. For example,
			// after a compose gives siblings 0, 1 and 2, a node added later gets a tick value far
			// larger than those, so it orders after them.
			if (string.IsNullOrEmpty(parentNodeId))
			{
				var childNode = Nodes.FirstOrDefault(x => !string.IsNullOrEmpty(x.DtmId) && x.DtmId.Equals(nodeId));
				if (childNode != null)
				{
					childNode.OriginalOrder = DateTime.Now.Ticks;
				}
			}
			else
			{
				// Unlike the top-level case, all of the parent's children are renumbered from the
				// project's own child array.
				var parentNode = _projectService.GetProjectNode(parentNodeId);
				var children = parentNode.Children;
				for (var i = 0; i < children.Length; i++)
				{
					// Children of a real parent are renumbered 0..n-1 in the project's child
					// order. A child with no entry in Nodes yet is skipped.
					var siblingNode = Nodes.FirstOrDefault(x => x.DtmId.Equals(children[i].ListItem.DTMID));
					if (siblingNode != null)
					{
						siblingNode.OriginalOrder = i;
					}
				}
			}
		}

		/// <summary>
		/// Full rebuild of the tree from the frame project's topology.
		/// </summary>
		private void ComposeNetworkInfos()
		{
			Nodes.Clear();
			_temporaryNodes.Clear();

			if (_projectService.FrameProject == null)
			{
				return;
			}

			// The root goes straight into Nodes, not into the staging list, so MakeupAutomationId
			// can find it as the parent of the top-level nodes.
			RootNode = CreateRootNode();
			Nodes.Add(RootNode);
			RegisterNodeEvent(RootNode);

			// The total node count is the denominator for the compose progress percentage.
			_totalNodeCount = _projectService.FrameProject.Topology.AllNodes.Count();
			var rootProjectNodes = _projectService.FrameProject.Topology.RootNodes;
			_addedNodeCount = 0;
			LoopAddNetworkInfos(rootProjectNodes, RootNode.DtmId);
			// All non-root nodes arrive in Nodes at once through this single AddRange.
			Nodes.AddRange(_temporaryNodes);
			_temporaryNodes.Clear();
		}

		private void RegisterNodeEvent(INetworkInfo node)
		{
			// A property change on a node can trigger re-sorting of that node among its siblings.
			node.PropertyChanged += OnNode_PropertyChanged;
		}

		private void OnNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var item = sender as INetworkInfo;
			// Re-sorts only when the sorting controller says the changed property affects the sort
			// order.
			if (item != null && _sortingController.Value.IsSortConditionChanged(item, e.PropertyName))
			{
				_sortingController.Value.SortAmongSiblings(item);
			}
		}

		/// <summary>
		/// dtmListItem may be null. In that case there is no DtmInfo, the automation id stays empty
		/// and GetDtmIcon returns null icons.
		/// </summary>
		private NetworkInfo CreateNetworkInfo(IDTMListItem dtmListItem, string parentNodeId, string channelValue)
		{
			IDtmInfo dtmInfo = null;
			if (dtmListItem != null)
			{
				dtmInfo = _dtmInfoService.GetDtmInfo(dtmListItem);
			}
            
			var networkInfo = new NetworkInfo(_localizeService, dtmListItem, dtmInfo);
			var automationId = string.Empty;
			if (dtmListItem != null)
			{
				automationId = MakeupAutomationId(dtmListItem.DTMID, parentNodeId);
			}

			InitializeNetworkInfo(networkInfo, parentNodeId, channelValue, automationId);
			return networkInfo;
		}

		private INetworkInfo CreateRootNode()
		{
			// The root has no list item, so InitializeNetworkInfo leaves its icons null, and they
			// are replaced below with the view image.
			NetworkRootNode networkInfo = new NetworkRootNode(_localizeService, null, _projectService);
			InitializeNetworkInfo(networkInfo, RootNodeId, string.Empty, MelmeNix.Application.UiAutomation.AutomationId.MainPage.NetworkView.NetworkViewElements.RootNode);

			networkInfo.DtmId = RootNodeId;
			networkInfo.DtmSmallIcon = _localizeService.GetLocalizedImageByKey(ResourceCategory.Image, "View").ToWpfBitmap();
			networkInfo.DtmLargeIcon = networkInfo.DtmSmallIcon;
			networkInfo.DeviceName = _localizeService.GetLocalizedStringByFullKey(RootNodeTagResourceKey);
			// The tag shows the short project name, and the changed flag follows the project's
			// dirty state.
			networkInfo.Tag = GetProjectShortName(_projectService.CurrentProject);
			networkInfo.IsNodeChanged = _projectService.IsDirty;
			return networkInfo;
		}

		private void InitializeNetworkInfo(NetworkInfo networkInfo, string parentNodeId, string channelValue, string automationId)
		{
			// Order: initialize, pull list item info, set icons from that info, and update notes
			// only when the project is not read-only.
			networkInfo.Initialize(_networkInfoService, parentNodeId, channelValue, automationId);
			networkInfo.UpdateDtmListItemInfo();
			networkInfo.DtmSmallIcon = GetDtmIcon(networkInfo, DtmIconSizes.Size16x16);
			networkInfo.DtmLargeIcon = GetDtmIcon(networkInfo, DtmIconSizes.Size32x32);
			if (!_projectService.IsReadonly)
			{
				networkInfo.UpdateDtmNotes();
			}
		}

		private NetworkInfo FindNetworkInfo(string dtmId)
		{
			// Searches Nodes only, not _temporaryNodes, and returns the first node with the id. It
			// also returns null when the match is not a NetworkInfo.
			return Nodes.FirstOrDefault(node => node.DtmId == dtmId) as NetworkInfo;
		}

		private IEnumerable<INetworkInfo> GetAllChildren(INetworkInfo parentNode)
		{
			// The result starts with parentNode itself, followed by its descendants depth-first
			// through ParentDtmId. For example, A with children B and C, where B has child D,
			// gives A, B, D, C.
			var allChildren = new List<INetworkInfo> { parentNode };
			foreach (var childNode in Nodes.Where(x => x.ParentDtmId == parentNode.DtmId))
			{
				// Recursive.
				allChildren.AddRange(GetAllChildren(childNode));
			}

			return allChildren;
		}

		private System.Windows.Media.ImageSource GetDtmIcon(NetworkInfo networkInfo, DtmIconSizes iconSize)
		{
			if (networkInfo.DtmListItem == null)
			{
				return null;
			}
             
			// The icon source falls back from the list item's icon to the DtmInfo icon, and then
			// to null. The category comes from DTMTypeInfo when present, and is NotDefined
			// otherwise.
			var icon = networkInfo.DtmListItem.DeviceIcon;
			if (icon == null)
			{
				icon = networkInfo.DtmInfo == null ? null : networkInfo.DtmInfo.DeviceIcon;
			}

			if (networkInfo.DtmListItem.DTMTypeInfo != null)
			{
				return _dtmIconProvider.GetDtmIconFromResource(icon, networkInfo.DtmListItem.DTMTypeInfo.DTMType, iconSize);
			}

			return _dtmIconProvider.GetDtmIconFromResource(icon, DtmCategory.NotDefined, iconSize);
		}

		private IDTMListItem GetDtmInfoById(string dtmId)
		{
			if (_projectService.FrameProject != null && _projectService.FrameProject.DTMs != null)
			{
				// Returns the first DTM with a matching id. It returns null when no project or DTM
				// list is loaded, or when nothing matches.
				return _projectService.FrameProject.DTMs.FirstOrDefault(dtm => dtm.DTMID == dtmId);
			}

			return null;
		}

		private string GetProjectShortName(string fullName)
		{
			// A missing name, or a template file opened as a new project, shows the localized
			// unnamed-project text. Otherwise the file name is shown without its extension, for
			// example Plant.prj becomes Plant.
			if (string.IsNullOrEmpty(fullName))
			{
				return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "UnnamedProject_Text_Name");
			}

			// Resolved through the service locator at call time rather than through the
			// constructor.
			var projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
			if (projectTemplateService.SupportProjectTemplate() && projectTemplateService.IsProjectTemplateFile(fullName) && _projectService.IsNew)
			{
				return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "UnnamedProject_Text_Name");
			}

			var fileInfo = new FileInfo(fullName);
			if (string.IsNullOrEmpty(fileInfo.Extension))
			{
				return fileInfo.Name;
			}

			return fileInfo.Name.Replace(fileInfo.Extension, string.Empty);
		}

		private string MakeupAutomationId(string dtmId, string parentNodeId)
		{
			// Builds a dot-joined id chain from the parent's AutomationId. For example, a parent
			// with "X" and a child "A" gives "X.A", and A's child "B" gets "X.A.B". The parent is
			// looked up in Nodes first, then in _temporaryNodes, because during compose and import
			// the parent may still be staged.
			var automationId = string.Empty;
			if (string.IsNullOrEmpty(parentNodeId))
			{
				automationId = dtmId;
			}

			if (Nodes.Any(x => x.DtmId == parentNodeId))
			{
				automationId = Nodes.First(x => x.DtmId == parentNodeId).AutomationId + "." + dtmId;
			}
			else if (_temporaryNodes.Any(x => x.DtmId == parentNodeId))
			{
				automationId = _temporaryNodes.First(x => x.DtmId == parentNodeId).AutomationId + "." + dtmId;
			}

			// With no parent id the result is the bare DTM id. When the parent is found in neither
			// list, it stays empty.
			return automationId;
		}

		private void LoopAddNetworkInfos(IEnumerable<ITopologyNode> topologyNode, string parentDtmId)
		{
			// i is the position among these siblings. It seeds both OriginalOrder and SortOrder,
			// starting at 0 for each sibling group.
			int i = 0;
			foreach (var networkInfo in topologyNode)
			{
				var listItem = GetDtmInfoById(networkInfo.NodeID);
				var channelValue = string.IsNullOrEmpty(parentDtmId) ? string.Empty : networkInfo.GetCommChannelLabel(parentDtmId);
				var child = CreateNetworkInfo(listItem, parentDtmId, channelValue);
				child.OriginalOrder = i;
				child.SortOrder = i;
				i++;
				_temporaryNodes.Add(child);
				_addedNodeCount++;
				// Integer percentage of all topology nodes staged so far. For example, the third
				// of eight nodes gives 300 / 8 = 37.
				var precent = (_addedNodeCount * 100) / _totalNodeCount;
				this.ComposeNetworkInfo(this, new ProgressEventArgs(ProgressEventArgs.ProgressType.DtmLoading, precent, string.Empty, true));
				RegisterNodeEvent(child);
				// Depth-first: each child is staged right after its parent, so the parent's
				// automation id is already available when the child's id is built.
				if (networkInfo.ChildNodes.Any())
				{
					LoopAddNetworkInfos(networkInfo.ChildNodes, networkInfo.NodeID);
				}
			}
		}

		/// <summary>
		/// Explicit-interface adapter that passes each call straight to the matching service.
		/// </summary>
		private class NetworkInfoService : INetworkInfoService
		{
			private readonly IDtmInfoService _dtmInfoService;
			private readonly IProtocolsProvider _protocolsProvider;
			private readonly ICategoryNameService _categoryNameService;
			private readonly ICustomBusAddressService _customBusAddressService;

			public NetworkInfoService(
				IDtmInfoService dtmInfoService,
				ICategoryNameService categoryNameService,
				IProtocolsProvider protocolsProvider,
				ICustomBusAddressService customBusAddressService)
			{
				_dtmInfoService = dtmInfoService;
				_categoryNameService = categoryNameService;
				_protocolsProvider = protocolsProvider;
				_customBusAddressService = customBusAddressService;
			}

			string INetworkInfoService.GetCategoryName(DtmCategory dtmCategory)
			{
				return _categoryNameService.GetCategoryName(dtmCategory);
			}

			string INetworkInfoService.GetDtmVersion(IDtmInfo dtmInfo)
			{
				// The version comes from the extended DTM info, not from the plain IDtmInfo.
				return _dtmInfoService.GetExtendedDtmInfo(dtmInfo).DtmVersion;
			}

			string INetworkInfoService.GetProtocolName(BusProtocol busCategory)
			{
				return _protocolsProvider.GetProtocolName(busCategory);
			}

			string INetworkInfoService.GetAllProtocolsName(IDTMListItem dtmListItem)
			{
				return _protocolsProvider.GetAllProtocolsName(dtmListItem);
			}

			ICustomBusAddress INetworkInfoService.GetCustomBusAddress(IDTMListItem dtmListItem, Guid activePrtocolId)
			{
				return _customBusAddressService.GetCustomBusAddress(dtmListItem, activePrtocolId);
			}
		}

		/// <summary>
		/// ProjectClosed is raised before _activeNode is cleared, so subscribers still see the old
		/// selection. No ActiveNodeChanged is raised.
		/// </summary>
		private void OnCloseProject(object sender)
		{
			Nodes.Clear();
			ProjectClosed(this, EventArgs.Empty);
			_activeNode = null;
		}

		/// <summary>
		/// Creating a project follows the same steps as opening one: rebuild, reset the sort order,
		/// then announce the new project.
		/// </summary>
		private void OnCreateProject(object sender)
		{
			ComposeNetworkInfos();
			_sortingController.Value.InitializeSortOrder();
			ProjectGenerated(this, EventArgs.Empty);
		}

		private void OnDtmStateChanged(object sender, string dtmId, DTMStateEnum dtmState, Fdt.Communication.CommunicationError error)
		{
			if (_blockOperationActive)
			{
				return;
			}

			var node = FindNetworkInfo(dtmId);
			if (node != null)
			{
				// Only the node's state is updated here. NodeStateChanged is raised by the
				// function-changed handler instead.
				node.State = dtmState;
			}
		}

		private void EventsOnDtmFunctionChanged(object sender, string dtmId)
		{
			if (_blockOperationActive)
			{
				return;
			}

			if (FindNetworkInfo(dtmId) != null)
			{
				// Forwards the original sender rather than this.
				NodeStateChanged(sender, dtmId);
			}
		}

		private void OnEventsDtmChanged(object sender, string dtmId)
		{
			if (_blockOperationActive)
			{
				return;
			}

			var foundNetworkInfo = FindNetworkInfo(dtmId);
			if (foundNetworkInfo != null)
			{
				// Refreshes list item info and notes and marks the node changed. Icons are not
				// recomputed here, unlike for a device type change.
				foundNetworkInfo.UpdateDtmListItemInfo();
				foundNetworkInfo.UpdateDtmNotes();
                foundNetworkInfo.IsNodeChanged = true;
			}
		}

		private void OnEventsDtmDeviceTypeChanged(object sender, string dtmId)
		{
			if (_blockOperationActive)
			{
				return;
			}

			var foundNetworkInfo = FindNetworkInfo(dtmId);
			if (foundNetworkInfo != null)
			{
				// A device type change swaps in the project's current list item and then refreshes
				// info, notes and both icon sizes from it.
				var dtmInfo = GetDtmInfoById(dtmId);
				foundNetworkInfo.UpdateDtmListItem(dtmInfo, _dtmInfoService);
				foundNetworkInfo.UpdateDtmNotes();
				foundNetworkInfo.OnDtmInfoUpdated(_dtmInfoService);
				foundNetworkInfo.DtmSmallIcon = GetDtmIcon(foundNetworkInfo, DtmIconSizes.Size16x16);
				foundNetworkInfo.DtmLargeIcon = GetDtmIcon(foundNetworkInfo, DtmIconSizes.Size32x32);
                foundNetworkInfo.IsNodeChanged = true;
			}
		}

		private void OnEvents_ActiveNodeChanged(object sender, EventArgs e)
		{
			if (_blockOperationActive)
			{
				return;
			}

			var currentNode = _projectService.ActiveNode;
			if (currentNode != null)
			{
				// Mirrors the project service's selection into ActiveNode. A node missing from the
				// tree is ignored.
				NetworkInfo networkInfo = FindNetworkInfo(currentNode.ListItem.DTMID);
				if (networkInfo != null)
				{
					ActiveNode = networkInfo;
				}
			}
		}

		private void OnEvents_BecameClean(object sender)
		{
			// The root's changed flag follows the project's dirty and clean events.
			NetworkInfo root = RootNode as NetworkInfo;
			if (root != null)
			{
				root.IsNodeChanged = false;
			}
		}

		private void OnEvents_BecameDirty(object sender)
		{
			NetworkInfo root = RootNode as NetworkInfo;
			if (root != null)
			{
				root.IsNodeChanged = true;
			}
		}

		private void OnEvents_BlockOperationEnd(object sender)
		{
			// Ends the window in which the guarded handlers return early. The flag is not nested
			// or counted.
			_blockOperationActive = false;
		}

		private void OnEvents_BlockOperationStart(object sender)
		{
			_blockOperationActive = true;
		}

		private void OnEvents_DTMNavigation(object sender, string dtmId)
		{
			if (_blockOperationActive)
			{
				return;
			}

			// Selects the project node. If the project service then raises ActiveNodeChanged, the
			// selection flows back into ActiveNode.
			_projectService.ActiveNode = _projectService.GetProjectNode(dtmId);
		}

		private void EventsDtmDownloadFinished(object sender, string dtmId, bool success)
		{
			// A finished download is treated as progress 100, which hides the bar whether or not
			// it succeeded.
			this.UpdateProgress(dtmId, 100);
		}

		private void EventsDtmUploadFinished(object sender, string dtmId, bool success)
		{
			// A finished upload is handled the same way as a finished download.
			this.UpdateProgress(dtmId, 100);
		}

		private void EventsOnDtmProgressablePeriodLeave(object sender, string dtmId)
		{
			if (_blockOperationActive)
			{
				return;
			}

			var networkInfo = FindNetworkInfo(dtmId);
			if (networkInfo != null)
			{
				networkInfo.IsUnderProgressOperation = false;
				// Leaving a progressable period hides the bar, whatever the last reported progress
				// was.
				networkInfo.ProgressVisibility = Visibility.Collapsed;
			}
		}

		private void EventsOnDtmProgressablePeriodEnter(object sender, string dtmId)
		{
			if (_blockOperationActive)
			{
				return;
			}

			var networkInfo = FindNetworkInfo(dtmId);
			if (networkInfo != null)
			{
				// Progress updates are shown only while this flag is set.
				networkInfo.IsUnderProgressOperation = true;
			}
		}

		private void OnEvents_DTMProgress(object sender, string dtmId, int progress, string message, bool show)
		{
			// The message and show arguments are not used.
			this.UpdateProgress(dtmId, progress);
		}

		private void UpdateProgress(string dtmId, int progress)
		{
			if (_blockOperationActive)
			{
				return;
			}

			var networkInfo = FindNetworkInfo(dtmId);
			if (networkInfo != null)
			{
				if (networkInfo.IsUnderProgressOperation)
				{
					networkInfo.Progress = progress;
					// Inside a progressable period, a value of 40 shows the bar at 40, and 100
					// hides it. Outside such a period the bar stays hidden.
					networkInfo.ProgressVisibility = progress != 100 ? Visibility.Visible : Visibility.Collapsed;
				}
				else
				{
					networkInfo.ProgressVisibility = Visibility.Collapsed;
				}
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Handles the exceptions that might be thrown by the target dtm.")]
		private void OnEvents_NodeMoved(object sender, string nodeId, string fromTopologyNodeId, string fromChannelId, string toTopologyNodeId, string toChannelId)
		{
			try
			{
				var existentInfo = this.FindNetworkInfo(nodeId);
				if (existentInfo != null)
				{
					// Moving a known node repoints its parent and channel to the destination ids.
					// Its descendants keep their ParentDtmId and so move with it, and every node
					// in the moved subtree is marked changed.
					existentInfo.ParentDtmId = toTopologyNodeId;
					existentInfo.Channel = toChannelId;
					foreach (var child in this.GetAllChildren(existentInfo))
					{
						child.IsNodeChanged = true;
					}
				}
				else
				{
					// A node that is not in the tree is added under its new parent, along with
					// its direct children.
					this.AddProjectNode(nodeId, toTopologyNodeId);
					var projectNode = _projectService.GetProjectNode(nodeId);
					this.AddChildren(projectNode);
				}

				// The structure change is raised in both branches. Any exception from either path
				// goes to the exception service instead of propagating.
				NodeStructureChanged(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				this._exceptionService.HandleException(ex);
			}
		}

		private void OnEvents_ProjectPropertyChanged(object sender, EventArgs e)
		{
			NetworkInfo root = RootNode as NetworkInfo;
			if (root != null)
			{
				// A project property change refreshes only the root's notes.
				root.UpdateDtmNotes();
			}
		}

		private void OnEvents_SaveProject(object sender)
		{
			// Saving clears the changed flag on every node and refreshes the root tag, since the
			// project file name may now differ.
			Nodes.ForEach(x => x.IsNodeChanged = false);
			NetworkRootNode rootNode = Nodes.OfType<NetworkRootNode>().FirstOrDefault();
			if (rootNode != null)
			{
				rootNode.Tag = GetProjectShortName(_projectService.CurrentProject);
			}
		}

		private void OnOpenProject(object sender)
		{
			ComposeNetworkInfos();
			_sortingController.Value.InitializeSortOrder();
			ProjectGenerated(this, EventArgs.Empty);
		}

		private void OnProjectNodeAdded(object sender, string nodeId, string parentNodeId)
		{
			if (_blockOperationActive)
			{
				return;
			}

			// A null parent id means a top-level node, attached under RootNodeId.
			if (parentNodeId == null)
			{
				parentNodeId = RootNodeId;
			}

			// During an import, nodes are only staged: no duplicate check, ordering, sorting or
			// property-change subscription. OnImportFinished or OnImportError adds them later.
			if (_projectService.ImportManager.Importing)
			{
				var projectNode = _projectService.GetProjectNode(nodeId);

				var channelValue = string.IsNullOrEmpty(parentNodeId) ? string.Empty : projectNode.TopologyNode.GetCommChannelLabel(parentNodeId);
				var networkInfo = CreateNetworkInfo(projectNode.ListItem, parentNodeId, channelValue);
				this._temporaryNodes.Add(networkInfo);
				return;
			}

			AddProjectNode(nodeId, parentNodeId);
		}

		private void OnProjectNodeRemoved(object sender, string nodeId, string parentNodeId)
		{
			if (_blockOperationActive)
			{
				return;
			}

			RemoveChildNodes(nodeId);
		}

		/// <summary>
		/// Removes the node and then recurses over GetAllChildren. For A with child B, which has
		/// child D: A is removed, the list is A, B, D, A is no longer found, then B and D are
		/// removed in turn.
		/// </summary>
		private void RemoveChildNodes(string nodeId)
		{
			var networkInfo = FindNetworkInfo(nodeId);
			if (networkInfo != null)
			{
				Nodes.Remove(networkInfo);
				var childNodes = GetAllChildren(networkInfo);
				if (childNodes != null)
				{
					foreach (var childNode in childNodes)
					{
						RemoveChildNodes(childNode.DtmId);
					}
				}
			}
		}

        #endregion
    }
}
