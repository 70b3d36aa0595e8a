/*
 * Holds the application-wide touch or mouse mode. A single static TouchMouseMode is shared by
 * every controller instance and seeded from the user settings when MEF creates the shared part.
 * Switching modes updates that object, which notifies bindings, then saves the choice to
 * IUserSettings and raises TouchModeChanged. Static size constants and paddings are exposed for
 * layout code.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.Infrastructure.Service
{
    [Export(typeof(ITouchMouseController))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TouchMouseController : ITouchMouseController
    {
        /// <summary>
        /// Sizes are in WPF device-independent units.
        /// </summary>
        public const Double TouchColumnHeaderHeight = 33;
        public const Double TouchRowHeight = 30;
        public const Double TouchButtonHeight = 27;
        public const Double TouchSplitterWidth = 5;
        public const Double TouchGroupHeight = 122;
        public const Double MouseGroupHeight = 100;
        public const Double TouchStackPanelWidth = 160;
        private static readonly Thickness _touchWindowTitlePadding = new Thickness(15, 8, 15, 8);
        private static readonly Thickness _touchButtonPadding = new Thickness(15, 0, 15, 0);
        private static readonly Thickness _touchButtonMargin = new Thickness(0, 1, 0, 1);
        /// <summary>
        /// Static, so every controller and every reader of TouchMouseMode share one mode object.
        /// </summary>
        private static readonly TouchMouseMode _touchMouseMode = new TouchMouseMode();
        private readonly IUserSettings _userSettings;

        [ImportingConstructor]
        public TouchMouseController(IUserSettings userSettings)
        {
            _userSettings = userSettings;
            // Restores the persisted mode at startup; the assignment raises change notifications
            // for both mode properties.
            Mode.IsTouchMode = _userSettings.IsTouchMode;
        }

        public static Thickness TouchWindowTitlePadding
        {
            get { return _touchWindowTitlePadding; }
        }

        public static Thickness TouchButtonPadding
        {
            get { return _touchButtonPadding; }
        }

        public static Thickness TouchButtonMargin
        {
            get { return _touchButtonMargin; }
        }

        public static ITouchMouseMode TouchMouseMode
        {
            get { return _touchMouseMode; }
        }

        public event EventHandler TouchModeChanged = (a, d) => { };

        public ITouchMouseMode CurrentMode
        {
            get { return Mode; }
        }

        private TouchMouseMode Mode
        {
            // Casts the interface back to the concrete type to reach its setters; the cast
            // succeeds because the field is created as a TouchMouseMode.
            get { return TouchMouseMode as TouchMouseMode; }
        }

        public void SwitchToMouseMode()
        {
            // Order: update the shared mode, persist the choice, then notify TouchModeChanged
            // listeners.
            Mode.IsMouseMode = true;
            _userSettings.IsTouchMode = false;
            _userSettings.Save();
            TouchModeChanged(this, EventArgs.Empty);
        }

        public void SwitchToTouchMode()
        {
            Mode.IsTouchMode = true;
            _userSettings.IsTouchMode = true;
            _userSettings.Save();
            TouchModeChanged(this, EventArgs.Empty);
        }
    }
}
