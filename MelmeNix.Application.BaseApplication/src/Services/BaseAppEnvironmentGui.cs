/*
 * Opens, tracks and captions DTM windows and dialogs, and shows DTM message boxes and progress UI.
 * Windows opened through OpenWindow are kept in an observable collection, and RemoveWindow takes
 * them out again. Each change raises OpenedWindowChanged with the windows that were added.
 * Function-id and bring-to-front lookups scan that collection by DTM id. The constructor
 * subscribes to project and catalogue events, so DTM changes refresh the captions of open windows
 * and DTM errors are forwarded to the logging service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Fdt.Dtm.Functions;
using Fdt.Frame.Ui;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.OEMInterfaces.ExternalUiHost;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Presentations;
using MelmeNix.Application.Resources;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using IEnvironmentWindowCallback = MelmeNix.Runtime.Callbacks.IEnvironmentWindowCallback;

namespace MelmeNix.Application.Services
{
    [Export]
    [Export(typeof(IEnvironmentGui))]
    [Export(typeof(IEnvironmentWindowManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BaseAppEnvironmentGui : IEnvironmentGui, IEnvironmentWindowManager
    {
        /// <summary>
        /// Prefix of the resource keys used to turn an application-id caption into display text.
        /// </summary>
        private const string PreCallbackResKey = "Menu_Text_";
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IDtmCatalogueService _dtmCatalogueService;
        private readonly IFDTCONTAINERService _fDTCONTAINERService;
        private readonly ILoggingService _loggingService;
        private readonly IMessageBoxService _messageBoxService;

        /// <summary>
        /// Holds only windows opened by OpenWindow. Dialogs from OpenDialog are not added, so
        /// lookups never find them.
        /// </summary>
        private readonly ObservableCollection<OpenedWindowItem> _openedEnvironmentWindows;
        private readonly IProjectService _projectService;
        private readonly IWindowsManagerService _windowsManagerService;
        private readonly IProjectNodeSelectionManager _projectNodeSelectionManager;
        private readonly IFdtProject _fdtProject;
        private readonly IUserSettings _userSettings;

        private bool _bringWindowToFrontEnabled;

        [ImportingConstructor]
        public BaseAppEnvironmentGui(
            IWindowsManagerService windowsManagerService,
            IProjectService projectService,
            IDtmCatalogueService dtmCatalogueService,
            IFDTCONTAINERService fDTCONTAINERService,
            IDesktopFrameManager desktopFrameManager,
            ILoggingService loggingService,
            IMessageBoxService messageBoxService,
            IProjectActiveNodeService projectActiveNodeService,
            IProjectNodeSelectionManager projectNodeSelectionManager,
            IFdtProject fdtProject,
            IUserSettings userSettings)
        {
            _windowsManagerService = windowsManagerService;
            _fDTCONTAINERService = fDTCONTAINERService;
            _desktopFrameManager = desktopFrameManager;
            _loggingService = loggingService;
            _messageBoxService = messageBoxService;
            _projectService = projectService;
            _dtmCatalogueService = dtmCatalogueService;
            _projectNodeSelectionManager = projectNodeSelectionManager;
            _fdtProject = fdtProject;
            _userSettings = userSettings;
            _bringWindowToFrontEnabled = true;

            _openedEnvironmentWindows = new ObservableCollection<OpenedWindowItem>();
            // The handler is attached before any item can be added, so every Add and Remove raises
            // OpenedWindowChanged.
            _openedEnvironmentWindows.CollectionChanged += OpenedEnvironmentWindowsChanged;

            IProjectServiceEvents projectServiceEvents = _projectService.Events;
            // Both structural and parameter changes of a DTM rebuild the captions of its open
            // windows.
            projectServiceEvents.DTMChanged += OnDTMChanged;
            projectServiceEvents.DTMParameterChanged += OnDTMChanged;
            projectServiceEvents.DTMError += OnDTMError;

            _dtmCatalogueService.Events.DtmError += OnDTMError;
        }

        private void OpenedEnvironmentWindowsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only added windows are collected. For a removal, the list stays empty and only
            // e.Action tells listeners what happened.
            var enterWindow = new List<IEnvironmentWindowBaseInfo>();

            if (e.NewItems != null)
            {
                foreach (var item in e.NewItems)
                {
                    var openedWindow = item as OpenedWindowItem;
                    if (openedWindow != null)
                    {
                        enterWindow.Add(openedWindow.EnvironmentWindow);
                    }
                }
            }

            // Listeners are notified only when OpenedWindowChanged has a subscriber.
            OpenedWindowChanged?.Invoke(this, new EnvironmentWindowChangedEventArgs(enterWindow, e.Action));
        }

        internal bool BringWindowToFrontEnabled
        {
            get => _bringWindowToFrontEnabled;
            set => _bringWindowToFrontEnabled = value;
        }

        /// <summary>
        /// Returns the DTM's tag, optionally followed by " - " and the caption. The caption is
        /// resolved from resources when it is an application id.
        /// </summary>
        public string GetWindowCaption(string dtmID, string defaultCaption, bool defaultCaptionIsApplicationID)
        {
            IProjectNode projectNode = _projectService.GetProjectNode(dtmID);

            // An id that matches no project node falls back to the raw id in place of a tag.
            string dtmTag = dtmID;
            if (projectNode != null)
            {
                dtmTag = projectNode.ListItem.TAG;
            }

            if (!string.IsNullOrEmpty(defaultCaption) && defaultCaptionIsApplicationID)
            {
                string caption;
                // An id containing "fdt" loses its first three characters before lookup. For
                // example, "fdtOnline" looks up the key "Menu_Text_Online".
                if (defaultCaption.Contains("fdt"))
                {
                    caption = PreCallbackResKey + defaultCaption.Remove(0, 3);
                }
                else
                {
                    caption = PreCallbackResKey + defaultCaption;
                }

                string captionResult = TokenBundle.ResourceManager.GetString(caption);
                // A string starting with "##" is treated as not found, and the raw id remains the
                // caption. Exceptions here are caught by ConvertWindowCaption.
                if (!captionResult.StartsWith("##"))
                {
                    defaultCaption = captionResult;
                }
            }

            if (string.IsNullOrEmpty(defaultCaption))
            {
                return dtmTag;
            }

            // Example: tag "Valve1" with caption "Online" gives "Valve1 - Online".
            return dtmTag + " - " + defaultCaption;
        }

        /// <summary>
        /// An expected failure shows an error and returns false. An unexpected one asks whether to
        /// force the close and returns true only when the user answers Yes.
        /// </summary>
        public bool NotifyUiFunctionFailedToClose(string dtmId, UiFunction uiFunction, string dtmTag, bool unexpectedError)
        {
            if (!unexpectedError)
            {
                string text2 = TokenBundle.ResourceManager.GetString("ClosingDTMUI_Text_Error");
                _messageBoxService.Show(text2, MessageBoxButtons.Ok, MessageBoxIcon.Error);
                return false;
            }
            string text3 = TokenBundle.ResourceManager.GetString("ClosingDTMUIAskToForce_Text_Error");
            MessageBoxResult messageBoxResult = _messageBoxService.Show(text3, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            return messageBoxResult == MessageBoxResult.Yes;
        }

        public IEnvironmentDialog OpenDialog(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            // Makes the target DTM the active node before opening the dialog; if the id matches no
            // node, the dialog is opened without a list item.
            _projectService.ActiveNode = _projectService.GetProjectNode(dtmID);
            // When the id matched no node, ActiveNode is null and the window receives a null list
            // item.
            EnvironmentWindow environmentWindow = new EnvironmentWindow(_fDTCONTAINERService, _windowsManagerService, _desktopFrameManager, callback, ServiceLocator.Current.GetInstance<BaseAppEnvironmentGui>(), _messageBoxService, _fdtProject, _projectService.ActiveNode?.ListItem, _userSettings);
            string title = ConvertWindowCaption(dtmID, caption, captionIsApplicationID);
            // The converted title is used as both caption and tooltip.
            environmentWindow.ShowAsDialog(dtmID, title, title, sizable);
            return environmentWindow;
        }

        public IEnvironmentWindow OpenWindow(string dtmID, string caption, string functionID, bool isDefaultOfflineWindow, bool isDefaultOnlineWindow, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            // When an external UI host is available, it handles the whole request. The window is
            // then neither built here nor tracked in the opened-window list.
            IExternalUiHostProviderAccessor currentInstance = ServiceLocator.Current.GetInstance<IExternalUiHostProviderAccessor>();
            IExternalUiHostProvider externalUiHost = currentInstance != null ? currentInstance.GetExternalUiHost() : null;
            if (externalUiHost != null)
            {
                return externalUiHost.OpenWindow(dtmID, caption, functionID, isDefaultOfflineWindow, isDefaultOnlineWindow, captionIsApplicationID, sizable, callback);
            }
            // The raw caption and its flag are kept with the window so OnDTMChanged can rebuild
            // the title later.
            WindowCaption windowCaption = new WindowCaption(caption, captionIsApplicationID);
            string title = ConvertWindowCaption(dtmID, caption, captionIsApplicationID);
            string tooltip = GetWindowTooltip(dtmID, caption, captionIsApplicationID);
            IDTMListItem dtm = _projectService.GetProjectNode(dtmID)?.ListItem;
            EnvironmentWindow environmentWindow = new EnvironmentWindow(_fDTCONTAINERService, _windowsManagerService, _desktopFrameManager, callback, ServiceLocator.Current.GetInstance<BaseAppEnvironmentGui>(), _messageBoxService, _fdtProject, dtm, _userSettings)
            {
                OfflineDefault = isDefaultOfflineWindow,
                OnlineDefault = isDefaultOnlineWindow
            };
            environmentWindow.ShowAsWindow(dtmID, title, tooltip, functionID, sizable);
            // Tracking starts after the window is shown. The Add raises OpenedWindowChanged.
            _openedEnvironmentWindows.Add(new OpenedWindowItem(environmentWindow, windowCaption));
            var node = _projectService.GetProjectNode(dtmID);
            // The window's node, which is null for an unknown id, becomes the selected active
            // node.
            _projectNodeSelectionManager.SetAciveNode(node, true);
            return environmentWindow;
        }

        public DTMDialog.ResultMessageEnum ShowDialog(string dtmID, string text, string caption, DTMDialog.MessageButtonsEnum buttons, DTMDialog.MessageTypeEnum icon, DTMDialog.DefaultMessageButtonsEnum defaultButton, string helpFile, string helpContext)
        {
            // The active node is switched only when one exists with a list item for another DTM.
            // With no active node, it is left unchanged.
            if (_projectService.ActiveNode != null && _projectService.ActiveNode.ListItem != null && _projectService.ActiveNode.ListItem.DTMID != dtmID)
            {
                _projectService.ActiveNode = _projectService.GetProjectNode(dtmID);
            }

            MessageBoxButtons convertedButtons = BaseAppConverter.Convert(buttons);
            MessageBoxIcon convertedIcon = BaseAppConverter.Convert(icon);
            // The default button depends on the button set, so both values are passed in.
            DefaultButton convertedDefaultButton = BaseAppConverter.Convert(defaultButton, buttons);
            // The caption is always treated as plain text here, never as an application id. It
            // gets the DTM tag as a prefix.
            caption = ConvertWindowCaption(dtmID, caption, false);
            MessageBoxResult messageBoxResult = _messageBoxService.ShowDtmMessage(dtmID, text, caption, convertedButtons, convertedIcon, convertedDefaultButton);
            return BaseAppConverter.Convert(messageBoxResult);
        }

        /// <inheritdoc/>
        public IProgressUi ShowProgress(string dtmId, string caption, CancelEventHandler cancelCallback)
        {
            // When called off the UI thread, it re-enters itself synchronously on the frame
            // dispatcher and returns that call's result.
            if (!_desktopFrameManager.CurrentDispatcher.CheckAccess())
            {
                return _desktopFrameManager.CurrentDispatcher.Invoke(() => ShowProgress(dtmId, caption, cancelCallback));
            }
            else
            {
                IProgressBarDialog progressBarDialog = ServiceLocator.Current.GetInstance<IProgressBarDialog>();
                // Initialize is called before Title and Show, and the executor it returns is what
                // the caller drives.
                IProgressUi uiExecutor = progressBarDialog.Initialize(cancelCallback);
                progressBarDialog.Title = caption;
                progressBarDialog.Show();
                return uiExecutor;
            }
        }

        public event EventHandler OpenedWindowChanged;

        public bool BringToFrontIfNeeded(ExecutableFunction executableFunction, string dtmId)
        {
            // A window is raised only when that function already has an open window for the DTM
            // and the function is not enabled. Otherwise, false is returned.
            if (HasDtmFunctionOpened(executableFunction.FunctionId, dtmId) && !executableFunction.Enabled)
            {
                // The id is formatted with the invariant culture so it matches the string function
                // ids stored on the windows.
                var functionId = executableFunction.FunctionId.ToString(CultureInfo.InvariantCulture);
                return BringWindowToFront(dtmId, functionId);
            }

            return false;
        }

        private bool HasDtmFunctionOpened(int? functionId, string dtmId)
        {
            // A function without an id never counts as opened.
            if (!functionId.HasValue)
            {
                return false;
            }

            var openedWindowFunctionIds = GetOpenedWindowFunctionIDs(dtmId);
            // Open function ids that do not parse as an integer never match.
            return openedWindowFunctionIds.Any(openedFunctionId => int.TryParse(openedFunctionId, NumberStyles.Integer, CultureInfo.InvariantCulture, out var parsedId) && functionId.Value == parsedId);
        }

        /// <summary>
        /// The first window matching both DTM id and function id is raised, and its result is
        /// returned. When none match, the result is false.
        /// </summary>
        public bool BringWindowToFront(string dtmID, string functionID)
        {
            foreach (OpenedWindowItem openedWindow in _openedEnvironmentWindows)
            {
                if (openedWindow.EnvironmentWindow.DTMID == dtmID && openedWindow.EnvironmentWindow.FunctionID == functionID)
                {
                    return openedWindow.EnvironmentWindow.BringToFront();
                }
            }

            return false;
        }

        public bool BringWindowToFront(string dtmID, IEnvironmentWindow window)
        {
            foreach (OpenedWindowItem openedWindow in _openedEnvironmentWindows)
            {
                // The window is matched by reference, together with the DTM id.
                if (openedWindow.EnvironmentWindow.DTMID == dtmID && openedWindow.EnvironmentWindow == window)
                {
                    return openedWindow.EnvironmentWindow.BringToFront();
                }
            }

            return false;
        }

        /// <summary>
        /// Gets a list of function IDs that are currently opened for a given DTM. 
        /// </summary>
        /// <param name="dtmID">The DTM ID to which the functions are related.</param>
        /// <returns>The list of opened functions.</returns>
        public string[] GetOpenedWindowFunctionIDs(string dtmID)
        {
            // Collects the function id of each tracked window of the DTM in collection order. The
            // result is an empty array when none is open.
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            foreach (OpenedWindowItem openedWindow in _openedEnvironmentWindows)
            {
                if (openedWindow.EnvironmentWindow.DTMID == dtmID)
                {
                    result.Add(openedWindow.EnvironmentWindow.FunctionID);
                }
            }

            return (string[])result.ToArray(typeof(string));
        }

        internal IEnvironmentWindow[] GetOpenedWindows(string dtmID)
        {
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            foreach (OpenedWindowItem openedWindow in _openedEnvironmentWindows)
            {
                if (openedWindow.EnvironmentWindow.DTMID == dtmID)
                {
                    result.Add(openedWindow.EnvironmentWindow);
                }
            }

            return (IEnvironmentWindow[])result.ToArray(typeof(IEnvironmentWindow));
        }

        /// <summary>
        /// Removes the first tracked window that equals the given one, which raises
        /// OpenedWindowChanged. Untracked windows are ignored.
        /// </summary>
        internal void RemoveWindow(EnvironmentWindow window)
        {
            if (_openedEnvironmentWindows.Any(openedWindow => openedWindow.EnvironmentWindow.Equals(window)))
            {
                _openedEnvironmentWindows.Remove(_openedEnvironmentWindows.First(openedWindow => openedWindow.EnvironmentWindow.Equals(window)));
            }
        }

        /// <summary>
        /// Rebuilds the caption of each open window of the DTM from its stored caption, so a
        /// renamed tag shows up.
        /// </summary>
        protected void OnDTMChanged(object sender, string dtmID)
        {
            foreach (OpenedWindowItem openedWindow in _openedEnvironmentWindows)
            {
                if (openedWindow.EnvironmentWindow.DTMID == dtmID)
                {
                    WindowCaption windowCaption = openedWindow.WindowCaption;
                    openedWindow.EnvironmentWindow.Caption = ConvertWindowCaption(dtmID, windowCaption.Caption, windowCaption.IsApplicationId);
                }
            }
        }

        protected void OnDTMError(object sender, IDTMListItem dtmInfo, string message)
        {
            _loggingService?.Events.OnDtmErrorEvent(this, dtmInfo, message);
        }

        protected void OnDTMError(object sender, string dtmID, string message)
        {
            // This overload passes no list item, so the DTM id is not forwarded to the log.
            _loggingService?.Events.OnDtmErrorEvent(this, null, message) ;
        }

        /// <summary>
        /// Any exception while building the caption falls back to the raw caption.
        /// </summary>
        private string ConvertWindowCaption(string dtmId, string caption, bool captionIsApplicationId)
        {
            try
            {
                return GetWindowCaption(dtmId, caption, captionIsApplicationId);
            }
            catch 
            {
                return caption;
            }
        }

        private string GetWindowTooltip(string dtmId, string caption, bool captionIsApplicationId)
        {
            // The tooltip uses the same text as the title.
            return ConvertWindowCaption(dtmId, caption, captionIsApplicationId);
        }
    }
}
