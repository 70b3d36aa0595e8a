/*
 * Declares status bar control panel handler signatures; IconChanged takes an object sender, the
 * hosted-control ones a DesktopObject.
 */
using System;

namespace Callalor.DDP.DesktopObjects.Statusbar
{
	public interface IStatusbarControlPanelEvents
	{
		void IconChanged(object sender, EventArgs args);
		/// <summary>
		/// These four match IWindowEvents in names and DesktopObject-sender signatures.
		/// </summary>
		void BeforeHostedControlCreateEvent(DesktopObject sender, System.EventArgs args);
		void HostedControlCreatedEvent(DesktopObject sender, System.EventArgs args);
		void BeforeHostedControlDestroyEvent(DesktopObject sender, System.EventArgs args);
		void HostedControlDestroyedEvent(DesktopObject sender, System.EventArgs args);
	}
}
