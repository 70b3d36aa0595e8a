using System;
using System.Windows;
using ActiproSoftware.Windows.Controls.Docking;
using Fdt.Frame.Ui;
using MelmeNix.Application.ButtonlessUi;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.Presentations
{
    /// <summary>
    /// A window or dialog the frame opens for a DTM user interface: a document window of the docking
    /// site, or a dialog over the main window. The DTM puts its control into it and closes it.
    /// </summary>
    public class EnvironmentWindow : IEnvironmentWindow, IEnvironmentDialog, IEnvironmentDtmUiHostWpf, IEnvironmentDtmUiHostWinForms, IEnvironmentWindowBaseInfo
    {
        private readonly IFDTCONTAINERService _fdtContainerService;
        private readonly IWindowsManagerService _windowsManagerService;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IEnvironmentWindowCallback _callback;
        private readonly BaseAppEnvironmentGui _environmentGui;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IFdtProject _fdtProject;
        private readonly IDTMListItem _dtmListItem;
        private readonly IUserSettings _userSettings;

        private WpfEnvironmentUC _environmentControl;
        private DtmUiStatusArea _statusArea;
        private DtmDocumentWindow _documentWindow;
        private DtmModelDialog _dialog;
        private string _caption;
        private bool _closing;

        /// <summary>
        /// Initializes a new instance of the <see cref="EnvironmentWindow"/> class.
        /// </summary>
        public EnvironmentWindow(IFDTCONTAINERService fdtContainerService, IWindowsManagerService windowsManagerService, IDesktopFrameManager desktopFrameManager,
            IEnvironmentWindowCallback callback, BaseAppEnvironmentGui environmentGui, IMessageBoxService messageBoxService, IFdtProject fdtProject,
            IDTMListItem dtmListItem, IUserSettings userSettings)
        {
            _fdtContainerService = fdtContainerService;
            _windowsManagerService = windowsManagerService;
            _desktopFrameManager = desktopFrameManager;
            _callback = callback;
            _environmentGui = environmentGui;
            _messageBoxService = messageBoxService;
            _fdtProject = fdtProject;
            _dtmListItem = dtmListItem;
            _userSettings = userSettings;
        }

        /// <summary>
        /// Gets the id of the DTM whose user interface the window shows.
        /// </summary>
        public string DTMID { get; private set; }

        /// <summary>
        /// Gets the id of the DTM function the window shows; empty for a dialog.
        /// </summary>
        public string FunctionID { get; private set; }

        /// <summary>
        /// Gets or sets whether the window is the DTM's default offline window.
        /// </summary>
        public bool OfflineDefault { get; set; }

        /// <summary>
        /// Gets or sets whether the window is the DTM's default online window.
        /// </summary>
        public bool OnlineDefault { get; set; }

        /// <summary>
        /// Gets or sets the window's title.
        /// </summary>
        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                if (_documentWindow != null)
                {
                    _documentWindow.Title = value;
                }

                if (_dialog != null)
                {
                    _dialog.Title = value;
                }
            }
        }

        /// <summary>
        /// Shows the user interface in a document window of the docking site.
        /// </summary>
        public void ShowAsWindow(string dtmId, string caption, string tooltip, string functionId, bool sizable)
        {
            DTMID = dtmId;
            FunctionID = functionId;
            _environmentControl = new WpfEnvironmentUC { Sizable = sizable };
            AddStatusArea(dtmId);
            _documentWindow = _windowsManagerService.CreateDtmDocumentWindow();
            _documentWindow.DtmId = dtmId;
            _documentWindow.FunctionId = functionId;
            _documentWindow.OfflineDefault = OfflineDefault;
            _documentWindow.OnlineDefault = OnlineDefault;
            _documentWindow.ToolTip = tooltip;
            _documentWindow.Content = _environmentControl;
            _documentWindow.DocumentWindowClosing += OnDocumentWindowClosing;
            _documentWindow.DocumentWindowClosed += OnDocumentWindowClosed;
            Caption = caption;
            _windowsManagerService.AddDtmDocumentWindow(_documentWindow);
            _documentWindow.Activate();
        }

        /// <summary>
        /// Shows the user interface in a dialog over the main window.
        /// </summary>
        public void ShowAsDialog(string dtmId, string caption, string tooltip, bool sizable)
        {
            DTMID = dtmId;
            FunctionID = string.Empty;
            _environmentControl = new WpfEnvironmentUC { Sizable = sizable };
            AddStatusArea(dtmId);
            _dialog = new DtmModelDialog
            {
                ToolTip = tooltip,
                ResizeMode = sizable ? ResizeMode.CanResize : ResizeMode.NoResize,
                SizeToContent = SizeToContent.WidthAndHeight
            };
            if (_desktopFrameManager.IsMainWindowAlive)
            {
                _dialog.Owner = _desktopFrameManager.CurrentMainWindow;
            }

            _dialog.SetContent(_environmentControl);
            _dialog.Closing += OnDialogClosing;
            Caption = caption;
            _dialog.Show();
        }

        /// <summary>
        /// Brings the window to the front.
        /// </summary>
        /// <returns>true when the window is open.</returns>
        public bool BringToFront()
        {
            if (_documentWindow != null && !_closing)
            {
                _documentWindow.Activate(true);
                return true;
            }

            if (_dialog != null && !_closing)
            {
                return _dialog.Activate();
            }

            return false;
        }

        /// <inheritdoc/>
        public void RequestFocus()
        {
            BringToFront();
        }

        /// <inheritdoc/>
        public void AddWPFControl(UIElement control)
        {
            _environmentControl.SetWpfChild(control);
        }

        /// <inheritdoc/>
        public void AddWinFormsControl(System.Windows.Forms.Control control)
        {
            _environmentControl.SetWinformChild(control);
        }

        /// <inheritdoc/>
        public void CloseWindow()
        {
            // Closed by the DTM: the DTM is not asked again.
            _closing = true;
            if (_documentWindow != null)
            {
                _documentWindow.Close();
            }

            if (_dialog != null)
            {
                _dialog.Close();
            }

            Release();
        }

        private void OnDocumentWindowClosing(object sender, DockingWindowEventArgs e)
        {
            if (!_closing && _callback != null && !_callback.CloseRequest(false))
            {
                e.Handled = true;
                return;
            }

            _closing = true;
        }

        private void OnDocumentWindowClosed(object sender, DockingWindowEventArgs e)
        {
            _closing = true;
            Release();
        }

        private void OnDialogClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!_closing && _callback != null && !_callback.CloseRequest(false))
            {
                e.Cancel = true;
                return;
            }

            _closing = true;
            Release();
        }

        /// <summary>
        /// Puts the FDT 2 status area (connection, data source, parameter and diagnosis state)
        /// under the user interface of a DTM whose callback gives the UI status.
        /// </summary>
        private void AddStatusArea(string dtmId)
        {
            if (!DtmUiStatusArea.SupportStatusArea(_callback))
            {
                return;
            }

            var serviceLocator = CommonServiceLocator.ServiceLocator.Current;
            _statusArea = new DtmUiStatusArea(serviceLocator.GetInstance<ILocalizeService>(), serviceLocator.GetInstance<IMarshal>(), dtmId);
            _statusArea.Initialize((IEnvironmentWindowCallbackFdt2)_callback);
            _environmentControl.AddStatusArea(_statusArea);
        }

        private void Release()
        {
            _environmentGui.RemoveWindow(this);
            if (_statusArea != null)
            {
                _statusArea.Dispose();
                _statusArea = null;
            }

            if (_environmentControl != null)
            {
                _environmentControl.Dispose();
                _environmentControl = null;
            }
        }
    }
}
