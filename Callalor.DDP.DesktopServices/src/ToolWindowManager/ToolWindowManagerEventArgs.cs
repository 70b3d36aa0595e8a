using System;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopServices.ToolWindowManager
{
	/// <summary>
	/// Signature shared by every tool window manager event.
	/// </summary>
	public delegate void ToolWindowManagerEventHandler(object sender, ToolWindowManagerEventArgs args);

	/// <summary>
	/// This class encapsulates event arguments for the ToolWindow manager events.
	/// </summary>
	public class ToolWindowManagerEventArgs:EventArgs
	{
		/// <summary>
		/// Stores the toolWindow that is the source of the event.
		/// </summary>
		protected ToolWindow _source = null;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ToolWindowManagerEventArgs():this(null)
		{}

		/// <summary>
		/// Constructs the event args with the source toolWindow.
		/// </summary>
		public ToolWindowManagerEventArgs(ToolWindow source)
		{
			// A null source is accepted here, and the default constructor passes exactly that.
			_source = source;
		}

		/// <summary>
		/// Exposes the Source toolWindow as a stock .Net private data member property.
		/// </summary>
		public ToolWindow Source
		{
			get { return _source; }
			// Settable, so a handler can change the tool window that handlers called after it see.
			set { _source = value; }
		}
	}
}
