/*
 * Defines the status bar event delegate and its argument class, which carries the affected
 * Statusbar as a settable Source that is null when the parameterless constructor is used.
 */
using System;
using Callalor.DDP.DesktopServices.StatusbarManager;
using Callalor.DDP.DesktopObjects.Statusbar;
using SCon = System.Console;

namespace Callalor.DDP.DesktopServices.StatusbarManager
{
	public delegate void StatusbarManagerEventHandler(object sender, StatusbarManagerEventArgs args);

	public class StatusbarManagerEventArgs:EventArgs
	{
		protected Statusbar _source =  null;

		public StatusbarManagerEventArgs():this(null)
		{}

		public StatusbarManagerEventArgs(Statusbar source)
		{
			_source = source;
		}

		public Statusbar Source
		{
			get { return _source; }
			set { _source = value; }
		}
	}
}
