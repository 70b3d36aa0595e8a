/*
 * Wraps one ProgressBarControl holding three bars and hosts it in a Form on demand. It implements
 * IProgressBar mostly by forwarding index-based calls to that control. Bar settings live in a
 * three-slot array; each is pushed to the control when set and all are pushed again when
 * HostControl runs. Closing is gated by _cancelClose: while it is true, a user close becomes a
 * cancel and is refused, and Close() clears it so the form really closes. Teardown is
 * UnregisterEvents then DestroyHandles, and afterwards most calls throw ControlDestroyedException.
 */
using Callalor.DDP.FoundationObjects;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.BaseUtils.NativeImplementation;

namespace Callalor.DDP.ProgressBar
{
	public class ProgressBarController : IProgressBar
	{
		/// <summary>
		/// One settings object per bar. Reads and writes lock on the array itself.
		/// </summary>
		private readonly BarProperties[] _progressBarProperties = new BarProperties[3];
		/// <summary>
		/// One worker object per bar, handed out by GetThread and stopped in UnregisterEvents.
		/// </summary>
		private readonly InternalThread[] _internalThread = new InternalThread[3];
		/// <summary>
		/// Guards reads of _control made through SynchedControl.
		/// </summary>
		private readonly object _synchObject = new object();
		
		/// <summary>
		/// Backing delegate for the explicit Cancelled event.
		/// </summary>
		private event EventHandler UserCancelled;
		private ProgressBarControl _control;
		private Form _form;
		/// <summary>
		/// True means a form close is refused and reported as a cancel. HostControl sets it and
		/// Close() clears it.
		/// </summary>
		private bool _cancelClose = true;

		/// <summary>
		/// The margins place the control inside the form and widen the form around it.
		/// </summary>
		private const int LEFT_BORDER = 10;
		private const int RIGHT_BORDER = 12;
		private const int TOP_BORDER = 10;

		/// <summary>
		/// Every slot is filled with defaults, so no bar or thread entry is null before the first
		/// call.
		/// </summary>
		public ProgressBarController(ProgressBarControlProperties properties)
		{
			for (int i = 0; i < 3; i++)
			{
				_progressBarProperties[i] = new BarProperties();
				_internalThread[i] = new InternalThread();
			}

			_control = new ProgressBarControl(properties);
			_control.CancelClicked += CancelClickedEventHandler;
		}

		/// <summary>
		/// Threads are stopped even when the control is already gone. A second call after
		/// DestroyHandles does only that.
		/// </summary>
		public void UnregisterEvents()
		{
			foreach (InternalThread thread in _internalThread)
			{
				thread.Stop();
			}

			if(_control == null)
			{
				return;
			}

			// Sets Cancel back to true before the cancel click handler is detached.
			_control.Cancel = true;
			_control.CancelClicked -= CancelClickedEventHandler;

			if (_form != null)
			{
				_form.Closing -= FormClosingEventHandler;
				_form.Closed -= FormClosedEventHandler;
			}
		}

		/// <summary>
		/// A null _control afterwards is the destroyed state that
		/// PossibleThrowControlDestroyedException checks for.
		/// </summary>
		public void DestroyHandles()
		{
			if (_control != null)
			{
				_control.DestroyAnimation();
				if (!_control.IsDisposed)
					_control.Dispose();
				_control = null;
			}
		}

		void IProgressBar.PerformBarStep(int barIndex)
		{
			PossibleThrowControlDestroyedException();
			// Reads through SynchedControl so the null check and the call use the same snapshot
			// under the lock.
			SynchedControl.IncrementBar(barIndex);
		}

		Control IProgressBar.GetControl()
		{
			// Does not throw: it returns null once DestroyHandles has run.
			return SynchedControl;
		}

		void IProgressBar.Close()
		{
			if (_form != null)
			{
				// Cleared before DoClose so the closing handler lets the form close instead of
				// cancelling.
				_cancelClose = false;
				
				if (_control != null)
				{
					if (!_control.IsDisposed)
						_control.DoClose();
				}
			}
		}

		void IProgressBar.HostControl(bool modal, bool onTop)
		{
			((IProgressBar) this).HostControl(modal, onTop, FormStartPosition.CenterParent, Point.Empty);
		}

		void IProgressBar.DisableCancel()
		{
			PossibleThrowControlDestroyedException();
			// Cancel false turns the cancel option off. HostControl and UnregisterEvents set it
			// back to true.
			_control.Cancel = false;
		}

		void IProgressBar.ReEnableCancel()
		{
			PossibleThrowControlDestroyedException();
			_control.Cancel = true;
			_control.IsCancelled = false;
		}

		bool IProgressBar.IsCancelled
		{
			get
			{
				PossibleThrowControlDestroyedException();
				return _control.IsCancelled;
			}
		}

		Color IProgressBar.GetBackgroundLabelColor(int index)
		{
			PossibleThrowControlDestroyedException();
			return SynchedControl.GetBackgroundColor(index);
		}

		void IProgressBar.SetBackgroundLabelColor(int index, Color color)
		{
			PossibleThrowControlDestroyedException();
			SynchedControl.SetBackgroundColor(index, color);
		}

		BarProperties IProgressBar.GetBarProperties(int index)
		{
			// Has no destroyed check, so stored settings stay readable after teardown.
			return SynchedProperties(index);
		}

		void IProgressBar.SetBarProperties(int index, BarProperties properties)
		{
			SetProperties(index, properties);
		}

		Color IProgressBar.GetForegroundLabelColor(int index)
		{
			PossibleThrowControlDestroyedException();
			return SynchedControl.GetForegroundColor(index);
		}

		void IProgressBar.SetForegroundLabelColor(int index, Color color)
		{
			PossibleThrowControlDestroyedException();
			SynchedControl.SetForegroundColor(index, color);
		}

		void IProgressBar.SetBarValue(int index, int val)
		{
			PossibleThrowControlDestroyedException();
			SynchedControl.SetMyBarValue(index, val);
		}

		void IProgressBar.SetBarText(int index, string text)
		{
			PossibleThrowControlDestroyedException();
			SynchedControl.SetBarText(index, text);
		}

		void IProgressBar.SetLabelValue(int index, string val)
		{
			PossibleThrowControlDestroyedException();
			SynchedControl.SetLabel(index, val);
		}

		void IProgressBar.SetTitle(string title)
		{
			PossibleThrowControlDestroyedException();
			SynchedControl.Title = title;
		}

		event EventHandler IProgressBar.Cancelled
		{
			add { UserCancelled += value; }
			remove { UserCancelled -= value; }
		}

		void IProgressBar.HostControl(bool modal, bool onTop, FormStartPosition startPosition, Point location)
		{
			PossibleThrowControlDestroyedException();
			// The parent is the desktop frame's window. It stays null when the service is absent
			// or the handle is not a WinForms Form.
			var desktopManagerService = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			Form parentForm = null;
			if (desktopManagerService != null)
			{
				parentForm = Control.FromHandle(desktopManagerService.Hwnd) as Form;
			}

			// Initialize the properties.
			for (int j = 0; j < 3; j++)
			{
				// Null slots come from SetBarProperties(null) and are replaced with defaults
				// before Config reads the array.
				if (_progressBarProperties[j] == null)
				{
					_progressBarProperties[j] = new BarProperties();
				}
			}

			_control.Config(_progressBarProperties);
			_control.Cancel = true;
			_cancelClose = true;

			// The same form is reused across calls until it has been disposed.
			if (_form == null || _form.IsDisposed)
			{
				_form = new Form();
			}

			_form.ShowInTaskbar = false;
			_form.Closing += FormClosingEventHandler;
			_form.Closed += FormClosedEventHandler;
			// Width adds both side margins and height adds the top margin plus 35. A 300x120
			// control gives a 322x165 form.
			_form.Size = new Size(_control.Size.Width + LEFT_BORDER + RIGHT_BORDER, _control.Size.Height + LEFT_BORDER + 35);
			_form.MaximizeBox = false;
			_form.FormBorderStyle = FormBorderStyle.FixedDialog;
			_form.Text = _control.Title;
			_control.Location = new Point(LEFT_BORDER, TOP_BORDER);
			// A nonzero location is applied first but is overridden when centring on a parent
			// below.
			if (location != Point.Empty)
			{
				_form.Location = location;
			}

			// Centring is done by hand. A parent 800x600 at (100,50) with a 322x165 form gives X =
			// 400-161+100 = 339 and Y = 300-82+50 = 268. Manual keeps that position.
			if (parentForm != null && startPosition == FormStartPosition.CenterParent)
			{
				var point = new Point(0, 0);
				point.X = (parentForm.Width/2) - (_form.Width/2);
				point.Y = (parentForm.Height/2) - (_form.Height/2);
				point.X = point.X + parentForm.Location.X;
				point.Y = point.Y + parentForm.Location.Y;
				_form.Location = point;
				_form.StartPosition = FormStartPosition.Manual;
			}
			else
			{
				// Without a parent form, or for any other start position, the caller's choice is
				// passed through.
				_form.StartPosition = startPosition;
			}
			
			if (modal)
			{
				_form.MinimizeBox = false;
			}

			if (!_form.Controls.Contains(_control))
			{	// Added to not duplicate the Controls.  This will happen the second time HostControl() is called - removed in FormClosedEventHandler()
				_form.Controls.Add(_control);
			}

			// Visible is set before showing, so the control appears with the form.
			_control.Visible = true;
			// Added to make the Progress Bar control as the topmost window if the Asyncronous call is on(onTop is true)
			_form.TopMost = onTop;
			// ShowDialog returns only after the form closes, while Show returns immediately with
			// the parent as owner.
			if (modal)
			{
				_form.ShowDialog(parentForm);
			}
			else
			{
				_form.Owner = parentForm;
				_form.Show();
			}
		}	

		IProgressBarThread IProgressBar.GetThread(int barIndex)
		{
			// The index is not checked: values outside 0 to 2 throw IndexOutOfRangeException.
			return _internalThread[barIndex];
		}

		#region Obsolete

		/// <summary>
		/// Every numbered legacy member delegates to its index-based version with the number minus
		/// one.
		/// </summary>
		void IProgressBar.PerformBar1Step()
		{
			((IProgressBar) this).PerformBarStep(0);
		}

		void IProgressBar.PerformBar2Step()
		{
			((IProgressBar) this).PerformBarStep(1);
		}

		void IProgressBar.PerformBar3Step()
		{
			((IProgressBar) this).PerformBarStep(2);
		}


		Color IProgressBar.GetBackgroundLabel1()
		{
			return ((IProgressBar) this).GetBackgroundLabelColor(0);
		}

		Color IProgressBar.GetBackgroundLabel2()
		{
			return ((IProgressBar) this).GetBackgroundLabelColor(1);
		}

		Color IProgressBar.GetBackgroundLabel3()
		{
			return ((IProgressBar) this).GetBackgroundLabelColor(2);
		}

		void IProgressBar.SetBackgroundLabel1(Color color)
		{
			((IProgressBar) this).SetBackgroundLabelColor(0, color);
		}

		void IProgressBar.SetBackgroundLabel2(Color color)
		{
			((IProgressBar) this).SetBackgroundLabelColor(1, color);
		}

		void IProgressBar.SetBackgroundLabel3(Color color)
		{
			((IProgressBar) this).SetBackgroundLabelColor(2, color);
		}
		
		BarProperties IProgressBar.GetBar1Properties()
		{
			return ((IProgressBar) this).GetBarProperties(0);
		}

		BarProperties IProgressBar.GetBar2Properties()
		{
			return ((IProgressBar) this).GetBarProperties(1);
		}

		BarProperties IProgressBar.GetBar3Properties()
		{
			return ((IProgressBar) this).GetBarProperties(2);
		}

		void IProgressBar.SetBar1Properties(BarProperties properties)
		{
			((IProgressBar) this).SetBarProperties(0, properties);
		}

		void IProgressBar.SetBar2Properties(BarProperties properties)
		{
			((IProgressBar) this).SetBarProperties(1, properties);
		}

		void IProgressBar.SetBar3Properties(BarProperties properties)
		{
			((IProgressBar) this).SetBarProperties(2, properties);
		}
		
		Color IProgressBar.GetForegroundLabel1()
		{
			return ((IProgressBar) this).GetForegroundLabelColor(0);
		}

		Color IProgressBar.GetForegroundLabel2()
		{
			return ((IProgressBar) this).GetForegroundLabelColor(1);
		}

		Color IProgressBar.GetForegroundLabel3()
		{
			return ((IProgressBar) this).GetForegroundLabelColor(2);
		}

		void IProgressBar.SetForegroundLabel1(Color color)
		{
			((IProgressBar) this).SetForegroundLabelColor(0, color);
		}

		void IProgressBar.SetForegroundLabel2(Color color)
		{
			((IProgressBar) this).SetForegroundLabelColor(1, color);
		}

		void IProgressBar.SetForegroundLabel3(Color color)
		{
			((IProgressBar) this).SetForegroundLabelColor(2, color);
		}


		void IProgressBar.SetBar1Value(int val)
		{
			((IProgressBar) this).SetBarValue(0, val);
		}

		void IProgressBar.SetBar2Value(int val)
		{
			((IProgressBar) this).SetBarValue(1, val);
		}

		void IProgressBar.SetBar3Value(int val)
		{
			((IProgressBar) this).SetBarValue(2, val);
		}

		void IProgressBar.SetBar1Text(string text)
		{
			((IProgressBar) this).SetBarText(0, text);
		}

		void IProgressBar.SetBar2Text(string text)
		{
			((IProgressBar) this).SetBarText(1, text);
		}

		void IProgressBar.SetBar3Text(string text)
		{
			((IProgressBar) this).SetBarText(2, text);
		}

		void IProgressBar.SetLabel1Value(string val)
		{
			((IProgressBar) this).SetLabelValue(0, val);
		}

		void IProgressBar.SetLabel2Value(string val)
		{
			((IProgressBar) this).SetLabelValue(1, val);
		}

		void IProgressBar.SetLabel3Value(string val)
		{
			((IProgressBar) this).SetLabelValue(2, val);
		}

		#endregion 

		private void FormClosingEventHandler(object sender, CancelEventArgs args)
		{
			// This implementation solves the problem with loosing focus in closing the ProgressBar.
			if (_form.Owner != null)
			{
				// Focus handling runs only for owned forms. It applies when the foreground window
				// is this form (modal case) or is another window of the same owner (modeless
				// case).
				var foreWndHandle = NativeAPI.GetForegroundWindow();
				if (foreWndHandle != IntPtr.Zero)
				{
					bool isCurWndOnTop = false;
					// in case modal form
					if (foreWndHandle == _form.Handle)
						isCurWndOnTop = true;
					// in case modeless form
					if (isCurWndOnTop || NativeAPI.GetWindow(foreWndHandle, (uint)GetWindowCommand.GW_OWNER) == _form.Owner.Handle)
					{
						// Focus is captured before BringToFront because activating the owner moves
						// it. It is restored only in the modeless case.
						var focus = NativeAPI.GetFocus();
							// store current focus. it's lost according to Window activation documentation in msdn.
						_form.Owner.BringToFront();
						if (focus != IntPtr.Zero && !isCurWndOnTop)
							NativeAPI.SetFocus(focus); //restore focus
					}
				}
			}
            
			// DoCancel runs only for closes that Close() did not start, and only while the control
			// still exists.
			if(_cancelClose && _control != null)
			{
				_control.DoCancel();
			}
			
			// True keeps the form open after a user close. Close() sets it false so the close goes
			// through.
			args.Cancel = _cancelClose;
		}

		private void FormClosedEventHandler(Object sender, EventArgs e)
		{
			// Emptying the form here lets HostControl add the same control again later.
			_form.Controls.Clear();
		}

		private void CancelClickedEventHandler(object sender, EventArgs args)
		{
			// Forwards the control's cancel click to Cancelled subscribers with this controller as
			// sender.
			if (UserCancelled != null)
				UserCancelled(this, EventArgs.Empty);
		}

		private void PossibleThrowControlDestroyedException()
		{
			// A null control is the destroyed state left by DestroyHandles.
			if (SynchedControl == null)
			{
				throw new ControlDestroyedException();
			}
		}

		private void SetProperties(int index, BarProperties property)
		{
			lock (_progressBarProperties)
			{
				// The slot is updated before the destroyed check, so the value is kept even when
				// the call then throws.
				_progressBarProperties[index] = property;
			}

			// Null settings are only stored. HostControl substitutes defaults for them later.
			if (property != null)
			{
				PossibleThrowControlDestroyedException();
				_control.SetProperties(index, property);
			}
		}

		private ProgressBarControl SynchedControl
		{
      get
      {
        ProgressBarControl controller;
        // Takes a snapshot of the reference so callers see one consistent value.
        lock (_synchObject)
          controller = _control;
        return controller;
      }
		}

		private BarProperties SynchedProperties(int index)
		{
      BarProperties result;
      // Out-of-range indices throw IndexOutOfRangeException from the array.
      lock (_progressBarProperties)
        result = _progressBarProperties[index];
      return result;
		}
	}
}
