namespace Callalor.DDP.DesktopObjects.Statusbar
{
	// An event to whom it may concern, where concern is assumed to be something more than the object firing this event.
	public delegate void StatusbarControlPanelDescriptionEventHandler(object sender, StatusbarControlPanelEventArgs args);
}
