namespace MelmeNix.Application.ApplicationViews.Command
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Cinch;
    using Fdt.Dtm;
    using Infrastructure;
    using Microsoft.Practices.Prism.Commands;
    using Microsoft.Practices.Prism.Events;
    using CommonServiceLocator;
    using MelmeNix.Application.ApplicationViews.Model;
    using MelmeNix.Application.Infrastructure.Utility;
    using MelmeNix.Application.Services;

    /// <summary>
    /// MEF exports one shared instance, so every view binding to IDeviceCommands sees the same
    /// command objects and the same event subscriptions.
    /// </summary>
    [Export(typeof(IDeviceCommands))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DeviceCommands : NotifyPropertyChangedBase, IDeviceCommands
    {
        private const string DtmInfoWindowTitleResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:DeviceTypeInfoWindow_Title_Name";

        private readonly IBaseApplicationActions baseApplicationActions;
        private readonly IDeviceCatalogueSelection deviceCatalogueSelection;
        private readonly IFdtProject fdtProject;
        private readonly IHtmlExportActions htmlExportActions;
        private readonly ILocalizeService localizeService;
        private readonly IPdfReportActions pdfReportActions;
        private readonly IProjectService projectService;
        private readonly IScanningActions scanningActions;
        private readonly ITreeListAdapter treeListAdapter;
        private readonly IWindowsManagerService windowsManagerService;
        private readonly IProjectActiveNodeService projectActiveNodeService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IReplaceDtmActions replaceDtmActions;

        [ImportingConstructor]
        public DeviceCommands(IBaseApplicationActions baseApplicationActions, IDeviceCatalogueSelection deviceCatalogueSelection, IProjectService projectService, IScanningActions scanningActions, IHtmlExportActions htmlExportActions, IEventAggregator eventAggregator, IFdtProject fdtProject, IWindowsManagerService windowsManagerService, ILocalizeService localizeService, IPdfReportActions pdfReportActions, ITreeListAdapter treeListAdapter, IProjectActiveNodeService projectActiveNodeService, IReplaceDtmActions replaceDtmActions)
        {
            this.baseApplicationActions = baseApplicationActions;
            this.deviceCatalogueSelection = deviceCatalogueSelection;
            this.projectService = projectService;
            this.scanningActions = scanningActions;
            this.htmlExportActions = htmlExportActions;
            this.fdtProject = fdtProject;
            this.windowsManagerService = windowsManagerService;
            this.localizeService = localizeService;
            this.pdfReportActions = pdfReportActions;
            this.treeListAdapter = treeListAdapter;
            this.projectActiveNodeService = projectActiveNodeService;
            _eventAggregator = eventAggregator;
            this.replaceDtmActions = replaceDtmActions;
            // Subscriptions are made before ComposeCommands, but RenameDevice only exists after
            // it; a DtmOpened raised in between would hit a null command inside the queued
            // callback.
            this.projectActiveNodeService.DtmOpened += this.HelperOnActiveNodeChanged;

            projectService.Events.ProjectStateChanged += this.ProjectStateChanged;
            projectService.Events.DTMPrint += this.OnDtmPrint;

            // Must run last: the commands wrap the actions and services assigned above, and
            // several constructors read them immediately.
            this.ComposeCommands();
        }

        public ICommand AddDevice { get; private set; }

        /// <summary>
        /// Gets the <see cref="SimpleCommand{TViewModel,TExecuteParameterType}"/>
        /// instance that opens the AddDevice dialog. 
        /// </summary>
        public SimpleCommand<object, object> AddDeviceWithGui { get; private set; }

        public ICommand ChannelFunctions { get; private set; }

        public ICommand CollapseAll { get; private set; }

        /// <summary>
        /// Gets the command that opens the DTM's GUI showing the device configuration functions. 
        /// </summary>
        [Import("DeviceConfigurationCommand")]
        public ICommand Configuration { get; set; }

        /// <summary>
        /// Gets the command that copies the selected DTM to the clipboard.
        /// </summary>
        public ICommand Copy { get; private set; }

        /// <summary>
        /// Gets the command that export a device report as PDF.
        /// </summary>
        public ICommand CreatePdfReport { get; private set; }
        
        /// <summary>
        /// Gets the command that export and project report as PDF.
        /// </summary>
        public ICommand CreateProjectPdfReport { get; private set; }

        /// <summary>
        /// Gets the command that puts the a DTM and its children in the system clipboard in an internally defined format.
        /// </summary>
        public ICommand Cut { get; private set; }

        /// <summary>
        /// Gets command which opens the DTM's GUI showing the device diagnosis functions. 
        /// </summary>
        [Import("DeviceDiagnosisCommand")]
        public ICommand Diagnosis { get; set; }

        [Import]
        public IDialogService DialogService { get; set; }

        public ICommand ExpandAll { get; private set; }
        /// <summary>
        /// Gets the command that exports the DTM-specific device information to an XML file.
        /// </summary>
        public ICommand ExportDtmToXml { get; private set; }

        public ICommand ExportEverythingToHtml { get; private set; }

        /// <summary>
        /// Gets the command that exports the project to an XML file.
        /// </summary>
        public ICommand ExportProjectToXml { get; private set; }


        /// <summary>
        /// Gets the command that exports the DTM information to HTML.
        /// </summary>
        public ICommand ExportToHtml { get; private set; }

        /// <summary>
        /// Gets the command that opens the the DTMInfo window.
        /// </summary>
        public ICommand GetDtmInfo { get; private set; }
        public ICommand ReplaceDtm { get; private set; }

        /// <summary>
        /// Gets the command that opens the the DtmInfo for the selected element in the device catalogue.
        /// </summary>
        public ICommand GetDtmInfoForCatalogue { get; private set; }

        /// <summary>
        /// Command to terminate the communication with the selected device.
        /// </summary>
        public ICommand GoOffline { get; private set; }

        /// <summary>
        /// Gets the command that starts the communication with the selected device.
        /// </summary>
        public ICommand GoOnline { get; private set; }

        public ICommand ImportFromFile { get; private set; }

        /// <summary>
        /// Gets the  ICommand instance that uploads the DTM-specific configuration 
        /// data from the physical device into the FDT container and the DTM.
        /// </summary>
        [Import("UploadCommand")]
        public ICommand LoadFromDevice { get; set; }

        /// <summary>
        /// Observe Command for the HART DTM.
        /// </summary>
        /// <value>The observe.</value>
        [Import("DeviceObserveCommand")]
        public ICommand Observe { get; set; }

        /// <summary>
        /// Gets the OfflineCompare composite command.
        /// </summary>
        /// <value>
        /// The OfflineCompare composite command.
        /// </value>
        [Import("DeviceOfflineCompareCommand")]
        public ICommand OfflineCompare { get; set; }

        /// <summary>
        /// Gets the OnlineCompare composite command.
        /// </summary>
        /// <value>
        /// The OnlineCompare composite command.
        /// </value>
        [Import("DeviceOnlineCompareCommand")]
        public ICommand OnlineCompare { get; set; }

        /// <summary>
        /// Gets the command that opens the DTM's GUI showing the DTMs default device view.
        /// 
        /// Normally the device view shows the device configuration functions
        /// </summary>
        public ICommand OpenDeviceDefaultGui { get; private set; }

        public ICommand Paste { get; private set; }
        
        /// <summary>
        /// Gets the command that sets the parameterize mode as active.
        /// </summary>
        [Import("DeviceOfflineParameterizeCommand")]
        public ICommand Parameterize { get; set; }

        /// <summary>
        /// Ein Parameterisier - Befehl welcher im Menü- Diagnose angezeigt wird.
        /// </summary>
        [Import("DeviceOnlineParameterizeCommand")]
        public ICommand ParameterizeOnline { get; set; }

        public ICommand RemoveDevice { get; private set; }
        
        /// <summary>
        /// Delegate command for renaming the current DTM via a GUI.
        /// </summary>
        public DelegateCommand<object> RenameDevice { get; private set; }
        
        public ICommand ScanAndCreate { get; private set; }

        public ICommand ScanAndSelect { get; private set; }

        public ICommand SortChildren { get; set; }

        /// <summary>
        /// Gets the command that downloads the DTM-specific configuration data into the physical device.
        /// </summary>
        [Import("DownloadCommand")]
        public ICommand StoreToDevice { get; set; }

        /// <summary>
        /// Gets the command that updates the device catalogue in the user directory 
        /// which is used to create devices in the network.
        /// </summary>
        public ICommand UpdateCatalogue { get; private set; }

        /// <summary>
        /// Walks the tree depth first by matching ParentDtmId to DtmId; the root node itself is
        /// left out but its children are included. Each level rescans all project nodes, so cost
        /// grows with nodes times depth.
        /// </summary>
        private List<INetworkInfo> CollectSubNetworkInfo(INetworkInfo networkInfo)
        {
            var collectedNodes = new List<INetworkInfo>();
            if (!networkInfo.IsRootNode)
                collectedNodes.Add(networkInfo);


            foreach (var childNode in fdtProject.Nodes.Where(node => node.ParentDtmId == networkInfo.DtmId))
                collectedNodes.AddRange(CollectSubNetworkInfo(childNode));

            return collectedNodes;
        }

        private void HelperOnActiveNodeChanged(object sender, EventArgs e)
        {
            var uiDispatcher = ServiceLocator.Current.GetInstance<IMarshal>();

            // The DtmOpened event may arrive off the UI thread, and CanExecuteChanged must be
            // raised on the dispatcher thread for bound controls to update.
            uiDispatcher.AsyncToUiThread(
                () =>
                {
                    RenameDevice.RaiseCanExecuteChanged();
                });
        }

        /// <summary>
        /// With no active explorer node the command adds to the catalogue; otherwise only a
        /// CommServer or Master node may take a child device.
        /// </summary>
        private bool CanAddDeviceWithGui(object args)
        {
            if (!projectService.IsProjectAvailable)
                return false;
            // Both checks are needed: a project can be reported available while FrameProject is
            // still null.
            if (projectService.FrameProject == null)
                return false;

            // when no ProjectExplorerView was selected --> a device shall be added to the catalogue
            if (projectService.ActiveNode == null)
            {
                return baseApplicationActions.AddCatalogueDevice.CanExecute(null);
            }

            // A DTM node is selected but we can not use the ProjectService here. 
            // Because the selection may be not from the Device Catalogue but it always
            // has to be taken from the ProjectExplorerView windows...
            if (fdtProject.ActiveNode == null)
                return false;

            // A node whose DTM is not installed has no usable type information, so nothing can be
            // added beneath it.
            if (fdtProject.ActiveNode.IsDtmNotInstalled)
                return false;

            var dtmItem = projectService.ActiveNode.ListItem;
            if (dtmItem == null)
                return false;

            // Assumes DTMTypeInfo is set whenever ListItem is; a null DTMTypeInfo throws here.
            var dtmCategoryIsRight = (dtmItem.DTMTypeInfo.DTMType == DtmCategory.CommServer ||
                                      dtmItem.DTMTypeInfo.DTMType == DtmCategory.Master);

            return dtmCategoryIsRight &&
                   baseApplicationActions.AddCatalogueDevice.CanExecute(null);
        }

        private bool CanCollapseAllExecute(object obj)
        {
            return treeListAdapter.CanCollapseAllChildren();
        }

        private bool CanExecuteExportEverythingToHtml(object obj)
        {
            return htmlExportActions.HtmlExportEverything.CanExecute(null);
        }

        private bool CanExecuteExportToHtml(object obj)
        {
            if (fdtProject.ActiveNode == null)
                return false;

            return !fdtProject.ActiveNode.IsDtmNotInstalled && htmlExportActions.HtmlExport.CanExecute(null);
        }

        private bool CanExpandAllExecute(object obj)
        {
            return treeListAdapter.CanExpandAllChildren();
        }

        private bool CanGeneratePdfReport(object obj)
        {
            // EventArgs.Empty is passed only to query availability; the real report arguments are
            // built at execution.
            return pdfReportActions.GeneratePdfReport.CanExecute(EventArgs.Empty);
        }

        private bool CanRenameDeviceWithGui(object args)
        {
            return baseApplicationActions.RenameDevice.CanExecute(null);
        }

        private bool CanShowDtmInfo(object args)
        {
            if (deviceCatalogueSelection.SelectedDevice == null)
                return false;

            // The catalogue info dialog builds its title from TypeInfo.Name, so the command stays
            // disabled without TypeInfo.
            return deviceCatalogueSelection.SelectedDevice.TypeInfo != null;
        }

        /// <summary>
        /// Determines whether this instance can show information.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns></returns>
        private bool CanShowInformation(object args)
        {
            // cannot show info when there is no project.
            return projectService.FrameProject != null;
        }

        /// <summary>
        /// Sorting is offered only on an editable project, and only on the root node or a Master or
        /// CommServer node, since only these hold children.
        /// </summary>
        private bool CanSortChildrenExecute(object obj)
        {
            if (projectService.IsReadonly)
                return false;

            if (fdtProject == null || fdtProject.Nodes == null || !fdtProject.Nodes.Any())
                return false;

            if (fdtProject.ActiveNode == null)
                return false;

            var activeNode = fdtProject.ActiveNode;
            var categoriesService = ServiceLocator.Current.GetInstance<ICategoryNameService>();

            // Compares localized category names, not category enum values, so both sides must come
            // from the same category name service.
            if (activeNode is NetworkRootNode || activeNode.DtmInfo.DtmCategoryName == categoriesService.GetCategoryName(DtmCategory.Master) || activeNode.DtmInfo.DtmCategoryName == categoriesService.GetCategoryName(DtmCategory.CommServer))
            {
                return true;
            }

            return false;
        }
        private void CollapseAllExecute(object obj)
        {
            this.treeListAdapter.CollapseAllChildren();
        }

        private void ExecuteAddDeviceWithGui(object obj)
        {
            this.DialogService.ShowDialog(ServiceLocator.Current.GetInstance<IDialogViewModel>("AddDeviceDialog"));
        }

        private void ExecuteExportEverythingToHtml(object obj)
        {
            this.htmlExportActions.HtmlExportEverything.ExecuteAction(null);
        }

        private void ExecuteExportToHtml(object obj)
        {
            this.htmlExportActions.HtmlExport.ExecuteAction(null);
        }

        /// <summary>
        /// Opens the RenameDevice dialog for renaming the selected DTM. The name
        /// of the DTM will be updated only if the rename operation was confirmed by the user.
        /// </summary>
        private void ExecuteRenameDeviceWithGui(object obj)
        {
            this.DialogService.ShowDialog(ServiceLocator.Current.GetInstance<IDialogViewModel>("RenameDeviceDialog"));
        }

        /// <summary>
        /// Performs Show Information operation.
        /// </summary>
        /// <param name="args">The args.</param>
        private void ExecuteShowInformation(object args)
        {
            this.windowsManagerService.GeneralInfoToolWindow.Activate();

            var onlineHelpManager =
                ServiceLocator.Current.GetInstance<IOnlineHelpManager>();

            onlineHelpManager.NotifyFocusedElement(this.windowsManagerService.GeneralInfoToolWindow.DockingWindow);

            // These two flags record which tool window was clicked last; they must stay mutually
            // exclusive.
            this.windowsManagerService.LastClickDeviceCatalogue = false;
            this.windowsManagerService.LastClickGeneralInfo = true;
        }

        private void ExpandAllExecute(object obj)
        {
            this.treeListAdapter.ExpandAllChildren();
        }

        private void GeneratePdfReport(object obj)
        {
            // ExportProject false limits the report to the active device; GenerateProjectPdfReport
            // sets true for the whole project.
            var eventArgs = new PdfReportArgs()
            {
                ExportProject = false
            };

            this.pdfReportActions.GeneratePdfReport.ExecuteAction(eventArgs);
        }
        
        private void GenerateProjectPdfReport(object obj)
        {
            var eventArgs = new PdfReportArgs()
            {
                ExportProject = true
            };

            this.pdfReportActions.GeneratePdfReport.ExecuteAction(eventArgs);
        }

        /// <summary>
        /// Shows the message box which contains the message taken from the
        /// DtmInformation of the device.
        /// </summary>
        private void OnGetDtmInfoForCatalogue(object obj)
        {
            var title = this.localizeService.GetLocalizedStringByFullKey(DtmInfoWindowTitleResourceKey);

            var dialog = ServiceLocator.Current.GetInstance<IDialogViewModel>("DtmInfoDialog");
            // Title example: localized title "Device Type Info" and type name "X" give "Device
            // Type Info - X".
            dialog.Title = title + " - " + this.deviceCatalogueSelection.SelectedDevice.TypeInfo.Name;
            // Uses the located dialog service rather than the imported DialogService property.
            ServiceLocator.Current.GetInstance<IDialogService>().ShowDialog(dialog);
        }

        private void ProjectStateChanged(object sender)
        {
            this.AddDeviceWithGui.RaiseCanExecuteChanged();

            // The return value is discarded, so this call has no effect on the GetDtmInfo command
            // state.
            CanShowInformation(null);
        }

        private void SortChildrenExecute(object obj)
        {
            var dialog = ServiceLocator.Current.GetInstance<IDialogViewModel>("SortChildrenWindow");
            dialog.Title = this.localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "SortChildrenDialog_Text_Title");

            var currentDevice = this.fdtProject.ActiveNode;
            // The dialog receives the active node as its single initialize argument.
            dialog.Initialize(new object[] { currentDevice });
            this.DialogService.ShowDialog(dialog);
        }

        /// <summary>
        /// The print request's DTM and function ids are ignored; it prints the active device report
        /// only when the command is currently enabled.
        /// </summary>
        private void OnDtmPrint(object sender, string dtmid, string functionid)
        {
            if (this.CanGeneratePdfReport(null))
            {
                this.GeneratePdfReport(null);
            }
        }

        private void ComposeCommands()
        {
            #region Device Actions

            this.AddDevice = new AddDeviceCommand(this.baseApplicationActions, this.deviceCatalogueSelection, this.projectService, this.fdtProject);

            this.ChannelFunctions = new ActionWrapper<object>(this.baseApplicationActions.ChannelFunctions).Command;

            this.AddDeviceWithGui = new SimpleCommand<object, object>(
                CanAddDeviceWithGui, 
                ExecuteAddDeviceWithGui);

            // Transaction commands also take the event aggregator, unlike the ActionWrapper
            // commands, so remove, update, scan, import and copy are routed through it.
            this.RemoveDevice = new DeviceTransactionCommand(this.baseApplicationActions.RemoveDevice, _eventAggregator);

            this.RenameDevice = new DelegateCommand<object>(ExecuteRenameDeviceWithGui, CanRenameDeviceWithGui);

            this.UpdateCatalogue = new DeviceTransactionCommand(this.baseApplicationActions.UpdateCatalogue, _eventAggregator);
            this.OpenDeviceDefaultGui = new ActionWrapper<object>(this.baseApplicationActions.OpenDTMGUI).Command;
            this.GoOnline = new ActionWrapper<object>(this.baseApplicationActions.GoOnline).Command;
            this.GoOffline = new ActionWrapper<object>(this.baseApplicationActions.GoOffline).Command;

            this.ScanAndSelect = new DeviceTransactionCommand(this.scanningActions.ScanAction, _eventAggregator);
            this.ScanAndCreate = new DeviceTransactionCommand(this.scanningActions.CreateNetworkAction, _eventAggregator);
            this.ImportFromFile = new DeviceTransactionCommand(this.baseApplicationActions.Import, _eventAggregator);

            this.ExportDtmToXml = new ActionWrapper<object>(this.baseApplicationActions.ExportDtmToXml).Command;
            this.ExportToHtml = new SimpleCommand<object, object>(this.CanExecuteExportToHtml, this.ExecuteExportToHtml);
            this.ExportProjectToXml = new ActionWrapper<object>(this.baseApplicationActions.ExportProjectToXml).Command;
            this.ExportEverythingToHtml = new SimpleCommand<object, object>(this.CanExecuteExportEverythingToHtml, this.ExecuteExportEverythingToHtml);

            this.CreatePdfReport = new SimpleCommand<object, object>(this.CanGeneratePdfReport, this.GeneratePdfReport);
            this.CreateProjectPdfReport = new SimpleCommand<object, object>(this.CanGeneratePdfReport, this.GenerateProjectPdfReport);
            this.GetDtmInfo = new SimpleCommand<object, object>(this.CanShowInformation, this.ExecuteShowInformation);
            this.ReplaceDtm = new ActionWrapper<object>(this.replaceDtmActions.ReplaceDtmAction).Command;
            this.GetDtmInfoForCatalogue = new SimpleCommand<object, object>(this.CanShowDtmInfo, this.OnGetDtmInfoForCatalogue);
            this.Cut = new ActionWrapper<object>(this.baseApplicationActions.ClipboardCut).Command;
            this.Copy = new DeviceTransactionCommand(this.baseApplicationActions.ClipboardCopy, _eventAggregator);
            this.Paste = new ActionWrapper<object>(this.baseApplicationActions.ClipboardPaste).Command;

            this.SortChildren = new SimpleCommand<object, object>(this.CanSortChildrenExecute, this.SortChildrenExecute);
            this.CollapseAll = new SimpleCommand<object, object>(this.CanCollapseAllExecute, this.CollapseAllExecute);
            this.ExpandAll = new SimpleCommand<object, object>(this.CanExpandAllExecute, this.ExpandAllExecute);
            // Always enabled; availability is left to the underlying catalogue ident export
            // action.
            this.ExportDeviceIdentInfo = new SimpleCommand<object, object>(
                (obj) => true,
                (obj) => { this.baseApplicationActions.CatalogueDeviceIdentExport.ExecuteAction(null); });
            #endregion
        }

        #region Implementation of IDeviceCommands

        public ICommand ExportDeviceIdentInfo { get; set; }

        #endregion
    }
}
