using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.FoundationObjects.Services;
using Microsoft.Win32;

namespace Callalor.DDP.DesktopServices.ContextManager
{
	/// <summary>
	/// This interface defines the events sent by the ContextManager.
	/// </summary>
	public interface IContextManagerEvents
	{
		/// <summary>
		/// Fired by ContextManager when a new context is created.</summary>
		void ContextCreated(object sender, ContextCreatedEventArgs args);

		/// <summary>
		/// Fired by ContextManager when the state of a context changed.</summary>
		void ContextStateChanged(object sender, ContextStateChangedEventArgs args);
	}
}
