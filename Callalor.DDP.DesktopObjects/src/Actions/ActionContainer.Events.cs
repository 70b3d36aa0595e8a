/*
 * Declares two delegate types and one interface of handler signatures, each taking a DesktopObject
 * sender and plain EventArgs.
 */
using System;

namespace Callalor.DDP.DesktopObjects.Actions
{
	public delegate void BarShownEventHandler(DesktopObject sender, System.EventArgs args);

	public delegate void BarHiddenEventHandler(DesktopObject sender, System.EventArgs args);

	/// <summary>
	/// IToolbarEvents repeats these five signatures and adds ToolbarPositionChanged.
	/// </summary>
	public interface IActionContainerEvents
	{
		void LocationChanged(DesktopObject sender, System.EventArgs args);

		void Resize(DesktopObject sender, System.EventArgs args);

		void BarShown(DesktopObject sender, System.EventArgs args);

		void BarHidden(DesktopObject sender, System.EventArgs args);

		void EnabledChanged(DesktopObject sender, System.EventArgs args);

	}
}
