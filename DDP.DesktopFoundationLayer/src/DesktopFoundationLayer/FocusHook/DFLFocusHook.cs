using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.FrameWindow;

namespace Callalor.DDP.DesktopFoundationLayer.FocusHook
{
	/// <summary>
	/// Watches the focus of the desktop's windows. Each observed window is a control handle with
	/// an info text (the window's key); when the focus enters or leaves one of them, GotFocus or
	/// LostFocus is raised with that info. Windows can be observed before SetHook; events are raised
	/// only after it.
	/// </summary>
	public class DFLFocusHook : IDisposable
	{
		private readonly DFLFrameWindow _frameWindow;
		private readonly Dictionary<Control, string> _observedWindows = new Dictionary<Control, string>();
		private bool _hooked;
		private string _focusedWindowInfo;

		/// <summary>
		/// The handle of the control that had the focus last inside an observed window.
		/// </summary>
		public int lastActiveWindow;

		public event GotFocusEventHandler GotFocus;

		public event LostFocusEventHandler LostFocus;

		public DFLFocusHook(DFLFrameWindow frameWindow)
		{
			_frameWindow = frameWindow;
		}

		/// <summary>
		/// Observes the window with the handle; a handle of no Windows Forms control is ignored.
		/// </summary>
		public void AddObservedWindow(IntPtr handle, string info)
		{
			Control control = Control.FromHandle(handle);
			if (control == null)
			{
				return;
			}
			if (!_observedWindows.ContainsKey(control))
			{
				control.Enter += new EventHandler(ObservedWindow_Enter);
				control.Leave += new EventHandler(ObservedWindow_Leave);
			}
			_observedWindows[control] = info;
		}

		/// <summary>
		/// Keeps observing a window whose handle was created again.
		/// </summary>
		public void ReplaceObservedWindow(IntPtr oldHandle, IntPtr newHandle)
		{
			Control control = Control.FromHandle(newHandle);
			if (control != null && !_observedWindows.ContainsKey(control))
			{
				foreach (KeyValuePair<Control, string> observed in _observedWindows)
				{
					if (observed.Key.IsHandleCreated && observed.Key.Handle == oldHandle)
					{
						string info = observed.Value;
						RemoveObservedWindow(observed.Key);
						AddObservedWindow(newHandle, info);
						return;
					}
				}
			}
		}

		/// <summary>
		/// The info of the observed window that has the focus, or null.
		/// </summary>
		public string GetFocusedWindowInfo()
		{
			return _focusedWindowInfo;
		}

		/// <summary>
		/// Starts raising the focus events.
		/// </summary>
		public void SetHook()
		{
			_hooked = true;
		}

		public void Dispose()
		{
			_hooked = false;
			foreach (Control control in new List<Control>(_observedWindows.Keys))
			{
				RemoveObservedWindow(control);
			}
		}

		private void RemoveObservedWindow(Control control)
		{
			control.Enter -= new EventHandler(ObservedWindow_Enter);
			control.Leave -= new EventHandler(ObservedWindow_Leave);
			_observedWindows.Remove(control);
		}

		private void ObservedWindow_Enter(object sender, EventArgs args)
		{
			string info;
			if (!_hooked || !_observedWindows.TryGetValue((Control)sender, out info))
			{
				return;
			}
			_focusedWindowInfo = info;
			Control focused = FindFocusedControl((Control)sender);
			if (focused != null && focused.IsHandleCreated)
			{
				lastActiveWindow = focused.Handle.ToInt32();
			}
			if (GotFocus != null)
			{
				GotFocus(this, new GotFocusEventArgs(info));
			}
		}

		private void ObservedWindow_Leave(object sender, EventArgs args)
		{
			string info;
			if (!_hooked || !_observedWindows.TryGetValue((Control)sender, out info))
			{
				return;
			}
			if (_focusedWindowInfo == info)
			{
				_focusedWindowInfo = null;
			}
			if (LostFocus != null)
			{
				LostFocus(this, new LostFocusEventArgs(info));
			}
		}

		/// <summary>
		/// The innermost control holding the focus inside the window.
		/// </summary>
		private static Control FindFocusedControl(Control window)
		{
			Control focused = window;
			ContainerControl container = focused as ContainerControl;
			while (container != null && container.ActiveControl != null)
			{
				focused = container.ActiveControl;
				container = focused as ContainerControl;
			}
			return focused;
		}
	}
}
