using System;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopFoundationLayer.FocusHook
{
	/// <summary>
	/// Arguments of the window got focus event: the info (key) of the window that got the focus.
	/// </summary>
	public class GotFocusEventArgs : EventArgs
	{
		private readonly string _info;

		public GotFocusEventArgs(string info)
		{
			_info = info;
		}

		/// <summary>The info of the window that got the focus.</summary>
		public string Info
		{
			get { return _info; }
		}
	}

	/// <summary>
	/// Arguments of the window lost focus event: the info (key) of the window that lost the focus.
	/// </summary>
	public class LostFocusEventArgs : EventArgs
	{
		private readonly string _info;

		public LostFocusEventArgs(string info)
		{
			_info = info;
		}

		/// <summary>The info of the window that lost the focus.</summary>
		public string Info
		{
			get { return _info; }
		}
	}
}
