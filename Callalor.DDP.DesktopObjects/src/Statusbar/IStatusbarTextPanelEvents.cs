/*
 * Declares one font-change handler signature for status bar text panels.
 */
using System;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
	public interface IStatusbarTextPanelEvents
	{
		void FontChanged(object sender, EventArgs args);
	}
}
