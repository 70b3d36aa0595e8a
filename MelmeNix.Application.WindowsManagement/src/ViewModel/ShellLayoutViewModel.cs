/*
 * Backs the ribbon's window-layout buttons and is exported through MEF both as itself and as
 * ILayoutCommands. The constructor binds each command to a handler and subscribes to two
 * windows-manager events: one for active-window changes and one for workspace layout changes. Most
 * handlers run inside the cursor service's waiting-cursor wrapper and finish with UpdateUiState,
 * which re-reads the active window into the bound flags. The "show selected device UI only" flag
 * is copied into the selection manager and picks the close-all tooltip. A layout change from any
 * source other than Application turns that flag off and disables it, and a later
 * Application-triggered change restores the remembered value. The resize commands act on
 * _activeWindow, which is cached only when the user activates a window.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using System.ComponentModel.Composition;
using Cinch;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services.Exceptions;
using ActiproSoftware.Windows.Controls.Ribbon.Input;
using ActiproSoftware.Windows.Controls.Docking;
using System.Windows;
using MelmeNix.Application.Services;
using Microsoft.Practices.Prism.Commands;

namespace MelmeNix.Application.WindowsManagement.ViewModel
{
	/// <summary>
	/// Represents cinch viewmodel of ribbon
	/// </summary>
	[Export]
	[Export(typeof(ILayoutCommands))]
	public class ShellLayoutViewModel : ViewModelBase, ILayoutCommands
	{

		#region Constants

		/// <summary>
		/// Step size passed to the active window's IncreaseWidth, DecreaseWidth, IncreaseHeight and
		/// DecreaseHeight on each execution of the matching command.
		/// </summary>
		private const double DeltaPixels = 20;

		/// <summary>
		/// Resource key used by UpdateCloseDocumentWindowsTooltip when IsShowSelectedDeviceUiOnly
		/// is false.
		/// </summary>
		private const string CloseAllDocumentsTooltipKey = "RibbonButton_Description_CloseAllDocuments";

		/// <summary>
		/// Resource key used by UpdateCloseDocumentWindowsTooltip when IsShowSelectedDeviceUiOnly
		/// is true, matching the device-related close branch in OnCloseAllDocuments.
		/// </summary>
		private const string CloseAllCurrentDtmReleatedDocumentsTooltipKey =
			"RibbonButton_Description_CloseAllCurrentDtmReleatedDocuments";

		#endregion

		#region Fields

		// The touch / mouse swtiching control
		private readonly ITouchMouseController _touchMouseController;

		// Contains all methods to control tool and document windows.
		private readonly IWindowsManagerService _windowsManagerService;

		// The layout controller
		private readonly ILayoutController _layoutController;

		// Controls the mouse cursor appearance
		private readonly ICursorStateService _cursorStateService;

		/// <summary>
		/// Shows the Yes/No confirmation used by OnSaveLayout and OnResetLayout.
		/// </summary>
		private readonly IMessageBoxService _messageBoxService;
		/// <summary>
		/// Resolves the confirmation texts and both tooltip keys from the String resource category.
		/// </summary>
		private readonly ILocalizeService _localizeService;
		/// <summary>
		/// Holds the authoritative ShowSelectedDeviceUiOnly flag. The constructor reads it once,
		/// and every later change to IsShowSelectedDeviceUiOnly is written back to it explicitly.
		/// </summary>
		private readonly IDtmuiSelectionManager _dtmUiSelectionManager;
		/// <summary>
		/// Its ActiveNode gates OnCloseAllDocuments and supplies the DtmId for closing
		/// device-related windows.
		/// </summary>
		private readonly IFdtProject _fdtProject;

		// Currently active window
		private IToolWindow _activeWindow;

		// private properties

		private bool _isShowSelectedDeviceUiOnly;
		/// <summary>
		/// Cleared while a non-Application layout change is in effect, and set again when an
		/// Application-triggered change restores the device-only flag.
		/// </summary>
		private bool _isShowSelectedDeviceUiOnlyEnabled;
		private bool _autoHideAllWindow;
		private bool _autoHideWindow;
		private bool _canAutoHideWindow;
		private bool _canHideWindow;
		private bool _hideWindow;
		private bool _tabMdi;
		/// <summary>
		/// Value of the device-only flag to restore on the next Application-triggered layout
		/// change. It is captured before non-Application changes force the flag to false.
		/// </summary>
		private bool _showDtmUiOnly;

		/// <summary>
		/// Starts as GlobalConfigurationFile. It is compared with each incoming trigger source, so
		/// repeated events from the same source do not overwrite _showDtmUiOnly with the false that
		/// the first event set.
		/// </summary>
		private ChangeWindowLayoutTriggerSource _lastTriggerSource;

		private string _closeDocumentWindowsTooltip;

		/// <summary>
		/// These argument objects are built once per type from property expressions and reused by
		/// every setter notification.
		/// </summary>
		private static readonly PropertyChangedEventArgs _autoHideAllWindowArgs =
			ObservableHelper.CreateArgs<ShellLayoutViewModel>(args => args.AutoHideAllWindow);

		private static readonly PropertyChangedEventArgs _autoHideWindowArgs =
			ObservableHelper.CreateArgs<ShellLayoutViewModel>(args => args.AutoHideWindow);

		private static readonly PropertyChangedEventArgs _canAutoHideWindowArgs =
			ObservableHelper.CreateArgs<ShellLayoutViewModel>(args => args.CanAutoHideWindow);

		private static readonly PropertyChangedEventArgs _canHideWindowArgs =
			ObservableHelper.CreateArgs<ShellLayoutViewModel>(args => args.CanHideWindow);

		private static readonly PropertyChangedEventArgs _hideWindowArgs =
			ObservableHelper.CreateArgs<ShellLayoutViewModel>(args => args.HideWindow);

		private static readonly PropertyChangedEventArgs _tabMdiArgs =
			ObservableHelper.CreateArgs<ShellLayoutViewModel>(args => args.TabMdi);

		private static readonly PropertyChangedEventArgs _closeDocuemtWindowsTooltipArgs =
			ObservableHelper.CreateArgs<ShellLayoutViewModel>(args => args.CloseDocumentWindowsTooltip);

		private static readonly PropertyChangedEventArgs _isShowSelectedDeviceUiOnlyArgs =
			ObservableHelper.CreateArgs<ShellLayoutViewModel>(args => args.IsShowSelectedDeviceUiOnly);

		private static readonly PropertyChangedEventArgs _isShowSelectedDeviceUiOnlyEnabledArgs =
			ObservableHelper.CreateArgs<ShellLayoutViewModel>(args => args.IsShowSelectedDeviceUiOnlyEnabled);

		#endregion

		#region Constructor
		
		/// <summary>
		/// Initializes a new instance of the <see cref="ShellLayoutViewModel"/> class.
		/// </summary>
		[ImportingConstructor]
		public ShellLayoutViewModel(IWindowsManagerService windowsManagerService,
			ITouchMouseController touchMouseController, 
			ILayoutController layoutController,
			ICursorStateService cursorStateService,
			IMessageBoxService messageBoxService, 
			ILocalizeService localizeService,
			IDtmuiSelectionManager dtmuiSelectionManager,
			IFdtProject fdtProject)
		{
			_layoutController = layoutController;
			_touchMouseController = touchMouseController;
			_cursorStateService = cursorStateService;
			_messageBoxService = messageBoxService;
			_localizeService = localizeService;
			_dtmUiSelectionManager = dtmuiSelectionManager;
			_windowsManagerService = windowsManagerService;
			_fdtProject = fdtProject;
			// This subscription drives the enabling and disabling of the device-only toggle as the
			// layout source changes.
			_windowsManagerService.WorkSpaceWindowsLayoutChanged += OnWorkSpaceWindowsLayoutChanged;

			// Assigning through the property also fills CloseDocumentWindowsTooltip, so the
			// tooltip is valid before the view binds.
			IsShowSelectedDeviceUiOnly = _dtmUiSelectionManager.ShowSelectedDeviceUiOnly;
			IsShowSelectedDeviceUiOnlyEnabled = true;
			_showDtmUiOnly = IsShowSelectedDeviceUiOnly;
			// Seeding this with a non-Application source means the first GlobalConfigurationFile
			// event does not re-capture _showDtmUiOnly; the value set just above is used instead.
			_lastTriggerSource = ChangeWindowLayoutTriggerSource.GlobalConfigurationFile;

			// ReSharper disable once RedundantIfElseBlock
			if (windowsManagerService != null)
			{
				_windowsManagerService = windowsManagerService;

				// -- HELPER
				_windowsManagerService.ActiveWindowChanged += OnActiveWindowChanged;

				_tabMdi = true; // Default window management mode

				// -- COMMANDS
				ShowNetworkViewCommand = new SimpleCommand<object, CheckableCommandParameter>(OnShowNetworkView);
				// Checkable commands receive a CheckableCommandParameter whose IsChecked carries
				// the ribbon toggle state into the handler.
				ShowDeviceCatalogueViewCommand = new SimpleCommand<object, CheckableCommandParameter>(OnShowDeviceCatalogueView);
				ShowErrorLogViewCommand = new SimpleCommand<object, CheckableCommandParameter>(OnShowErrorLogView);
				ShowFdtMonitorViewCommand = new SimpleCommand<object, CheckableCommandParameter>(OnShowFdtMonitorView);
				ShowGeneralInfoViewCommand = new SimpleCommand<object, CheckableCommandParameter>(OnShowGeneralInfoView);
				DockableWindowCommand = new SimpleCommand<object, CheckableCommandParameter>(x => { });
				FloatingWindowCommand = new SimpleCommand<object, CheckableCommandParameter>(x => { });
				HideWindowCommand = new SimpleCommand<object, CheckableCommandParameter>(OnHideWindow);
				AutoHideWindowCommand = new SimpleCommand<object, CheckableCommandParameter>(OnAutoHideWindow);
				AutoHideAllWindowCommand = new SimpleCommand<object, CheckableCommandParameter>(OnAutoHideAllWindow);

				// Cascade and tile forward straight to the windows manager and ignore their
				// parameter.
				CascadeWindowCommand = new SimpleCommand<object, object>(OnCascadeWindow);
				TileHorizontallyWindowCommand = new SimpleCommand<object, object>(TileHorizontallyWindow);
				TileVerticallyWindowCommand = new SimpleCommand<object, object>(TileVerticallyWindow);

				CloseAllDocumentsCommand = new SimpleCommand<object, object>(OnCloseAllDocuments);

				// Reset and save ask for confirmation before calling the layout controller.
				ResetWindowLayoutCommand = new DelegateCommand<object>(OnResetLayout);
				SaveLayoutCommand = new DelegateCommand<object>(OnSaveLayout);
				SwitchToTouchModeCommand = new DelegateCommand(SwitchToTouchMode);
				SwitchToMouseModeCommand = new DelegateCommand(SwitchToMouseMode);

				// CanCloseDockingWindow is evaluated separately from execution, so an auto-hidden
				// active window greys out the button.
				CloseDockingWindowCommand = new SimpleCommand<object, object>(CanCloseDockingWindow,
					CloseDockingWindow);

				// Each resize command's predicate checks the cached _activeWindow, not the
				// manager's current ActiveWindow.
				IncreaseWidthCommand = new SimpleCommand<object, object>(CanIncreaseWidth, ExecuteIncreaseWidth);
				DecreaseWidthCommand = new SimpleCommand<object, object>(CanDecreaseWidth, ExecuteDecreaseWidth);
				IncreaseHeightCommand = new SimpleCommand<object, object>(CanIncreaseHeight, ExecuteIncreaseHeight);
				DecreaseHeightCommand = new SimpleCommand<object, object>(CanDecreaseHeight, ExecuteDecreaseHeight);

				ShowSelectedDeviceUiOnlyCommand = new DelegateCommand(ShowSelectedDeviceUiOnly);
			}
		}
		#endregion


		#region Properties
		/// <summary>
		/// Every set raises a notification and recomputes the tooltip, even when the value is
		/// unchanged. The setter does not update the selection manager, so callers must also write
		/// _dtmUiSelectionManager.ShowSelectedDeviceUiOnly.
		/// </summary>
		public bool IsShowSelectedDeviceUiOnly
		{
			get
			{
				return _isShowSelectedDeviceUiOnly;
			}
			set
			{
				_isShowSelectedDeviceUiOnly = value;
				NotifyPropertyChanged(_isShowSelectedDeviceUiOnlyArgs);
				UpdateCloseDocumentWindowsTooltip();
			}
		}

		/// <summary>
		/// Bound to the enabled state of the device-only toggle and written only by the constructor
		/// and OnWorkSpaceWindowsLayoutChanged.
		/// </summary>
		public bool IsShowSelectedDeviceUiOnlyEnabled
		{
			get
			{
				return _isShowSelectedDeviceUiOnlyEnabled;
			}
			set
			{
				_isShowSelectedDeviceUiOnlyEnabled = value;
				NotifyPropertyChanged(_isShowSelectedDeviceUiOnlyEnabledArgs);
			}
		}

		/// <summary>
		/// Set only by UpdateCloseDocumentWindowsTooltip.
		/// </summary>
		public string CloseDocumentWindowsTooltip
		{
			get
			{
				return _closeDocumentWindowsTooltip;
			}
			set
			{
				_closeDocumentWindowsTooltip = value;
				NotifyPropertyChanged(_closeDocuemtWindowsTooltipArgs);
			}
		}
		/// <summary>
		/// Read by AutoHideAllActiveWindow to choose between auto-hiding and docking every
		/// non-workspace tool window.
		/// </summary>
		public bool AutoHideAllWindow
		{
			get
			{
				return _autoHideAllWindow;
			}
			set
			{
				_autoHideAllWindow = value;
				NotifyPropertyChanged(_autoHideAllWindowArgs);
			}
		}
		public ICommand AutoHideAllWindowCommand { get; set; }
		/// <summary>
		/// Read by AutoHideActiveWindow as the requested state and rewritten by UpdateUiState from
		/// the window's actual DockingWindowState.
		/// </summary>
		public bool AutoHideWindow
		{
			get
			{
				return _autoHideWindow;
			}
			set
			{
				_autoHideWindow = value;
				NotifyPropertyChanged(_autoHideWindowArgs);
			}
		}
		public ICommand AutoHideWindowCommand { get; set; }
		/// <summary>
		/// True only when the active window is a docking window that reports CanAutoHideResolved,
		/// or, after a user activation, any docking window.
		/// </summary>
		public bool CanAutoHideWindow
		{
			get
			{
				return _canAutoHideWindow;
			}
			set
			{
				_canAutoHideWindow = value;
				NotifyPropertyChanged(_canAutoHideWindowArgs);
			}
		}
		public bool CanHideWindow
		{
			get
			{
				return _canHideWindow;
			}
			set
			{
				_canHideWindow = value;
				NotifyPropertyChanged(_canHideWindowArgs);
			}
		}
		public ICommand CascadeWindowCommand { get; set; }
		public ICommand CloseDockingWindowCommand { get; set; }
		public ICommand CloseAllDocumentsCommand { get; set; }

		public ICommand DockableWindowCommand { get;set; }
		public ICommand FloatingWindowCommand { get; set; }
		
		/// <summary>
		/// The save layout command
		/// </summary>
		public ICommand SaveLayoutCommand { get; set;}

		/// <summary>
		/// Read by HideActiveWindow, where true activates the window and false closes it.
		/// UpdateUiState rewrites it from IsOpen.
		/// </summary>
		public bool HideWindow
		{
			get
			{
				return _hideWindow;
			}
			set
			{
				_hideWindow = value;
				NotifyPropertyChanged(_hideWindowArgs);
			}
		}
		
		public ICommand ShowSelectedDeviceUiOnlyCommand { get; set; }

		public ICommand HideWindowCommand { get; set; }
		public ICommand ResetWindowLayoutCommand { get; set; }
		public ICommand ShowDeviceCatalogueViewCommand { get; set; }
		public ICommand ShowErrorLogViewCommand { get; set; }
		public ICommand ShowFdtMonitorViewCommand { get; set; }
		public ICommand ShowGeneralInfoViewCommand { get; set; }
		public ICommand ShowNetworkViewCommand { get; set; }
		public ICommand SwitchToTouchModeCommand { get; set; }
		public ICommand SwitchToMouseModeCommand { get; set; }
		/// <summary>
		/// Starts true in the constructor and is otherwise only changed through its setter.
		/// </summary>
		public bool TabMdi
		{
			get
			{
				return _tabMdi;
			}
			set
			{
				_tabMdi = value;
				NotifyPropertyChanged(_tabMdiArgs);
			}
		}
		public ICommand TabbedWindowCommand { get; set; }
		public ICommand TileHorizontallyWindowCommand { get; set; }
		public ICommand TileVerticallyWindowCommand { get; set; }

		/// <summary>
		/// The IncreaseWidth command
		/// </summary>
		public ICommand IncreaseWidthCommand { get; set; }

		/// <summary>
		/// The DecreaseWidth command
		/// </summary>
		public ICommand DecreaseWidthCommand { get; set; }

		/// <summary>
		/// The IncreaseHeight command
		/// </summary>
		public ICommand IncreaseHeightCommand { get; set; }

		/// <summary>
		/// The DecreaseHeight command
		/// </summary>
		public ICommand DecreaseHeightCommand { get; set; }

		#endregion

		#region Private methods
		/// <summary>
		/// Chooses between the two resource keys so the tooltip describes which branch
		/// OnCloseAllDocuments will take.
		/// </summary>
		private void UpdateCloseDocumentWindowsTooltip()
		{
			if (IsShowSelectedDeviceUiOnly)
			{
				CloseDocumentWindowsTooltip =
					_localizeService.GetLocalizedStringByKey(ResourceCategory.String,
						CloseAllCurrentDtmReleatedDocumentsTooltipKey);
			}
			else
			{
				CloseDocumentWindowsTooltip =
					_localizeService.GetLocalizedStringByKey(ResourceCategory.String, CloseAllDocumentsTooltipKey);
			}
		}

		/// <summary>
		/// Worked sequence with the flag on: a user-triggered change captures true, forces the flag
		/// off and disables it. A later Application change then restores true and enables the
		/// toggle.
		/// </summary>
		private void OnWorkSpaceWindowsLayoutChanged(object sender, DocumentWindowLayoutChangedEventArgs e)
		{
			// When the flag is already on and the application changed the layout, there is nothing
			// to restore. Returning here also leaves _lastTriggerSource unchanged.
			if (IsShowSelectedDeviceUiOnly && e.ChangeWindowLayoutTriggerSource == ChangeWindowLayoutTriggerSource.Application)
			{
				return;
			}

			if (e.ChangeWindowLayoutTriggerSource != ChangeWindowLayoutTriggerSource.Application)
			{
				// The capture happens only when the source differs from the last one. Otherwise a
				// second event from the same source would store the false that the previous event
				// just set.
				if (e.ChangeWindowLayoutTriggerSource != _lastTriggerSource)
				{
					_showDtmUiOnly = IsShowSelectedDeviceUiOnly;
				}
				// Both the bound property and the selection manager are cleared so the view and
				// the stored setting agree.
				IsShowSelectedDeviceUiOnly = false;
				_dtmUiSelectionManager.ShowSelectedDeviceUiOnly = false;
				IsShowSelectedDeviceUiOnlyEnabled = false;
			}
			else
			{
				// The remembered value is pushed to both places, and the toggle is made usable
				// again.
				IsShowSelectedDeviceUiOnly = _showDtmUiOnly;
				_dtmUiSelectionManager.ShowSelectedDeviceUiOnly = _showDtmUiOnly;
				IsShowSelectedDeviceUiOnlyEnabled = true;
			}

			_lastTriggerSource = e.ChangeWindowLayoutTriggerSource;
		}

		/// <summary>
		/// The property is flipped first so the view and tooltip update, then the new value is
		/// copied into the selection manager.
		/// </summary>
		private void ShowSelectedDeviceUiOnly()
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(() =>
			{
				IsShowSelectedDeviceUiOnly = !IsShowSelectedDeviceUiOnly;
				_dtmUiSelectionManager.ShowSelectedDeviceUiOnly = IsShowSelectedDeviceUiOnly;
			});
		}

		/// <summary>
		/// Applies the AutoHideWindow request to the manager's active window. Only docking windows
		/// are auto-hidden or docked; with no active window nothing, not even the UI state, is
		/// refreshed.
		/// </summary>
		private void AutoHideActiveWindow()
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(
				() =>
				{
					var window = _windowsManagerService.ActiveWindow;
					if (window == null)
					{
						return;
					}

					// For a non-docking active window the flags are refreshed but the window is
					// left as is.
					if (_windowsManagerService.ActiveWindow.WindowType != WindowTypeEnum.Dockings)
					{
						UpdateUiState();
						return;
					}

					if (AutoHideWindow)
					{
						window.AutoHide();
					}
					else
					{
						// Docking alone does not give the window focus, so it is activated as
						// well.
						window.Dock();
						window.Activate();
					}

					UpdateUiState();
				});
		}

		/// <summary>
		/// Applies AutoHideAllWindow to every tool window the dock site reports, skipping those
		/// hosted inside a Workspace so document-area tool windows keep their placement.
		/// </summary>
		private void AutoHideAllActiveWindow()
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(() =>
			{
				if (AutoHideAllWindow)
				{
					foreach (var toolWindow in _windowsManagerService.DockSiteHelper.ToolWindows)
					{
						if (!IsWorkspaceWindow(toolWindow))
						{
							toolWindow.AutoHide();
						}
					}
				}
				else
				{
					foreach (var toolWindow in _windowsManagerService.DockSiteHelper.ToolWindows)
					{
						if (!IsWorkspaceWindow(toolWindow))
						{
							toolWindow.Dock();
						}
					}
				}

				UpdateUiState();
			});
		}

		/// <summary>
		/// HideWindow acts as the requested visibility: true activates the window and false closes
		/// it. A missing active window only refreshes the flags.
		/// </summary>
		private void HideActiveWindow()
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(() =>
			{
				if (_windowsManagerService.ActiveWindow == null)
				{
					UpdateUiState();
					return;
				}

				if (HideWindow)
				{
					_windowsManagerService.ActiveWindow.Activate();
				}
				else
				{
					_windowsManagerService.ActiveWindow.Close();
				}

				UpdateUiState();
			});
		}

		/// <summary>
		/// Climbs the visual parents from ParentContainer until a Workspace or the root is reached.
		/// For example, the chain container, split, Workspace returns true, while a chain ending in
		/// null returns false.
		/// </summary>
		private bool IsWorkspaceWindow(ToolWindow toolWindow)
		{
			DependencyObject parent = toolWindow.ParentContainer;

			while (parent != null && !(parent is Workspace))
			{
				parent = TreeHelper.GetParentObject(parent);
			}

			return parent != null;
		}

		/// <summary>
		/// Only user-triggered activations update the cache and flags. Activations raised by code
		/// leave _activeWindow and the buttons unchanged.
		/// </summary>
		private void OnActiveWindowChanged(object sender, DockingWindowPropertyChangedEventArgs e)
		{
			if (e.ActiveWindowSource != ActiveWindowTriggerSource.User)
			{
				return;
			}

			// Remove focus to avoid disabled -> enabled repain
			if (_windowsManagerService.ActiveWindow == null)
			{
				// When nothing is active, _activeWindow keeps its previous value, so the resize
				// commands still target the last window the user activated.
				CanHideWindow = false;
				CanAutoHideWindow = false;
				return;
			}

			_activeWindow = _windowsManagerService.ActiveWindow;
			// Hiding and auto-hiding are offered only for docking windows; for other window types
			// both flags turn false.
			CanHideWindow = _windowsManagerService.ActiveWindow.WindowType == WindowTypeEnum.Dockings;
			CanAutoHideWindow = _windowsManagerService.ActiveWindow.WindowType == WindowTypeEnum.Dockings;
			UpdateUiState();
		}

		/// <summary>
		/// The parameter is ignored because AutoHideAllWindow, set through binding, carries the
		/// requested state.
		/// </summary>
		private void OnAutoHideAllWindow(CheckableCommandParameter parameter)
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(AutoHideAllActiveWindow);
		}
		
		private void OnAutoHideWindow(CheckableCommandParameter parameter)
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(AutoHideActiveWindow);
		}
		
		private void OnCascadeWindow(object obj)
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(_windowsManagerService.CascadeWindow);
		}

		/// <summary>
		/// Nothing happens without an active project node, even on the branch that closes all DTM
		/// UI windows.
		/// </summary>
		private void OnCloseAllDocuments(object obj)
		{
			if (_fdtProject.ActiveNode == null)
			{
				return;
			}

			// In device-only mode only windows tied to the active node's DtmId are closed;
			// otherwise every DTM UI window is closed.
			if (IsShowSelectedDeviceUiOnly)
			{
				_cursorStateService.ExecuteWithWaitingStateCursor(() => _windowsManagerService.CloseDeviceReleatedWindows(_fdtProject.ActiveNode.DtmId));
			}
			else
			{
				_cursorStateService.ExecuteWithWaitingStateCursor(() => _windowsManagerService.CloseAllDtmUiWindows());
			}
		}
		
		private void OnHideWindow(CheckableCommandParameter parameter)
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(HideActiveWindow);
		}

		/// <summary>
		/// After the visibility change, a checked state records the catalogue as the last clicked
		/// of the two panels. Unchecking leaves both LastClick flags unchanged.
		/// </summary>
		private void OnShowDeviceCatalogueView(CheckableCommandParameter parameter)
		{
			SetToolWindowVisibility(parameter.IsChecked, _windowsManagerService.DeviceCatalogToolWindow);
			if (parameter.IsChecked != null)
			{
				if (parameter.IsChecked.Value)
				{
					_windowsManagerService.LastClickDeviceCatalogue = true;
					_windowsManagerService.LastClickGeneralInfo = false;
				}
			}
		}
		
		private void OnShowErrorLogView(CheckableCommandParameter parameter)
		{
			SetToolWindowVisibility(parameter.IsChecked, _windowsManagerService.ErrorLogToolWindow);
		}

		private void OnShowFdtMonitorView(CheckableCommandParameter parameter)
		{
			SetToolWindowVisibility(parameter.IsChecked, _windowsManagerService.MonitorToolWindow);
		}

		/// <summary>
		/// The mirror of OnShowDeviceCatalogueView: a checked state marks general info as the last
		/// clicked panel and clears the catalogue flag.
		/// </summary>
		private void OnShowGeneralInfoView(CheckableCommandParameter parameter)
		{
			SetToolWindowVisibility(parameter.IsChecked, _windowsManagerService.GeneralInfoToolWindow);
			if (parameter.IsChecked != null)
			{
				if (parameter.IsChecked.Value)
				{
					_windowsManagerService.LastClickDeviceCatalogue = false;
					_windowsManagerService.LastClickGeneralInfo = true;
				}
			}
		}

		private void OnShowNetworkView(CheckableCommandParameter parameter)
		{
			SetToolWindowVisibility(parameter.IsChecked, _windowsManagerService.NetWorkToolWindow);
		}

		/// <summary>
		/// The mode check makes the command a no-op when touch mode is already active.
		/// </summary>
		private void SwitchToTouchMode()
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(() =>
			{
				if (_touchMouseController.CurrentMode.IsMouseMode)
				{
					_touchMouseController.SwitchToTouchMode();
				}
			});
		}

		/// <summary>
		/// The mode check makes the command a no-op when mouse mode is already active.
		/// </summary>
		private void SwitchToMouseMode()
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(() =>
			{
				if (_touchMouseController.CurrentMode.IsTouchMode)
				{
					_touchMouseController.SwitchToMouseMode();
				}
			});
		}

		/// <summary>
		/// A null IsChecked (indeterminate toggle) returns before UpdateUiState, so nothing
		/// changes. True activates the tool window and false closes it.
		/// </summary>
		private void SetToolWindowVisibility(bool? isChecked, IToolWindow toolWindow)
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(() =>
			{
				if (isChecked == null)
				{
					return;
				}

				if (isChecked.Value)
				{
					toolWindow.Activate();
				}
				else
				{
					toolWindow.Close();
				}

				UpdateUiState();
			});
		}

		private void TileHorizontallyWindow(object obj)
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(_windowsManagerService.TileWindowHorizontally);
		}

		private void TileVerticallyWindow(object obj)
		{
			_cursorStateService.ExecuteWithWaitingStateCursor(_windowsManagerService.TileWindowVertically);
		}

		/// <summary>
		/// Resynchronizes the bound flags with the manager's active window. A non-docking active
		/// window leaves all four flags at their previous values.
		/// </summary>
		private void UpdateUiState()
		{
			var window = _windowsManagerService.ActiveWindow;
			if (window == null)
			{
				CanHideWindow = false;
				CanAutoHideWindow = false;
				return;
			}

			if (window.WindowType == WindowTypeEnum.Dockings)
			{
				// These assignments feed back into the ribbon toggles, so HideActiveWindow and
				// AutoHideActiveWindow read the window's real state next time.
				HideWindow = window.IsOpen;
				CanHideWindow = true;
				CanAutoHideWindow = window.CanAutoHideResolved;
				AutoHideWindow = window.State == DockingWindowState.AutoHide;
			}
		}

		// Implementing ILayoutCommand
		private bool CanIncreaseWidth(object args)
		{
			// Both the cached window and its own capability check must allow the change; the same
			// pattern holds for the other three predicates.
			return _activeWindow != null && _activeWindow.CanIncreaseWidth();
		}

		// Implementing ILayoutCommand
		private void ExecuteIncreaseWidth(object obj)
		{
			if (_activeWindow != null)
			{
				// Each execution passes DeltaPixels, so three clicks request three steps of 20.
				_activeWindow.IncreaseWidth(DeltaPixels);
			}
		}

		// Implementing ILayoutCommand
		private bool CanDecreaseWidth(object args)
		{
			return _activeWindow != null && _activeWindow.CanDecreaseWidth();
		}

		// Implementing ILayoutCommand
		private void ExecuteDecreaseWidth(object obj)
		{
			if (_activeWindow != null)
			{
				_activeWindow.DecreaseWidth(DeltaPixels);
			}
		}

		// Implementing ILayoutCommand
		private bool CanIncreaseHeight(object args)
		{
			return _activeWindow != null && _activeWindow.CanIncreaseHeight();
		}

		// Implementing ILayoutCommand
		private void ExecuteIncreaseHeight(object obj)
		{
			if (_activeWindow != null)
			{
				_activeWindow.IncreaseHeight(DeltaPixels);
			}
		}

		// Implementing ILayoutCommand
		private bool CanDecreaseHeight(object args)
		{
			return _activeWindow != null && _activeWindow.CanDecreaseHeight();
		}

		// Implementing ILayoutCommand
		private void ExecuteDecreaseHeight(object obj)
		{
			if (_activeWindow != null)
			{
				_activeWindow.DecreaseHeight(DeltaPixels);
			}
		}


		/// <summary>
		/// Called when confirm if the layout should be saved as new default layout.
		/// </summary>
		/// <param name="obj"></param>
		private void OnSaveLayout(object obj)
		{
			// Only a Yes answer stores the current layout; No or any other result leaves the
			// stored layout unchanged.
			string message = _localizeService.GetLocalizedStringByKey(ResourceCategory.String, "SaveLayout_Message_Text");

			if (_messageBoxService.Show(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question, DefaultButton.Button1) == MessageBoxResult.Yes)
			{
				_layoutController.StoreLayout();
			}
		}

		/// <summary>
		/// Resets the window layout.
		/// </summary>
		/// <param name="obj"></param>
		private void OnResetLayout(object obj)
		{
			// Only a Yes answer resets the layout through the layout controller.
			string message = _localizeService.GetLocalizedStringByKey(ResourceCategory.String, "ResetLayout_Message_Text");

			if (_messageBoxService.Show(message, MessageBoxButtons.YesNo, MessageBoxIcon.Question, DefaultButton.Button1) == MessageBoxResult.Yes)
			{
				_layoutController.ResetLayout();
			}
		}

		// Closes the docking window
		private void CloseDockingWindow(object obj)
		{
			// Closes the manager's current active window rather than the cached _activeWindow;
			// with none active it does nothing.
			_cursorStateService.ExecuteWithWaitingStateCursor(() => 
			{
				var window = _windowsManagerService.ActiveWindow;
				if (window == null)
				{
					return;
				}

				window.Close();
			});
		}

		// Determines wether the docking window my be closed
		private bool CanCloseDockingWindow(object args)
		{
			// Returns false when no window is active or the active window is auto-hidden, so the
			// close command cannot run on an auto-hidden window.
			var window = _windowsManagerService.ActiveWindow;
			if (window == null)
			{
				return false;
			}

			if (window.State == DockingWindowState.AutoHide)
			{
				return false;
			}

			return true;
		}
		#endregion

	}
}
