/*
 * Wraps a raw window handle in the Windows Forms IWin32Window interface, so methods that take an
 * IWin32Window can accept a bare handle.
 */
using System;
using System.Windows.Forms;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation
{
	public class Win32WindowWrapper : IWin32Window
	{
		/// <summary>
		/// Stored exactly as given and never checked, changed or released here.
		/// </summary>
		private readonly IntPtr _handle;

		public Win32WindowWrapper(IntPtr handle)
		{
			_handle = handle;
		}

		#region IWin32Window Members

		public IntPtr Handle
		{
			get { return _handle; }
		}

		#endregion
	}
}
