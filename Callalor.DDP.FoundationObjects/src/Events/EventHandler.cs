using System.Security;

namespace Callalor.DDP.FoundationObjects.Events
{
	#region Event_Delegates

	/// <summary>
	/// Defines the pointer to the method for the EventManager.
	/// </summary>
	public delegate void EventManagerEventHandler(object sender, EventManagerEventArgs e);

	#endregion
}
