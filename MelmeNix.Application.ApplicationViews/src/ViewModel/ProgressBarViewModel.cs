/*
 * Holds and updates the state of a progress window: a view model with a message, a percentage, an
 * indeterminate flag and an indicator visibility, each raising change notifications, and a
 * controller that binds a window to a new view model. The controller is exported per part as
 * IProgressBar and IProgressBarDialog and is set up through one of two Initialize overloads, with
 * either a progress action or a cancel callback. When the window loads, a one-shot timer runs the
 * action's work through Handler on the UI thread and closes the window if the work reports
 * completion. Values and messages are clamped and marshalled to the window's dispatcher. A cancel
 * request goes to the action or the callback; after an accepted action cancel, a 300 ms timer
 * polls until the action is done and then closes the window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Thread = System.Threading.Thread;
using MelmeNix.Application.Infrastructure.Utility;
using Cinch;
using MelmeNix.Application.ApplicationViews.ServiceInterface;
using System.Windows.Threading;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Services;
using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using Fdt.Frame.Ui;
using MelmeNix.Application.Infrastructure.Service;
using CommonServiceLocator;

namespace MelmeNix.Application.ApplicationViews.ViewModel {
	/// <summary>
	/// main view model class for progress bar UI
	/// </summary>
	public class ProgressBarViewModel : NotifyPropertyChangedBase {
		#region Event Args Declaration
		/// <summary>
		/// Each argument object is built once per type and reused, so every setter raises
		/// PropertyChanged with a cached instance naming its own property.
		/// </summary>
		private static readonly System.ComponentModel.PropertyChangedEventArgs _messageArgs = ObservableHelper.CreateArgs<ProgressBarViewModel>(x => x.Message);
		private static readonly System.ComponentModel.PropertyChangedEventArgs _valueArgs = ObservableHelper.CreateArgs<ProgressBarViewModel>(x => x.Value);
		private static readonly System.ComponentModel.PropertyChangedEventArgs _isIndeterminateArgs = ObservableHelper.CreateArgs<ProgressBarViewModel>(args => args.IsIndeterminate);
		private static readonly System.ComponentModel.PropertyChangedEventArgs _indicatorVisibilityArgs = ObservableHelper.CreateArgs<ProgressBarViewModel>(args => args.IndicatorVisibility);
		#endregion Event Args Declaration

		#region Commands

		/// <summary>
		/// Button for closing the progress bar window.
		/// </summary>
		public ICommand ClickCommand { get; set; }

		#endregion

		#region Fields

		private string _message;
		private int _value;
		private bool _isIndeterminate;
		private Visibility _indicatorVisibility;

		#endregion

		#region Public Properties

		/// <summary>
		/// Caption of the Progress Bar window
		/// </summary>
		public string Message {
			get {
				return this._message;
			}

			set {
				// Notifies only when the value actually changes, so assigning an equal value
				// raises no event.
				if (value != this._message) {
					this._message = value;
					NotifyPropertyChanged(_messageArgs);
				}
			}
		}

		/// <summary>
		/// Progress Bar window current percentage value between 0-100
		/// </summary>
		public int Value {
			get {
				return this._value;
			}

			set {
				if (value != this._value) {
					this._value = value;

					// Raising property changed event so that the 'View' updates itself(Progress Bar updates itself)
					NotifyPropertyChanged(_valueArgs);
				}
			}
		}

		/// <summary>
		/// Flag for indicating whether to show the indicator bar(for unknown progress bar)
		/// </summary>
		public bool IsIndeterminate {
			get {
				return this._isIndeterminate;
			}

			set {
				if (value != this._isIndeterminate) {
					// Visibility is updated before the flag is stored, so IndicatorVisibility's
					// notification is raised before IsIndeterminate's.
					this.SetIndicatorVisibility(value);
					this._isIndeterminate = value;
					NotifyPropertyChanged(_isIndeterminateArgs);
				}
			}
		}

		/// <summary>
		/// Used to hide the regular progress bar where indicator bar is shown
		/// </summary>
		public Visibility IndicatorVisibility {
			get {
				return this._indicatorVisibility;
			}

			set {
				if (value != this._indicatorVisibility) {
					this._indicatorVisibility = value;
					NotifyPropertyChanged(_indicatorVisibilityArgs);
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Set the visibility of 'IndicatorVisibility' property [used to show the indeterminate progress bar]
		/// </summary>
		/// <param name="isIndeterminate">True or False value to decide the Indicator Control visibility</param>
		private void SetIndicatorVisibility(bool isIndeterminate) {
			// Visibility is the inverse of the flag: true gives Collapsed, false gives Visible.
			if (isIndeterminate) {
				this.IndicatorVisibility = Visibility.Collapsed;
			} else {
				this.IndicatorVisibility = Visibility.Visible;
			}
		}
		#endregion
	}

	/// <summary>
	/// Implements IProgressBar. Controls a progress UI
	/// </summary>
	[PartCreationPolicy(CreationPolicy.NonShared)]
	[Export(typeof(IProgressBar))]
    [Export(typeof(IProgressBarDialog))]
	public sealed class ProgressBarImp : IProgressBarDialog, IProgressBar, IDisposable, IProgressUi {
		private const int Max = 100;
		private const int Min = 0;
		/// <summary>
		/// Passing this value to SetBarValue switches the view model to indeterminate mode.
		/// </summary>
		private const int Fdt2ProgressIndicatorIndeterminate = -1;
		/// <summary>
		/// Created in the constructor with a 1 ms interval and started in OnLoad; its handler stops
		/// it on the first tick, so it fires once per start.
		/// </summary>
		private readonly DispatcherTimer _syncTimer;
		/// <summary>
		/// Polls every 300 ms after an accepted cancel until the progress action reports IsDone.
		/// </summary>
		private readonly DispatcherTimer _cancelStateCheckTimer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(300)};

		/// <summary>
		/// Used only when no progress action was set, because OnCancelProgressBar checks the action
		/// first.
		/// </summary>
		private CancelEventHandler _cancelCallback;

		private IProgressAction _progressAction;
		private IMarshal _marshal;
		private int _value;
		private bool _isCancelable;
		private readonly ICursorStateService _cursorStateService;
		internal ProgressHandler Handler{get;set;}
	    private readonly string _cancellingMessage;
		/// <summary>
		/// Gets or sets a value indicating whether the cancel button is enabled
		/// </summary>
		internal bool IsCancelable {
			get {
				return _isCancelable;
			}

			// The stored flag also drives the close button's enabled state when the window exposes
			// a button; OnLoad applies it again once the window has loaded.
			set {
				_isCancelable = value;
				if (this.ProgressBarWindow.CloseButton != null) {
					this.ProgressBarWindow.CloseButton.IsEnabled = this._isCancelable;
				}
			}
		}

		[ImportingConstructor]
		public ProgressBarImp(IMarshal marshal, IProgressBarWindow progressBarWindow, ICursorStateService cursorStateService) {
			_marshal = marshal;
			_cursorStateService = cursorStateService;
			this.ProgressBarWindow = progressBarWindow;
			this.ProgressBarViewModel = new ProgressBarViewModel();
			this.ProgressBarWindow.DataContext = this.ProgressBarViewModel;
			this.ProgressBarWindow.Loaded += this.OnLoad;
			this.ProgressBarWindow.Closed += OnProgressBarWindowClosed;
			// CanExecute reads IsCancelable, so turning cancel off also turns the command off.
			this.ProgressBarViewModel.ClickCommand = new SimpleCommand<object, object>(this.CanCancel, this.OnCancelProgressBar);
			this.IsCancelable = true;
            // Localized text placed in the label once a cancel request is accepted.
            _cancellingMessage = ServiceLocator.Current.GetInstance<ILocalizeService>()
                                                       .GetLocalizedStringByKey(ResourceCategory.Window, "Progress_Text_Cancelling");
			//Create and set ticking event for our sync Timer
			this._syncTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(1) };
			this._syncTimer.Tick += this.OnTickSyncTimer;

			// Bind a parent window (to keep in view)
			if (System.Windows.Application.Current != null) {
				// The active window becomes the owner; with no active window the owner stays
				// unset.
				var owner = System.Windows.Application.Current.Windows.OfType<Window>().SingleOrDefault(x => x.IsActive);
				if (owner != null) {
					this.ProgressBarWindow.Owner = owner;
				}
			}
		}

		/// <summary>
		/// The click handler runs the same cancel path as the command, checked against CanCancel
		/// first.
		/// </summary>
		private void CloseButtonClick(object sender, RoutedEventArgs e) {
			if(CanCancel(null))
				this.OnCancelProgressBar(null);
		}

		/// <summary>
		/// Restores the cursor state changed in OnLoad and detaches the window's handlers from this
		/// instance.
		/// </summary>
		private void OnProgressBarWindowClosed(object sender, EventArgs e) {
			_cursorStateService.RestoreCursorState();
			if (this.ProgressBarWindow != null) {
				this.ProgressBarWindow.Loaded -= OnLoad;
				this.ProgressBarWindow.Closed -= OnProgressBarWindowClosed;
				if (this.ProgressBarWindow.CloseButton != null) {
					this.ProgressBarWindow.CloseButton.Click -= this.CloseButtonClick;
				}
			}
		}

		public FrameworkElement PreviousActiveControl {get;set;}

		/// <summary>
		/// Gets or sets progress window title
		/// </summary>
		public string Title {
			get {
				return this.ProgressBarWindow.Title;
			}

			set {
				this.ProgressBarWindow.Title = value;
			}
		}

		public int Value {
			get {
				return _value;
			}

			set {
				SetBarValue(value);
			}
		}

		internal ProgressBarViewModel ProgressBarViewModel { get; private set; }
		internal IProgressBarWindow ProgressBarWindow { get; private set; }

		/// <summary>
		/// Order matters: the sentinel is tested before clamping to Min. For example, 150 becomes
		/// 100 and is determinate; -1 turns on indeterminate mode and is then stored as 0; -5 is
		/// determinate and stored as 0.
		/// </summary>
		public void SetBarValue(int val) {
			if (val > Max) {
				val = Max;
			}
			if (val == Fdt2ProgressIndicatorIndeterminate) {
				if (!this.ProgressBarViewModel.IsIndeterminate) {
					this.ProgressBarViewModel.IsIndeterminate = true;
				}
			} else {
				if (this.ProgressBarViewModel.IsIndeterminate) {
					this.ProgressBarViewModel.IsIndeterminate = false;
				}
			}
			if (val < Min) {
				val = Min;
			}
			_value = val;
			// On the UI thread the view model is updated at once and DoEvents pumps pending
			// messages so the bar can repaint while work runs on that thread; from another thread
			// the update is posted without waiting. _value is set immediately in both cases.
			if (ProgressBarWindow.Dispatcher.CheckAccess()) {
				if (this.ProgressBarViewModel.Value != val) {
					this.ProgressBarViewModel.Value = val;
					System.Windows.Forms.Application.DoEvents();
				}
			} else {
				this.ProgressBarWindow.Dispatcher.BeginInvoke(new Action(() => this.ProgressBarViewModel.Value = val), DispatcherPriority.Normal);
			}
		}

		/// <summary>
		/// Closing is posted to the UI thread through _marshal, so Close and Dispose return without
		/// waiting for the window to close.
		/// </summary>
		private void Close() {
			if (this.ProgressBarWindow != null) {
				_marshal.AsyncToUiThread(
					() => {
						this.ProgressBarWindow.Close();

					});
			}
		}

		/// <summary>
		/// Shows the progress UI.
		/// </summary>
		public void ShowProgressUi() {
			// ShowDialog blocks and the work starts from OnLoad, so this returns only after the
			// window closes.
			this.ProgressBarWindow.ShowDialog();
		}

		public void Show() {
			this.ProgressBarWindow.Show();
		}

		/// <summary>
		/// Closes the UI.
		/// </summary>
		public void Dispose() {
			this.Close();
		}

		/// <summary>
		/// Initializes this instance with the specified progress object.
		/// </summary>
		/// <param name="action">The progress object to use.</param>
		public void Initialize(IProgressAction action) {
			// Handler wraps the action, and an action that cannot be cancelled turns cancel off
			// before the window is shown.
			if (action == null) {
				throw new ArgumentNullException("action");
			}
			_progressAction = action;
			Handler = new ProgressHandler(_progressAction);

			if (!_progressAction.IsCancelable) {
				this.DisableCancel();
			}
		}

		/// <summary>
		/// Initializes the progress UI with the specified callback.
		/// </summary>
		/// <param name="cancelCallback">The callback for when the cancel button is pressed.</param>
		/// <returns>This instance.</returns>
		public IProgressUi Initialize(CancelEventHandler cancelCallback) {
			// A null callback turns cancel off. Returning this lets the call be chained.
			_cancelCallback = cancelCallback;
			if (_cancelCallback == null) {
				this.DisableCancel();
			}
			return this;
		}

		/// <summary>
		/// Sets the message.
		/// </summary>
		/// <param name="val">The value.</param>
		public void SetLabelValue(string val) {
			// Without a dispatcher the message is dropped silently.
			if (ProgressBarWindow.Dispatcher == null) {
				return;
			}

			if (ProgressBarWindow.Dispatcher.CheckAccess()) {
				ProgressBarViewModel.Message = val;
			} else {
				ProgressBarWindow.Dispatcher.BeginInvoke(new Action(() => ProgressBarViewModel.Message = val), DispatcherPriority.Normal);
			}
		}

		/// <summary>
		/// Sets the indeterminate mode.
		/// </summary>
		/// <param name="isIndeterminate">if set to <c>true</c> the mode is indeterminate.</param>
		public void SetIndeterminateMode(bool isIndeterminate) {
			if (ProgressBarWindow.Dispatcher == null) {
				return;
			}

			// The early return compares on the calling thread; the cross-thread path uses Invoke,
			// so unlike the other setters the caller waits for the change.
			if (this.ProgressBarViewModel.IsIndeterminate == isIndeterminate) {
				return;
			}

			if (ProgressBarWindow.Dispatcher.CheckAccess()) {
				this.ProgressBarViewModel.IsIndeterminate = isIndeterminate;
			} else {
				ProgressBarWindow.Dispatcher.Invoke(new Action(() => this.ProgressBarViewModel.IsIndeterminate = isIndeterminate), DispatcherPriority.Normal);
			}
		}

		/// <summary>
		/// A null argument is ignored; a PercentComplete of -1 selects indeterminate mode through
		/// SetBarValue.
		/// </summary>
		public void UpdateProgress(Fdt.ProgressInfo progressInfo) {
			if (progressInfo != null) {
				SetBarValue(progressInfo.PercentComplete);
				SetLabelValue(progressInfo.Message);
			}
		}

		private void DisableCancel() {
			this.IsCancelable = false;
		}

		#region Event Handlers

		private bool CanCancel(object o) {
			return this.IsCancelable;
		}

		private void OnCancelProgressBar(object o) {
			if (_progressAction != null) {
			    // If the handler has not started executing, cancel stays enabled and nothing is
			    // cancelled.
			    if(!Handler.ExecuteStarted) {
			        ReEnableCancel();
			        return;
			    }
				// An accepted cancel turns the button off, shows the cancelling text and starts
				// polling; the window closes only once the action is done.
				if (_progressAction.Cancel()) {
					this.IsCancelable = false;
				    SetLabelValue(_cancellingMessage);

			        _cancelStateCheckTimer.Tick += CheckCancelState;
			        _cancelStateCheckTimer.Start();
				}
			} else if (_cancelCallback != null) {
				// The callback's result decides whether further cancels are turned off; the window
				// is not closed here.
				if (_cancelCallback()) {
					this.IsCancelable = false;
				}
			}
		}

	    private void CheckCancelState(object sender, EventArgs e)
	    {
	        if (!this._progressAction.IsDone)
	            return;
			// Unsubscribing and stopping before closing means Close is requested only once.
			this._cancelStateCheckTimer.Tick -= CheckCancelState;
			this._cancelStateCheckTimer.Stop();
            System.Windows.Application.Current.Dispatcher.Invoke(() => this.Close());
	    }

		private void OnLoad(object sender, EventArgs args) {
			// The button is wired only after load, and its enabled state is synced because
			// IsCancelable may have changed before the button could be reached.
			this.ProgressBarWindow.CloseButton.Click += this.CloseButtonClick;
			this.ProgressBarWindow.CloseButton.IsEnabled = this.IsCancelable;
			this._syncTimer.Start();
			_cursorStateService.SetCursorToNormalState();
		}


		private void OnTickSyncTimer(object sender, EventArgs args) {
			// Stopping first keeps the tick from firing again while StartWork runs. The finally
			// block closes the window only if StartWork returned true, so an exception leaves the
			// window open and propagates.
			this._syncTimer.Stop();
			if (_progressAction != null) {
				bool allDone = false;
				try {
					allDone = Handler.StartWork();
				} finally {
					if (allDone) {
						this.Close();
					}
				}
			}
		}

		/// <summary>
		/// Called when cancel is requested before the handler has started executing.
		/// </summary>
		private void ReEnableCancel() {
			this.IsCancelable = true;
		}
		#endregion
	}
}
