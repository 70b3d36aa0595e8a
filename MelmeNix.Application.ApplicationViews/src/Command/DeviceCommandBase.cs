// ReSharper disable once CheckNamespace

using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

using ActiproSoftware.Windows.Controls.Ribbon.Controls;

using Cinch;

using Fdt;
using ApplicationId = Fdt.ApplicationId;
using Fdt.Dtm.Functions;

using Microsoft.Practices.Prism.Commands;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Application.ApplicationViews.Command
{
    /// <summary>
    /// Ties a device ribbon command to one DTM function selected by ApplicationId, and feeds a
    /// popup context menu for that function. The base class calls CanEnableCommand and
    /// UpdateFunctionId with an open DTM proxy; both route through FindExecutableFunctionItem,
    /// which caches its match in _executableFunction. ExecuteCommand later calls the finders with a
    /// null proxy, so it relies on that cached match rather than searching again. HasChildren is
    /// recomputed from the ribbon menu builder on the UI thread, drives change notification for
    /// bindings, and is reset to false when a delayed DTM open fails.
    /// </summary>
    public class DeviceCommandBase : OpenDtmNeededCommandBase, INotifyPropertyChanged
    {
        private readonly IEnvironmentWindowManager _baseAppEnvironmentGui;
        private readonly IProjectActiveNodeService _projectActiveNodeService;

        /// <summary>
        /// Last executable function found for ApplicationId; shared between the search and
        /// execution paths and kept across calls when no proxy is available to search.
        /// </summary>
        private ExecutableFunction _executableFunction;
        private bool _hasChildren;

        public DeviceCommandBase(
            IProjectService projectService,
            IEnvironmentWindowManager baseAppEnvironmentGui,
            IUserAccountService userAccountService,
            IProjectActiveNodeService projectActiveNodeService,
            IMarshal marshal) : base(projectService, userAccountService, projectActiveNodeService, marshal)
        {
            _baseAppEnvironmentGui = baseAppEnvironmentGui;
            _projectActiveNodeService = projectActiveNodeService;
            // The constructor subscribes to both services; Unregister removes only the DtmOpened
            // handler.
            _projectActiveNodeService.DtmOpened += OnOpened;

            PopupOpenedCommand = new DelegateCommand<PopupButton>(OnPopupOpenedCommand);

            _baseAppEnvironmentGui.OpenedWindowChanged += OnOpenedWindowChanged;
        }

        /// <summary>
        /// MEF sets imported properties after the constructor runs, so these must not be used from
        /// the constructor.
        /// </summary>
        [Import]
        public IDeviceFunctionStateService DeviceFunctionStateService { get; set; }

        [Import]
        public IDeviceRibbonMenuBuilder DeviceRibbonMenuBuilder { get; set; }

        public bool HasChildren
        {
            get
            {
                return _hasChildren;
            }

            set
            {
                _hasChildren = value;
                // Raises PropertyChanged with a cached args instance on every set, even if the
                // value did not change.
                NotifyPropertyChanged(_hasChildrenArgs);
            }
        }

        public ICommand PopupOpenedCommand { get; set; }

        protected ApplicationId ApplicationId { get; set; }
        protected int? FunctionId { get; set; }

        private void OnOpenedWindowChanged(object sender, EventArgs eventArgs)
        {
            // An opened or closed window can change IsDtmFunctionOpened, so command sources are
            // told to query CanExecute again.
            NotifyCanExecuteChanged();
        }

        public void Unregister()
        {
            _projectActiveNodeService.DtmOpened -= OnOpened;
        }

        protected override void UpdateFunctionId(IDTMProxy dtmProxy)
        {
            var functionItem = FindExecutableFunctionItem(dtmProxy);
            // Stored so CanExecute can ask whether this function is already open; null when the
            // DTM offers no matching function.
            FunctionId = functionItem != null ? functionItem.FunctionId : (int?)null;
        }

        public override bool CanExecute(object parameter)
        {
            // Stays executable while the function is open even if the base disables it, so
            // clicking can bring the open window forward.
            return IsCommandEnabled || DeviceFunctionStateService.IsDtmFunctionOpened(FunctionId);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It's ok.")]
        protected override bool CanEnableCommand(IDTMProxy dtmProxy)
        {
            // Cleared first so a proxy that cannot be searched yields null here instead of an
            // earlier match.
            _executableFunction = null;
            FunctionItem documentFunction = FindDocumentFunctionItem(dtmProxy);
            if (documentFunction == null)
            {
                documentFunction = FindExecutableFunctionItem(dtmProxy);
            }

            // A document function takes precedence; the executable one is only checked when no
            // document function exists.
            return DeviceFunctionStateService.GetFunctionItemState(dtmProxy, documentFunction, FunctionId);
        }

        protected override void ExecuteCommand(object parameter)
        {
            if (ProjectService == null)
            {
                return;
            }

            var projectNode = ProjectService.ActiveNode;
            if (projectNode == null)
            {
                return;
            }

            var listItem = projectNode.ListItem;
            // The null proxy means no search is done: the default document finder returns null,
            // and the executable finder returns the cached _executableFunction.
            if (FindDocumentFunctionItem(null) != null)
            {
                ExcuteDocumentFunction(listItem);
            }

            var executableFunction = FindExecutableFunctionItem(null);
            // When the function's window is already open, BringToFrontIfNeeded returns true and
            // the function is not run a second time.
            if (executableFunction != null &&
                _baseAppEnvironmentGui.BringToFrontIfNeeded(executableFunction, listItem.DTMID) == false)
            {
                ExcuteExecutableFunction(listItem);
            }
        }

        private void ExcuteExecutableFunction(IDTMListItem dtmListItem)
        {
            // Opens the DTM again to get a live proxy, searches it afresh, and runs the function
            // only if it is enabled; the proxy is disposed afterwards.
            using (var dtmProxy = ProjectActiveNodeService.OpenDtm(dtmListItem, false))
            {
                if (dtmProxy != null)
                {
                    var functionItem = FindExecutableFunctionItem(dtmProxy);
                    if (functionItem != null && functionItem.Enabled)
                    {
                        dtmProxy.ExecuteFunction(functionItem);
                    }
                }
            }
        }

        private void ExcuteDocumentFunction(IDTMListItem dtmListItem)
        {
            using (var dtmProxy = ProjectActiveNodeService.OpenDtm(dtmListItem, false))
            {
                if (dtmProxy != null)
                {
                    var functionItem = FindDocumentFunctionItem(dtmProxy);
                    if (functionItem != null && functionItem.Enabled)
                    {
                        dtmProxy.ExecuteFunction(functionItem);
                    }
                }
            }
        }

        /// <summary>
        /// Overridable key used to match ExecutableFunction.ApplicationId; the default is the
        /// ApplicationId property.
        /// </summary>
        protected virtual ApplicationId FindApplicationId()
        {
            return ApplicationId;
        }

        /// <summary>
        /// Returns null by default, so unless overridden only executable functions are found and
        /// run.
        /// </summary>
        protected virtual DocumentFunction FindDocumentFunctionItem(IDTMProxy dtmProxy)
        {
            return null;
        }

        protected virtual ExecutableFunction FindExecutableFunctionItem(IDTMProxy dtmProxy)
        {
            try
            {
                if (CanSearchFunctionItem(dtmProxy))
                {
                    _executableFunction = null;

                    // There is no break, so the last match wins: if items 2 and 5 both carry the
                    // wanted ApplicationId, item 5 is returned.
                    foreach (var functionItem in dtmProxy.DTMFunctions.FunctionItems)
                    {
                        var executableFunction = functionItem as ExecutableFunction;
                        if (executableFunction != null && executableFunction.ApplicationId.HasValue)
                        {
                            if (executableFunction.ApplicationId == FindApplicationId())
                            {
                                _executableFunction = executableFunction;
                            }
                        }
                    }
                }

                return _executableFunction;
            }
            catch (InvalidDTMStateException)
            {
                // If the DTM state becomes invalid mid-loop, whatever was matched so far is
                // returned, possibly null.
                return _executableFunction;
            }
        }

        protected override void UpdateChildrenState()
        {
            // Reads the active node and the menu builder on the UI thread, where HasChildren is
            // consumed by bindings.
            Marshal.AsyncToUiThread(() =>
            {
                if (ProjectService.ActiveNode == null)
                {
                    HasChildren = false;
                    return;
                }

                // The ApplicationId string is the menu key; ShowContextMenu looks up the same key.
                var menuItem = DeviceRibbonMenuBuilder.GetMenuItem(ApplicationId.ToString());
                HasChildren = menuItem != null && menuItem.HasChildren;
            });
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It's ok.")]
        private bool CanSearchFunctionItem(IDTMProxy dtmProxy)
        {
            try
            {
                // Reading DTMFunctions may throw on a DTM in a bad state, so any exception counts
                // as not searchable.
                return dtmProxy != null && dtmProxy.DTMFunctions != null && dtmProxy.DTMFunctions.FunctionItems != null;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            // Invoked without a null check because the event starts with an empty handler.
            PropertyChanged(this, args);
        }

        private void OnPopupOpenedCommand(PopupButton obj)
        {
            // Deferred to the UI thread because the menu is a WPF element built and opened there.
            Marshal.AsyncToUiThread(() => ShowContextMenu(obj));
        }

        private void ShowContextMenu(PopupButton popupButton)
        {
            if (popupButton == null)
            {
                return;
            }

            var item = DeviceRibbonMenuBuilder.GetMenuItem(ApplicationId.ToString());
            if (item == null)
            {
                return;
            }

            var menu = DeviceRibbonMenuBuilder.BuildContextMenu(item) as ContextMenu;
            if (menu == null)
            {
                return;
            }

            // An optional OEM font overrides the menu's default font; a missing resource leaves it
            // unchanged.
            var font = (FontFamily)OEMResourcesManager.Current.GetObject("ApplicationFontFamily");
            if (font != null)
            {
                menu.FontFamily = font;
            }

            // Marks the keyboard as the last input device before the menu opens and takes focus.
            SetKeyboardAsPrimaryInputDevice();
            popupButton.ContextMenu = menu;
            menu.PlacementTarget = popupButton;
            menu.Placement = PlacementMode.Bottom;
            menu.VerticalOffset = 5;
            // Placed under the button with a 5-unit gap; once closed, the button's ContextMenu is
            // cleared so it does not keep this menu.
            menu.IsOpen = true;
            menu.Closed += (a, b) => popupButton.ContextMenu = null;
            menu.Focus();
        }

        private void SetKeyboardAsPrimaryInputDevice()
        {
            // Uses reflection on WPF's non-public InputManager field holding the most recent input
            // device, then sets it to the primary keyboard on the current InputManager.
            var mostRecentInputDeviceField =
                typeof(InputManager).GetMember("_mostRecentInputDevice",
                                               MemberTypes.Field,
                                               BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static)[0] as FieldInfo;
            if (mostRecentInputDeviceField != null)
            {
                mostRecentInputDeviceField.SetValue(InputManager.Current, InputManager.Current.PrimaryKeyboardDevice);
            }
        }

        /// <summary>
        /// Initialised with an empty handler so raising the event never meets a null delegate.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (a, b) => { };
        private static readonly PropertyChangedEventArgs _hasChildrenArgs = ObservableHelper.CreateArgs<DeviceCommandBase>(x => x.HasChildren);

        private void OnOpened(object sender, DtmOpenedEventArgs e)
        {
            // A finished delayed open changes nothing here; only a failed one clears HasChildren,
            // and other results are ignored.
            if (e.DelayOpenResult == DtmDelayOpenResult.Finished)
            {
                return;
            }

            if (e.DelayOpenResult == DtmDelayOpenResult.Failed)
            {
                Marshal.AsyncToUiThread(() => { HasChildren = false; });
            }
        }
    }
}
