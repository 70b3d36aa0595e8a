/*
 * Switches the application between expert and standard views. It sets which ribbon tabs are
 * visible and which ribbon style is applied. It then copies the chosen mode into the
 * infrastructure's static ViewMode so bindings can follow it. Each switch first moves onto the UI
 * dispatcher and returns early when that mode is already current. If there is no ribbon accessor
 * or ribbon, the ribbon is left unchanged, but the mode is still stored and announced.
 */
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.RibbonView;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Markup;

namespace SensorStudio2.Services.ViewMode
{
    using MelmeNix.Application.Services;
    using CommonServiceLocator;
    using System.Windows;
    using SensorStudio2.Interfaces.ViewMode;
    /// <summary>
    /// Exported under both interfaces as one shared instance, so both contracts see the same
    /// _currentMode.
    /// </summary>
    [Export(typeof(IViewModeController))]
    [Export(typeof(MelmeNix.Application.Infrastructure.Service.IViewModeController))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ViewModeController : IViewModeController, MelmeNix.Application.Infrastructure.Service.IViewModeController
    {
        /// <summary>
        /// Raised after each switch. Nothing the program creates receives it: its one listener, 083's
        /// LayoutSettingsManager, is created by nothing.
        /// </summary>
        public event System.EventHandler ViewModeChanged;

        private readonly ILayoutController _layoutController;

        private ReadOnlyDictionary<string, string> _expertViewLayout;
        /// <summary>
        /// Last mode applied by a switch; it starts at the enum's default value until the first
        /// switch.
        /// </summary>
        private ViewModes _currentMode;

        [ImportingConstructor]
        public ViewModeController(ILayoutController layoutController)
        {
            _layoutController = layoutController;
        }

        public ViewModes CurrentMode => _currentMode;

        /// <summary>
        /// The observable mode the infrastructure's bindings and layout settings read.
        /// </summary>
        MelmeNix.Application.Infrastructure.Service.IViewMode MelmeNix.Application.Infrastructure.Service.IViewModeController.CurrentMode
            => MelmeNix.Application.Infrastructure.Service.ViewModeController.ViewMode;

        /// <summary>
        /// Every value other than Standard, including unknown ones, leads to expert mode.
        /// </summary>
        public void Initialize(ViewModes viewMode)
        {
            switch (viewMode)
            {
                case ViewModes.Standard:
                    SwitchToStandardMode();
                    break;
                default:
                    SwitchToExpertMode();
                    break;
            }
        }

        public void SwitchToExpertMode()
        {
            // Invoke is synchronous, so a background caller blocks until the switch finishes on
            // the UI thread, where this check then passes.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() => SwitchToExpertMode());
                return;
            }
            // Returning here means a repeated switch raises no event and does not reapply tab
            // visibility.
            if (_currentMode == ViewModes.Expert)
                return;

            // Ribbon
            var ribbonAccessor = ServiceLocator.Current.GetInstance<IRibbonAccessor>();
            ribbonAccessor?.ShowContextualRibbonTabGroups();
            var ribbon = ribbonAccessor?.Ribbon;
            if (ribbon != null)
            {
                foreach (var rt in ribbon.Tabs)
                {
                    // In expert mode every tab is visible except the action tab.
                    if (rt.Name == Constants.ActionTab)
                    {
                        rt.Visible = false;
                    }
                    else
                    {
                        rt.Visible = true;
                    }
                }
                // Undoes the custom style that standard mode applies.
                ribbon.RestoreDefaultStyle();
            }
            _currentMode = ViewModes.Expert;
            OnViewModeChanged();
        }

        public void SwitchToStandardMode()
        {
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                Application.Current.Dispatcher.Invoke(() => SwitchToStandardMode());
                return;
            }
            // As in expert mode, a repeated request leaves the ribbon untouched and raises
            // nothing.
            if (_currentMode == ViewModes.Standard)
                return;

            // Ribbon
            var ribbonAccessor = ServiceLocator.Current.GetInstance<IRibbonAccessor>();
            ribbonAccessor?.HideContextualRibbonTabGroups();
            var ribbon = ribbonAccessor?.Ribbon;
            if (ribbon != null)
            {
                foreach (var rt in ribbon.Tabs)
                {
                    // In standard mode the action tab is the only visible tab.
                    if (rt.Name == Constants.ActionTab)
                    {
                        rt.Visible = true;
                    }
                    else
                    {
                        rt.Visible = false;
                    }
                }
                ribbon.SetCustomStyle(Constants.CustomRibbonStyle);
            }
            _currentMode = ViewModes.Standard;
            OnViewModeChanged();
        }

        /// <summary>
        /// The static mode is updated before the event is raised, so a handler that reads the
        /// infrastructure's mode already sees the new value.
        /// </summary>
        private void OnViewModeChanged()
        {
            MelmeNix.Application.Infrastructure.Service.ViewModeController.ViewMode.Mode = _currentMode;
            ViewModeChanged?.Invoke(this, System.EventArgs.Empty);
        }
    }
}
