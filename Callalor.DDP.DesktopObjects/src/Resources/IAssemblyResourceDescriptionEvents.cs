using System;

namespace Callalor.DDP.DesktopObjects.Resources
{
	/// <summary>
	/// Events raised by the description of an assembly resource.
	/// </summary>
	public interface IAssemblyResourceDescriptionEvents
	{
		// Summary:
		//     The BaseNameChanged event occurs when the property BaseName has changed
		void BaseNameChanged( Object sender, EventArgs args);
		// Summary:
		//     The AssemblyChanged event occurs when the property Assembly has changed
		void AssemblyChanged( Object sender, EventArgs args);
	}
}
