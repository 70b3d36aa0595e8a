using System.ComponentModel.Composition;
using ActiproSoftware.Windows.Controls.Docking;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// ErrorLogFlashingController class response to add and remove the error log.
    /// </summary>
    [Export(typeof(IErrorLogFlashingController))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ErrorLogFlashingController : IErrorLogFlashingController
    {
        /// <summary>
        /// logEventEntry instance.
        /// </summary>
        private readonly ILogEventEntry _logEventEntry;

        /// <summary>
        /// My windowsManagerService instance.
        /// </summary>
        private readonly IWindowsManagerService _windowsManagerService;

        /// <summary>
        /// ErrorLogWindow instance.
        /// </summary>
        private IToolWindow _errorLogWindow;

        /// <summary>
        /// isContentVisible is or not.
        /// </summary>
        private bool _isContentVisible;

        /// <summary>
        /// The error log flashing state.
        /// </summary>
        private static readonly ErrorLogFlashingState _currentFlashingState = new ErrorLogFlashingState();

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorLogFlashingController" /> class.
        /// </summary>
        /// <param name="logEventEntry">The log event entry.</param>
        /// <param name="windowsManagerService">The windows manager service.</param>
        [ImportingConstructor]
        public ErrorLogFlashingController(ILogEventEntry logEventEntry, IWindowsManagerService windowsManagerService)
        {
            // Init and update
            _logEventEntry = logEventEntry;
            // Both subscriptions are made in the constructor and are never removed in this class.
            _logEventEntry.ErrorLogAdded += OnErrorLogAdded;

            // Init and update
            _windowsManagerService = windowsManagerService;
            _windowsManagerService.ActiveWindowChanged += OnActiveWindowChanged;

            // The state object is static and shared, so constructing a controller clears flashing
            // for every user of FlashingState.
            _currentFlashingState.IsFlashing = false;
        }

        /// <summary>
        /// Gets the current flashing state.
        /// </summary>
        /// <value>
        /// The flashing state.
        /// </value>
        public static IErrorLogFlashingState FlashingState
        {
            get
            {
                return _currentFlashingState;
            }
        }

        /// <summary>
        /// Gets the current flashing state.
        /// </summary>
        public IErrorLogFlashingState CurrentFlashingState
        {
            get
            {
                // Always the same static object as FlashingState.
                return State;
            }
        }

        /// <summary>
        /// Gets the error log flashing state.
        /// </summary>
        private ErrorLogFlashingState State
        {
            get
            {
                // The cast never yields null, because FlashingState always returns the static
                // ErrorLogFlashingState.
                return FlashingState as ErrorLogFlashingState;
            }
        }

        /// <summary>
        /// Flashes the error log view.
        /// </summary>
        public void FlashErrorLogView()
        {
            State.IsFlashing = true;
        }

        /// <summary>
        /// Stops the flash error log view.
        /// </summary>
        /// <param name="isContentVisible">if set to <c>true</c> the content is visible.</param>
        public void StopFlashErrorLogView(bool isContentVisible)
        {
            State.IsFlashing = false;
            // This visibility is kept only for later error logs on docked or floated windows. It
            // starts as false, so those windows flash until this method first reports visible
            // content.
            _isContentVisible = isContentVisible;
        }

        /// <summary>
        /// Handles active window changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnActiveWindowChanged(object sender, System.EventArgs e)
        {
            // The return value is ignored here. The only effect is clearing flashing when the
            // error log becomes the active window.
            NotFlashingWhenActive();
        }

        /// <summary>Handles error logged.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="LogEventArgs"/> instance containing the event data.</param>
        private void OnErrorLogAdded(object sender, LogEventArgs e)
        {
            _errorLogWindow = _windowsManagerService.ErrorLogToolWindow;

            // A closed error log is opened, auto-hidden at the bottom, and always set flashing,
            // whatever the active window is.
            if (!_errorLogWindow.IsOpen)
            {
                _errorLogWindow.ToolWindow.Open();  
                _errorLogWindow.ToolWindow.AutoHide(System.Windows.Controls.Dock.Bottom);
                State.IsFlashing = true;
                return;
            }

            // If the error log is the active window, flashing is cleared and nothing else is
            // checked.
            if (NotFlashingWhenActive())
            {
                return;
            }

            // Auto-hidden windows flash regardless of content visibility. Docked and floated
            // windows flash only when content was last reported hidden. In any other state the
            // flag stays as it was.
            if (_errorLogWindow.State == DockingWindowState.AutoHide)
            {
                State.IsFlashing = true;
            }

            if (_errorLogWindow.State == DockingWindowState.Docked && !_isContentVisible)
            {
                State.IsFlashing = true;
            }

            if (_errorLogWindow.State == DockingWindowState.Floated && !_isContentVisible)
            {
                State.IsFlashing = true;
            }
        }

        /// <summary>
        /// Not flashing when active.
        /// </summary>
        /// <returns>if the error log flashing state is active, it return true.</returns>
        private bool NotFlashingWhenActive()
        {
            IToolWindow window = _windowsManagerService.ActiveWindow;
            if (window == null)
            {
                // With no active window, the flashing flag is left unchanged.
                return false;
            }

            if (window.ToolWindowType == ToolWindowType.ErrorLog)
            {
                State.IsFlashing = false;
                return true;
            }

            return false;
        }
    }
}
