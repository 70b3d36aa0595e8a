using System.Windows;
using MelmeNix.Application.Services;
using Cinch;
using MelmeNix.Application.Infrastructure.ViewModel;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// The ProgressBar window via MVVM.
    /// </summary>
    public class InlineProgressBarImp : IProgressBar
    {
        /// <summary>
        /// const filed define.
        /// </summary>
        private const int Max = 100;

        /// <summary>
        /// const filed define.
        /// </summary>
        private const int Min = 0;

        /// <summary>
        /// The ViewModel Instance field.
        /// </summary>
        private readonly InlineProgressBarViewModel _progressBarViewModel;

        /// <summary>
        /// The action which send progress status.
        /// </summary>
        private IProgressAction _progressAction;

        /// <summary>
        /// thr progress handler class.
        /// </summary>
        private ProgressHandler _handler;

        /// <summary>
        /// The marshal DI parameter.
        /// </summary>
        private readonly IMarshal _marshal;

        /// <summary>
        /// The application cursor state service.
        /// </summary>
        private readonly ICursorStateService _cursorStateService;

        /// <summary>
        /// Initializes a new instance of the <see cref="InlineProgressBarImp"/> class.
        /// </summary>
        /// <param name="marshal">The marshal DI parameter.</param>
        /// <param name="progressBarWindow">The progress bar window. </param>
        /// <param name="cursorStateService">The cursor state service.</param>
        public InlineProgressBarImp(IMarshal marshal, InlineProgressBarViewModel progressBarWindow, ICursorStateService cursorStateService)
        {
            _marshal = marshal;
            _progressBarViewModel = progressBarWindow;
            _cursorStateService = cursorStateService;
            // ShowProgressUi later overwrites this from the action.
            _progressBarViewModel.IsCancelable = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InlineProgressBarImp"/> class.
        /// </summary>
        /// <param name="progressBarViewModel">The progress bar view model.</param>
        public InlineProgressBarImp(InlineProgressBarViewModel progressBarViewModel)
        {
            _progressBarViewModel = progressBarViewModel;
        }

    /// <summary>
    /// An Initialization Method which can initialize the action object.
    /// </summary>
    /// <param name="action"> the action object. </param>
    public void Initialize(IProgressAction action)
        {
            _progressAction = action;
            // Initialize must run before ShowProgressUi, which reads both _progressAction and
            // _handler.
            _handler = new ProgressHandler(action);
            if (!_progressAction.IsCancelable)
            {
                _progressBarViewModel.IsCancelable = true;
            }
        }

        /// <summary>
        /// A method which can show the Progress User Interface.
        /// </summary>
        public void ShowProgressUi()
        {
            // Initialization
            _progressBarViewModel.ProgressBarVisibility = Visibility.Visible;
            // The cancel state follows the action at the moment the UI is shown.
            _progressBarViewModel.IsCancelable = _progressAction.IsCancelable;
            // Captured by the lambda. It stays false if StartWork throws, so the window is not
            // closed and the exception propagates after the cursor is restored.
            var hasWorkFinished = false;
         
            // Get new DelegateCommand instance.
            _progressBarViewModel.ClickCommand = new SimpleCommand<object, object>(CheckIsCancelable, ExecuteCancel);

            // Without a cursor service the work runs directly on the calling thread.
            if (_cursorStateService == null)
            {
                if (_handler.StartWork())
                {
                    _progressBarViewModel.CloseParentWindow();
                }

                return;
            }

            // The wait cursor covers the whole run, and ExecuteWithWaitingStateCursor restores it
            // even on failure.
            _cursorStateService.ExecuteWithWaitingStateCursor(() =>
            {
                try
                {
                    hasWorkFinished = _handler.StartWork();
                }
                finally
                {
                    if (hasWorkFinished)
                    {
                        // The parent window is closed through the UI thread.
                        _marshal.ToUiThread(() =>
                        {
                            _progressBarViewModel.CloseParentWindow();
                        });
                    }
                }
            });
        }

        /// <summary>
        /// This is Title property .
        /// </summary>
        public string Title
        {
            get
            {
                return _progressBarViewModel.Title;
            }

            set
            {
                _progressBarViewModel.Title = value;
            }
        }

        /// <summary>
        /// This is Value property .
        /// </summary>
        public int Value
        {
            get
            {
                return _progressBarViewModel.Value;
            }

            set
            {
                // Clamped to 0..100: 150 becomes 100, -5 becomes 0, and 42 is kept.
                var val = value;

                // handle overflow a boundary
                if (val > Max)
                {
                    val = Max;
                }

                // handle overflow a boundary
                if (val < Min)
                {
                    val = Min;
                }
                // The view model is updated through ToUiThread when a marshal is available. The getter reads it directly.
                if (_marshal == null)
                {
                    _progressBarViewModel.Value = val;
                    return;
                }

                _marshal.ToUiThread(() =>
                {
                    _progressBarViewModel.Value = val;
                });
               
            }
        }

        /// <summary>
        /// Sets the IndeterminateMode property which will initialize the ViewModel.
        /// </summary>
        /// <param name="isIndeterminate">the isIndeterminate flag.</param>
        public void SetIndeterminateMode(bool isIndeterminate)
        {
        }

        /// <summary>
        /// Sets the label value.
        /// </summary>
        /// <param name="val">The label value.</param>
        public void SetLabelValue(string val)
        {
        }

        /// <summary>
        /// A method which checks the status of the IsCancelable property.
        /// </summary>
        /// <param name="o">A parameter of the type object .</param>
        /// <returns> the IsCancelable. </returns>
        private bool CheckIsCancelable(object o)
        {
            // CanExecute for the cancel command follows the view model flag.
            return _progressBarViewModel.IsCancelable;
        }

        /// <summary>
        /// A method which can do Cancel.
        /// </summary>
        /// <param name="o"> A parameter of the type object. </param>
        private void ExecuteCancel(object o)
        {
            // Cancel before Initialize does nothing.
            if (_progressAction != null)
            {
                // Before the work has started, the button stays enabled and the action's Cancel is
                // not called.
                if (!_handler.ExecuteStarted)
                {
                    ReEnableCancel();
                    return;
                }

                // Only a successful Cancel disables the button and hides the bar. A false result
                // leaves both as they are, so the user can try again.
                if (_progressAction.Cancel())
                {
                    _progressBarViewModel.IsCancelable = false;
                    _progressBarViewModel.ProgressBarVisibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// A method to re enable cancel.
        /// </summary>
        private void ReEnableCancel()
        {
            _progressBarViewModel.IsCancelable = true;
        }
    }
}
