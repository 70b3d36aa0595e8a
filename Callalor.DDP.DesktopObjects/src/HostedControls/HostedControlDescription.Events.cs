using System;

namespace Callalor.DDP.DesktopObjects.HostedControls
{
   	/// <summary>
   	/// Events raised by the description of a hosted COM control.
   	/// </summary>
   	public interface IHostedCOMControlDescriptionEvents
	{
		// Summary:
		//     The ProgIDChanged event occurs when the property ProgID has changed
		void ProgIDChanged( Object sender, EventArgs args);
	}


	/// <summary>
	/// Events raised by the description of a hosted user control.
	/// </summary>
	public interface IHostedUserControlDescriptionEvents
	{
		// Summary:
		//     The AssemblyNameChanged event occurs when the property AssemblyName has changed
		void AssemblyNameChanged( Object sender, EventArgs args);
		// Summary:
		//     The HostedControlTypeNameChanged event occurs when the property TypeName has changed
		void ControlTypeNameChanged( Object sender, EventArgs args);
	}


	/// <summary>
	/// Events raised by the description of a hosted URI.
	/// </summary>
	public interface IHostedURIDescriptionEvents
	{
		/// <summary>
		/// Raised when the Uri of the description changes.
		/// </summary>
		void UriChanged( Object sender, EventArgs args);
	}
}
