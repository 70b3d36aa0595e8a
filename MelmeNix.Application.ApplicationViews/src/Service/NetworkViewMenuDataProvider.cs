namespace MelmeNix.Application.ApplicationViews.Service
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using Fdt;
    using ApplicationId = Fdt.ApplicationId;
    using Fdt.Dtm;
    using Fdt.Dtm.Functions;
    using CommonServiceLocator;
    using Infrastructure;
    using ServiceInterface;
    using MelmeNix.Application.Model;
    using Resources;
    using Infrastructure.Utility;

    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Cinch;


    using MelmeNix.Application.Services;
    using MelmeNix.Application.UiAutomation;
    using AutomationId = MelmeNix.Application.UiAutomation.AutomationId;

    using Runtime;

    using ApplicationViews.Model;

    using Runtime.Utilities;

    using NetworkViewElements = MelmeNix.Application.UiAutomation.AutomationId.ContextMenu.NetworkView.NetworkViewElements;

    /// <summary>
    /// The NetworkViewMenu Data Provider class.
    /// </summary>
    [Export(typeof(INetworkViewMenuDataProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class NetworkViewMenuDataProvider : INetworkViewMenuDataProvider
    {
        /// <summary>
        /// The FDT additional function id.
        /// </summary>
        private const string FdtAdditionalFunctionsAppId = "fdtAdditionalFunctions";

        /// <summary>
        /// The FDT compare application id.
        /// </summary>
        private const string FdtCompareAppId = "fdtCompare";

        /// <summary>
        /// Provide a lockobject for building a contextmenu.
        /// </summary>
        private readonly object _contextMenuBuildLocker;

        /// <summary>
        /// The DeviceFunctionStateService.
        /// </summary>
        private readonly IDeviceFunctionStateService _deviceFunctionStateService;

        /// <summary>
        /// The menu item data list.
        /// </summary>
        private List<MenuBuilderItem> _menuItemDataList;

        /// <summary>
        /// The additional functions menu data.
        /// </summary>
        private FunctionMenuBuilderItem _additionalFunctionsMenuData;

        /// <summary>
        /// The compare menu data.
        /// </summary>
        private FunctionMenuBuilderItem _compareMenuData;

        /// <summary>
        /// The DTM-ID is the unique identifier for the selected device
        /// </summary>
        private string _dtmId;

        /// <summary>
        /// Occurs when environment base menu can be updated.
        /// </summary>
        public event EventHandler OnMenuDataUpdated = (a, b) => { };

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkViewMenuDataProvider"/> class.
        /// </summary>
        /// <param name="projectActiveNodeService">
        /// The project Active Node Service.
        /// </param>
        /// <param name="environmentWindowManager">
        /// The environment Window Manager.
        /// </param>
        /// <param name="deviceFunctionStateService">
        /// The device Function State Service.
        /// </param>
        [ImportingConstructor]
        public NetworkViewMenuDataProvider(IProjectActiveNodeService projectActiveNodeService, IEnvironmentWindowManager environmentWindowManager, IDeviceFunctionStateService deviceFunctionStateService)
        {
            this._deviceFunctionStateService = deviceFunctionStateService;
            environmentWindowManager.OpenedWindowChanged += this.EnvironmentWindowManagerOpenedWindowChanged;
            this._contextMenuBuildLocker = new object();
            projectActiveNodeService.ContextMenuBuildRequired += this.ProjectActiveNodeServiceDtmOpened;
            this._menuItemDataList = new List<MenuBuilderItem>();
        }

        /// <summary>
        /// The window manager opened window changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The environment window changed event args.
        /// </param>
        private void EnvironmentWindowManagerOpenedWindowChanged(object sender, EventArgs e)
        {
            var windowChangedEventArgs = e as EnvironmentWindowChangedEventArgs;
            if (windowChangedEventArgs == null)
            {
                return;
            }

            // Each newly opened window updates the menu state of its function id. The first update
            // applies to every window. The second one, which applies only when the window belongs
            // to the device whose menus were last built, runs the same update again.
            foreach (var addedChild in windowChangedEventArgs.NewAddedEnvironmentWindows)
            {
                this.UpdateFunctionMenuState(this._menuItemDataList, addedChild.FunctionID);

                // DTMID.Equals is called on the window's id, so the call does not throw while
                // _dtmId is still null before the first build; it simply returns false.
                if (addedChild.DTMID.Equals(this._dtmId))
                {
                    this.UpdateFunctionMenuState(this._menuItemDataList, addedChild.FunctionID);
                }
            }
        }

        /// <summary>
        /// The change state of all menus by function Id.
        /// </summary>
        /// <param name="menuBuilderItems">
        /// The menu Builder Items.
        /// </param>
        /// <param name="functionId">
        /// The function Id.
        /// </param>
        private void UpdateFunctionMenuState(IEnumerable<MenuBuilderItem> menuBuilderItems, string functionId)
        {
            foreach (var item in menuBuilderItems)
            {
                var functionMenuBuilderItem = item as FunctionMenuBuilderItem;
                if (functionMenuBuilderItem == null)
                {
                    continue;
                }

                // A match is found by function id at any depth, and the search stops descending
                // once an item matches. When functionId is null, nothing matches and only the
                // recursion runs.
                if (functionId != null && functionMenuBuilderItem.FunctionId == functionId)
                {
                    int result;
                    // Function ids are strings, but the state service takes an int?. A non-numeric
                    // id is passed as null. For example, "12" is passed as 12 and "abc" is passed
                    // as null.
                    bool success = int.TryParse(functionId, out result);
                    functionMenuBuilderItem.Enabled = this._deviceFunctionStateService.IsDtmFunctionOpened(success ? result : (int?)null);
                    // The additional-functions parent is recomputed after every match, because a
                    // child's Enabled value feeds into the parent's state.
                    this.UpdateAdditionalFunctionMenuState();
                }
                else if (functionMenuBuilderItem.Children.Any())
                {
                    this.UpdateFunctionMenuState(functionMenuBuilderItem.Children.ToList(), functionId);
                }
            }
        }

        /// <summary>
        /// Gets the additional functions menu data.
        /// </summary>
        public FunctionMenuBuilderItem AdditionalFunctionsMenuData
        {
            get
            {
                // When there is no active node, the node's DTM is not installed or the device offers
                // no additional functions, a fresh disabled empty item is returned instead of the
                // cached one. This way callers never operate on menus that belong to another device.
                return ProjectService.ActiveNode == null || FdtProject.ActiveNode.IsDtmNotInstalled || this._additionalFunctionsMenuData == null
                    ? new FunctionMenuBuilderItem(string.Empty) { Enabled = false }
                    : this._additionalFunctionsMenuData;
            }
        }

        /// <summary>
        /// Gets or sets BaseApplicationActions.
        /// </summary>
        [Import]
        public IBaseApplicationActions BaseApplicationActions { get; set; }

        /// <summary>
        /// Gets or sets FdtProject.
        /// </summary>
        [Import]
        public IFdtProject FdtProject { get; set; }

        /// <summary>
        /// Gets or sets Marshal.
        /// </summary>
        [Import]
        public IMarshal Marshal { get; set; }

        /// <summary>
        /// Gets or sets DtmProxyService.
        /// </summary>
        [Import]
        public IDtmProxyService DtmProxyService { get; set; }

        /// <summary>
        /// Gets the compare menu data.
        /// </summary>
        public FunctionMenuBuilderItem CompareMenuData
        {
            get
            {
                // Unlike the additional-functions getter, this one does not check
                // IsDtmNotInstalled.
                return ProjectService.ActiveNode == null ?
                new FunctionMenuBuilderItem(string.Empty) { Enabled = false }
                : this._compareMenuData;
            }
        }

        /// <summary>
        /// Gets or sets DTMFunctionMenuBuilder.
        /// </summary>
        [Import]
        public IDTMFunctionMenuBuilder DTMFunctionMenuBuilder { get; set; }

        /// <summary>
        /// Gets or sets DTMMenuTemplateBuilder.
        /// </summary>
        [Import]
        public IDTMMenuTemplateBuilder DTMMenuTemplateBuilder { get; set; }

        /// <summary>
        /// Gets or sets DeviceCommands.
        /// </summary>
        [Import]
        public Lazy<IDeviceCommands> DeviceCommands { get; set; }

        /// <summary>
        /// Gets or sets ProjectActiveNodeService.
        /// </summary>
        [Import]
        public IProjectActiveNodeService ProjectActiveNodeService { get; set; }

        /// <summary>
        /// Gets or sets EnvironmentWindowManager.
        /// </summary>
        [Import]
        public IEnvironmentWindowManager EnvironmentWindowManager { get; set; }

        /// <summary>
        /// Gets or sets LocalizeService.
        /// </summary>
        [Import]
        public ILocalizeService LocalizeService { get; set; }

        /// <summary>
        /// Gets or sets ProjectService.
        /// </summary>
        [Import]
        public IProjectService ProjectService { get; set; }

        /// <summary>
        /// The compose menu item data.
        /// </summary>
        /// <returns>
        /// Returns the menus.
        /// </returns>
        public List<MenuBuilderItem> ComposeMenuItemData()
        {
            // A copy is returned, so the caller's list is unaffected when a rebuild replaces or
            // clears the field. The items themselves are still shared.
            return this._menuItemDataList.ToList();
        }

        /// <summary>
        /// The compose root menu item data.
        /// </summary>
        /// <returns>
        /// Returns the root menu.
        /// </returns>
        public List<MenuBuilderItem> ComposeRootNodeMenuItemData()
        {
            return new List<MenuBuilderItem>
                {
                    this.GetAddDeviceMenuData(),
                    this.GetLoadFromDeviceMenuData(true),
                    this.GetStoreToDeviceMenuData(),
                    this.GenerateImportExportMenuData(true),
                    this.GetSortChildrenMenuData(),
                    this.GetExpandAllMenuData(),
                    this.GetCollapseAllMenuData(),
                    this.GetDtmInfoMenuData()
                };
        }

        /// <summary>
        /// The compose menu item data.
        /// </summary>
        /// <returns>
        /// Returns the menu item data list.
        /// </returns>
        public List<MenuBuilderItem> ComposeDtmNotInstallMenuItemData()
        {
            var menuItemDataList = new List<MenuBuilderItem>();
            // Sort, expand and collapse appear only for nodes that are not devices, so nodes that
            // can have children keep tree navigation even when their DTM is missing.
            if (!this.ActiveNodeIsDevice())
            {
                menuItemDataList.Add(this.GetSortChildrenMenuData());
                menuItemDataList.Add(this.GetExpandAllMenuData());
                menuItemDataList.Add(this.GetCollapseAllMenuData());
            }

            menuItemDataList.Add(this.GetRemoveDeviceMenuData());
            menuItemDataList.Add(this.GetDtmInfoMenuData());
            menuItemDataList.Add(this.GetReplaceDtmMenuData());

            return menuItemDataList;
        }

        /// <summary>
        /// The update additional function menu state.
        /// </summary>
        private void UpdateAdditionalFunctionMenuState()
        {
            // The parent is enabled only when at least one child is visible and at least one child
            // is enabled. These need not be the same child. It reads _additionalFunctionsMenuData
            // directly, so it relies on that field having been assigned by
            // AppendDynamicFunctionsMenuData.
            if (this._additionalFunctionsMenuData == null)
            {
                return;
            }

            this._additionalFunctionsMenuData.Enabled = this._additionalFunctionsMenuData.Children.Any(child => child.Visible) && this._additionalFunctionsMenuData.Children.Any(child => child.Enabled);
        }

        /// <summary>
        /// The un register event in menu item data list.
        /// </summary>
        /// <param name="menuBuilderItems">
        /// The menu Builder Items.
        /// </param>
        private void UnRegisterEventInMenuItemDataList(IEnumerable<MenuBuilderItem> menuBuilderItems)
        {
            // Children are unregistered before their parent, going depth first through the whole
            // tree.
            foreach (var item in menuBuilderItems)
            {
                if (item.Children != null && item.Children.Any())
                {
                    this.UnRegisterEventInMenuItemDataList(item.Children);
                }

                item.Unregister();
                var functionCommand = item.Command as IFunctionDeviceCommand;
                if (functionCommand != null)
                {
                    functionCommand.Unregister();
                }
            }
        }

        /// <summary>
        /// The project Active Node Service Dtm Opened.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="eventArgs">
        /// The event Args.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception comes form the backend.")]
        private void ProjectActiveNodeServiceDtmOpened(object sender, DtmOpenedEventArgs eventArgs)
        {
            // The old list is cleared before the rebuild starts, so until the worker finishes
            // ComposeMenuItemData returns an empty list. Every item is unregistered first, so the
            // discarded items stop reacting to events.
            lock (this._contextMenuBuildLocker)
            {
                if (this._menuItemDataList.Any())
                {
                    this.UnRegisterEventInMenuItemDataList(this._menuItemDataList);
                    this._menuItemDataList.Clear();
                }
            }

            // When the device was not opened, no device menu is built. Listeners are notified at
            // once, so views can refresh with the list that was just cleared.
            if (eventArgs.DelayOpenResult == DtmDelayOpenResult.NotOpened)
            {
                this.OnMenuDataUpdated(this, EventArgs.Empty); //// Just refresh for adding device menu
                return;
            }

            using (var worker = new BackgroundWorker())
            {
                worker.DoWork += (o, args) =>
                    {
                        var result = new List<MenuBuilderItem>();
                        result.Add(this.GetAddDeviceMenuData());
                        // Runs on a BackgroundWorker, so the property getters and menu builders
                        // called here execute off the UI thread. Listeners learn of the new list
                        // only through the completion handler, which marshals OnMenuDataUpdated
                        // back to the UI thread.
                        result.Add(this.GetRemoveDeviceMenuData());
                        result.Add(this.GetRenameDeviceMenuData());
                        result.Add(this.GetGoOnlineMenuData());
                        result.Add(this.GetGoOfflineMenuData());
                        result.Add(this.GetLoadFromDeviceMenuData(true));
                        result.Add(this.GetStoreToDeviceMenuData());
                        // The dynamic-functions step runs under the lock because it writes
                        // _additionalFunctionsMenuData and _compareMenuData. Those fields are
                        // shared with the window-changed handler and the public getters.
                        lock (this._contextMenuBuildLocker)
                        {
                            this.AppendDynamicFunctionsMenuData(result);
                        }

                        this.UpdateFunctionCommands(result);

                        this.AppendChannelFunctionMenuData(result);

                        result.Add(this.GenerateScanMenuData());
                        result.Add(this.GenerateImportExportMenuData(false));

                        if (!this.ActiveNodeIsDevice())
                        {
                            result.Add(this.GetSortChildrenMenuData());
                            result.Add(this.GetExpandAllMenuData());
                            result.Add(this.GetCollapseAllMenuData());
                        }

                        result.Add(this.GetDtmInfoMenuData());
                        result.Add(this.GetReplaceDtmMenuData());

                        // The whole list is swapped in and _dtmId is set together under one lock.
                        // A reader therefore never sees the new menus paired with the previous
                        // device id.
                        lock (this._contextMenuBuildLocker)
                        {
                            this._menuItemDataList = result;
                            this._dtmId = eventArgs.DtmId;
                        }
                    };

                // RunWorkerCompleted also fires when DoWork throws. OnMenuDataUpdated is raised in
                // that case too, with whatever list is current.
                worker.RunWorkerCompleted += (o, args) =>
                    {
                        this.Marshal.ToUiThread(() => this.OnMenuDataUpdated(this, EventArgs.Empty));
                    };
                worker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The append channel function menu data.
        /// </summary>
        /// <param name="menuBuilderItems">
        /// The menu Builder items.
        /// </param>
        private void AppendChannelFunctionMenuData(ICollection<MenuBuilderItem> menuBuilderItems)
        {
            var selectedNode = this.ProjectService.ActiveNode;
            // Channel functions are shown only for DTMs that support a version older than FDT 2,
            // and only when the command can execute. selectedNode is dereferenced without a null
            // check.
            if (this.BaseApplicationActions.ChannelFunctions.CanExecute(EventArgs.Empty) && selectedNode.ListItem.DTMTypeInfo.SupportedFDTVersion.CompareTo(FDTVersion.FdtVersion2) < 0)
            {
                var channelFunctionsItem = this.GenerateMenuBuilderItem(
                    this.DeviceCommands.Value.ChannelFunctions,
                    "DeviceAction_Text_ChannelFunctions",
                    NetworkViewElements.ChannelFunctions,
                    "channel_functions_normal16",
                    false);

                menuBuilderItems.Add(channelFunctionsItem);
            }
        }

        /// <summary>
        /// The append dynamic functions menu data.
        /// </summary>
        /// <param name="menuBuilderItems">
        /// The menu builder items.
        /// </param>
        private void AppendDynamicFunctionsMenuData(ICollection<MenuBuilderItem> menuBuilderItems)
        {
            var dynamicRootMenuItem = this.GenerateDynamicFunctionsMenuData();
            if (dynamicRootMenuItem != null)
            {
                foreach (var item in dynamicRootMenuItem.Children)
                {
                    menuBuilderItems.Add(item);
                }

                // This is null when the device offers no child with this application id. The
                // getter then returns a disabled placeholder.
                this._additionalFunctionsMenuData = dynamicRootMenuItem.Children.FirstOrDefault(child => child.ApplicationId == FdtAdditionalFunctionsAppId);
                this.UpdateAdditionalFunctionMenuState();

                // If building the dynamic functions fails, this method returns early and both
                // fields keep the items from the previous device.
                this._compareMenuData = dynamicRootMenuItem.Children.FirstOrDefault(child => child.ApplicationId == FdtCompareAppId);
            }
        }

        /// <summary>
        /// The generate dynamic functions menu data.
        /// </summary>
        /// <returns>
        /// The dynamic functions menu in device contextmenu.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The exception comes form the backend.")]
        private FunctionMenuBuilderItem GenerateDynamicFunctionsMenuData()
        {
            var selectedNode = this.ProjectService.ActiveNode;
            if (selectedNode == null)
            {
                return null;
            }

            try
            {
                // The template is loaded again on every build, before the menu is built from the
                // opened DTM's functions.
                this.DTMFunctionMenuBuilder.LoadMenuTemplate(this.DTMMenuTemplateBuilder.DTMMenuTemplate);

                FunctionMenuBuilderItem rootItem;
                // The proxy is disposed as soon as the menu tree is built. The items keep only the
                // data that BuildMenu copied into them.
                using (var dtmProxy = this.DtmProxyService.OpenDtm(selectedNode))
                {
                    // FDT 1.2.x proxies also supply function XML, and that XML is passed to the
                    // builder together with the function list.
                    var dtmProxyFdt12X = dtmProxy as IFDT12xDTMProxy;
                    if (dtmProxyFdt12X != null)
                    {
                        rootItem = this.DTMFunctionMenuBuilder.BuildMenu(dtmProxy.DTMFunctions, dtmProxyFdt12X.DtmFunctionXml);
                    }
                    else
                    {
                        rootItem = this.DTMFunctionMenuBuilder.BuildMenu(dtmProxy.DTMFunctions);
                    }
                }

                // Top-level dynamic items get their application id as their automation id. Below
                // that level, the additional-functions subtree uses function ids, and other
                // subtrees use the application id for their direct children.
                rootItem.AutomationId = AutomationId.ContextMenu.NetworkView.NetworkViewElements.DynamicFunctions;
                this.UpdateTheDynamicMenuItemAutomationId(rootItem);
                this.UpdateDynamicFunctionsMenuInfo(rootItem.Children);
                return rootItem;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The update additional function Automation Id.
        /// </summary>
        /// <param name="functionMenuBuilderItem">
        /// The function Menu Builder Item.
        /// </param>
        private void UpdateAdditionalFunctionAutomationId(FunctionMenuBuilderItem functionMenuBuilderItem)
        {
            foreach (var item in functionMenuBuilderItem.Children)
            {
                if (item.Children.Any())
                {
                    this.UpdateAdditionalFunctionAutomationId(item);
                }

                item.AutomationId = item.FunctionId;
            }
        }

        /// <summary>
        /// The update static function Automation Id.
        /// </summary>
        /// <param name="functionMenuBuilderItem">
        /// The function Menu Builder Item.
        /// </param>
        private void UpdateStaticFunctionAutomationId(FunctionMenuBuilderItem functionMenuBuilderItem)
        {
            foreach (var item in functionMenuBuilderItem.Children)
            {
                if (item.Children.Any())
                {
                    // Deeper levels under a static function use function ids, because the
                    // recursion goes to the additional-function variant.
                    this.UpdateAdditionalFunctionAutomationId(item);
                }

                item.AutomationId = item.ApplicationId;
            }
        }

        /// <summary>
        /// The update the dynamic menu item Automation Id.
        /// </summary>
        /// <param name="functionMenuBuilderItem">
        /// The function Menu Builder Item.
        /// </param>
        private void UpdateTheDynamicMenuItemAutomationId(FunctionMenuBuilderItem functionMenuBuilderItem)
        {
            foreach (var item in functionMenuBuilderItem.Children)
            {
                item.AutomationId = item.ApplicationId;
                if (item.Children.Any())
                {
                    if (item.AutomationId == FdtAdditionalFunctionsAppId)
                    {
                        this.UpdateAdditionalFunctionAutomationId(item);
                    }
                    else
                    {
                        this.UpdateStaticFunctionAutomationId(item);
                    }
                }
            }
        }

        /// <summary>
        /// The generate import and export menu data.
        /// </summary>
        /// <param name="isFirstOfGroup">
        /// The is First Of Group.
        /// </param>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GenerateImportExportMenuData(bool isFirstOfGroup)
        {
            var root = this.GenerateMenuBuilderItem(
                null,
                "DeviceAction_Text_ImportAndExport",
                NetworkViewElements.ImportExportRoot,
                null,
                isFirstOfGroup);
            var importCommand = this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.ImportFromFile,
                "DeviceAction_Text_ImportFromFile",
                NetworkViewElements.Import,
                "XML_import_normal16");
            root.Add(importCommand);

            var exportCommand = this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.ExportDtmToXml,
                "DeviceAction_Text_ExportToFile",
                NetworkViewElements.Export,
                "XML_export_normal16");
            root.Add(exportCommand);

            const string ReportElementName = "DeviceAction_Text_CreatePDFReport";
            // The report item is built directly, without GenerateMenuBuilderItem, so it has no
            // automation id and no application id.
            MenuBuilderItem reportMenuItem = new MenuBuilderItem("DocumentPDFXPS16")
            {
                Command = this.DeviceCommands.Value.CreatePdfReport,
                Caption = this.LocalizeService.GetLocalizedStringByKey(ResourceCategory.Text, ReportElementName),
            };

            root.Add(reportMenuItem);

            return root;
        }

        /// <summary>
        /// The generate menu builder item.
        /// </summary>
        /// <param name="command">
        /// The command which should be called when the user clicks on the menu item.
        /// </param>
        /// <param name="resourceKey">
        /// The Resource key to The automation for this element.
        /// </param>
        /// <param name="automationId">
        /// The Automation Id.
        /// </param>
        /// <param name="captionIconKey">
        /// The caption icon key.
        /// </param>
        /// <param name="isFirstOfGroup">
        /// The value which defines that we should add the spacing before this element.
        /// </param>
        /// <param name="appId">
        /// The application id.
        /// </param>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GenerateMenuBuilderItem(ICommand command, string resourceKey, string automationId = "", string captionIconKey = null, bool isFirstOfGroup = false, string appId = "")
        {
            return new MenuBuilderItem(captionIconKey)
            {
                Command = command,
                Caption = this.LocalizeService.GetLocalizedStringByKey(ResourceCategory.Text, resourceKey),
                IsFirstOfGroup = isFirstOfGroup,
                ApplicationId = appId,
                AutomationId = automationId
            };
        }

        /// <summary>
        /// The generate scan menu data.
        /// </summary>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GenerateScanMenuData()
        {
            var root = this.GenerateMenuBuilderItem(
                null,
                "DeviceAction_Text_Scan",
                NetworkViewElements.ScanRoot,
                "scan_normal16",
                true);
            var scanAndCreateCommand = this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.ScanAndCreate,
                "DeviceAction_Text_ScanAndCreate",
                NetworkViewElements.CreateNetwork,
                "scan_network_normal16");
            var scanAndSelectCommand = this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.ScanAndSelect,
                "DeviceAction_Text_ScanAndSelect",
                NetworkViewElements.LiftList,
                "live_list_normal16",
                true);

            // The scan root is visible when either sub-command can execute at build time. This is
            // evaluated only once, while the menu is built.
            var visible = scanAndSelectCommand.Command.CanExecute(null) || scanAndCreateCommand.Command.CanExecute(null);
            //// Set the visible for 'Scanning','Scan and create' and 'Scan and select' menus.
            root.Visible = visible;

            //// single access mode does not support the scan function
            if (this.ProjectService.ActiveNode != null
                && this.ProjectService.ActiveNode.ListItem.DTMTypeInfo.DTMType == DtmCategory.Communication
                && this.ProjectService.FrameProject != null
                && this.ProjectService.FrameProject.DataAccessMode != DataAccessModeEnum.Multi)
            {
                root.Visible = true;
                root.Enabled = false;
            }

            root.Add(scanAndCreateCommand);
            root.Add(scanAndSelectCommand);

            return root;
        }

        /// <summary>
        /// The get add device menu data.
        /// </summary>
        /// <returns>
        /// The menu item for adding devieces.
        /// </returns>
        private MenuBuilderItem GetAddDeviceMenuData()
        {
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.AddDeviceWithGui,
                "DeviceAction_Text_AddDevice",
                NetworkViewElements.AddDevice,
                "AddDevices16",
                true);
        }

        /// <summary>
        /// The get expand all menu data.
        /// </summary>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GetExpandAllMenuData()
        {
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.ExpandAll,
                "DeviceAction_Text_ExpandAll",
                NetworkViewElements.ExpandAll,
                "expand_all16");
        }

        /// <summary>
        /// The get collapse all menu data.
        /// </summary>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GetCollapseAllMenuData()
        {
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.CollapseAll,
                "DeviceAction_Text_CollapseAll",
                NetworkViewElements.CollapseAll,
                "collapse_all16");
        }

        /// <summary>
        /// The get Dtm info menu data.
        /// </summary>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GetDtmInfoMenuData()
        {
            // The separator goes before DTM info only on non-device nodes, where it follows the
            // tree-navigation group.
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.GetDtmInfo,
                "DeviceAction_Text_DtmInfo",
                NetworkViewElements.DtmInfo,
                "dtm_information_normal16",
                !this.ActiveNodeIsDevice());
        }

        /// <summary>
        /// The return the replace menu data.
        /// </summary>
        /// <returns>
        /// The Replace menu item.
        /// </returns>
        private MenuBuilderItem GetReplaceDtmMenuData()
        {
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.ReplaceDtm,
                "DeviceAction_Text_ReplaceDtm",
                NetworkViewElements.ReplaceDTM,
                "Synchronize16");
        }

        /// <summary>
        /// The get go offline menu data.
        /// </summary>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GetGoOfflineMenuData()
        {
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.GoOffline,
                "DeviceAction_Text_Disconnect",
                NetworkViewElements.GoOffline,
                "disconnect_normal16",
                false,
                ApplicationId.GoOffline.ToString());
        }

        /// <summary>
        /// The get go online menu data.
        /// </summary>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GetGoOnlineMenuData()
        {
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.GoOnline,
                "DeviceAction_Text_Connect",
                NetworkViewElements.GoOnline,
                "connect_normal16",
                true,
                ApplicationId.GoOnline.ToString());
        }

        /// <summary>
        /// The get load from device menu data.
        /// </summary>
        /// <param name="isFirstOfGroup">
        /// The is First Of Group.
        /// </param>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GetLoadFromDeviceMenuData(bool isFirstOfGroup)
        {
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.LoadFromDevice,
                "DeviceAction_Text_LoadFromDevice",
                NetworkViewElements.LoadFromDevice,
                "load_from_device_normal16",
                isFirstOfGroup);
        }

        /// <summary>
        /// The get remove device menu data.
        /// </summary>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GetRemoveDeviceMenuData()
        {
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.RemoveDevice,
                "DeviceAction_Text_Remove",
                NetworkViewElements.RemoveDevice,
                "Delete16");
        }

        /// <summary>
        /// The get rename device menu data.
        /// </summary>
        /// <returns>
        /// The menu item for renaming devices.
        /// </returns>
        private MenuBuilderItem GetRenameDeviceMenuData()
        {
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.RenameDevice,
                "DeviceAction_Text_Rename",
                NetworkViewElements.RenameDevice,
                "Rename16");
        }

        /// <summary>
        /// The get store to device menu data.
        /// </summary>
        /// <returns>
        /// Returns MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GetStoreToDeviceMenuData()
        {
            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.StoreToDevice,
                "DeviceAction_Text_StoreToDevice",
                NetworkViewElements.StoreToDevice,
                "store_to_device_normal16");
        }

        /// <summary>
        /// The update the dynamic functions menu information .
        /// </summary>
        /// <param name="dynamicFunctionsMenus">
        /// The dynamic functions menus.
        /// </param>
        private void UpdateDynamicFunctionsMenuInfo(IEnumerable<FunctionMenuBuilderItem> dynamicFunctionsMenus)
        {
            foreach (var functionMenuBuilderItem in dynamicFunctionsMenus)
            {
                if (functionMenuBuilderItem.Children.Any())
                {
                    this.UpdateDynamicFunctionsMenuInfo(functionMenuBuilderItem.Children);
                }

                // An item the builder marked disabled is turned back on if a window for its
                // function is already open on the selected device. The EnabledAlthoughDisabled
                // flag records that it was forced on.
                if (!functionMenuBuilderItem.Enabled)
                {
                    var selectedNode = this.ProjectService.ActiveNode;
                    if (selectedNode == null)
                    {
                        continue;
                    }

                    string dtmId = selectedNode.ListItem.DTMID;
                    // The list of open windows is queried once for each disabled item, not once
                    // per build.
                    var opendIdList = this.EnvironmentWindowManager.GetOpenedWindowFunctionIDs(dtmId);
                    if (opendIdList.Any(functionId => functionMenuBuilderItem.FunctionId == functionId))
                    {
                        functionMenuBuilderItem.Enabled = true;
                        functionMenuBuilderItem.EnabledAlthoughDisabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gives each entry that carries a function of the DTM its own function command, enabled as
        /// the builder enabled the entry. It runs outside the build lock, because enabling a command
        /// notifies the UI thread, which may be waiting for that lock.
        /// </summary>
        /// <param name="menuBuilderItems">
        /// The menu builder items.
        /// </param>
        private void UpdateFunctionCommands(IEnumerable<MenuBuilderItem> menuBuilderItems)
        {
            foreach (var functionMenuBuilderItem in menuBuilderItems.OfType<FunctionMenuBuilderItem>())
            {
                this.UpdateFunctionCommands(functionMenuBuilderItem.Children);
                var executableFunction = functionMenuBuilderItem.FunctionItem as ExecutableFunction;
                var documentFunction = functionMenuBuilderItem.FunctionItem as DocumentFunction;
                if (executableFunction != null || documentFunction != null)
                {
                    var command = ServiceLocator.Current.GetInstance<IFunctionDeviceCommand>();
                    if (executableFunction != null)
                    {
                        command.ExecutableFunction = executableFunction;
                    }

                    command.DocumentFunction = documentFunction;
                    command.IsFunctionEnabled = functionMenuBuilderItem.Enabled && !functionMenuBuilderItem.EnabledAlthoughDisabled;
                    functionMenuBuilderItem.Command = command;
                }
            }
        }

        /// <summary>
        /// The active node is device.
        /// </summary>
        /// <returns>
        /// true if it is a device node, else false
        /// </returns>
        private bool ActiveNodeIsDevice()
        {
            var activeNode = this.FdtProject.ActiveNode;
            // The network root is never treated as a device, whatever its category. The category
            // is compared as the exact string "Device".
            if (activeNode != null && !(activeNode is NetworkRootNode) && activeNode.DtmInfo.DtmCategoryName == "Device")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get the sort by children device menu data.
        /// </summary>
        /// <returns>
        /// Return MenuBuilderItem's element.
        /// </returns>
        private MenuBuilderItem GetSortChildrenMenuData()
        {
            // isEnabled is passed as the isFirstOfGroup argument, so an installed DTM controls
            // whether a separator appears before this item. It does not control whether the item
            // is enabled.
            var isEnabled = false;
            if (this.FdtProject != null && this.FdtProject.ActiveNode != null)
            {
                isEnabled = !this.FdtProject.ActiveNode.IsDtmNotInstalled;
            }

            return this.GenerateMenuBuilderItem(
                this.DeviceCommands.Value.SortChildren,
                "DeviceAction_Text_SortChildren",
                NetworkViewElements.SortChildren,
                "sort_children16",
                isEnabled);
        }
    }
}
