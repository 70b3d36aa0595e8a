namespace Callalor.DDP.DesktopObjects.HostedControls {
	/// <summary>
	/// Namespace DesktopObjects.HostedControls dient der Beschreibung von Controls, 
	/// die in den Desktop eingebunden werden.
	///	
	///	Das Namespace enthält die Klassen
	///
	///		 HostedControlDescription
	///		 HostedUserControlDescription
	///		 HostedURIDescription
	///		 HostedCOMControlDescription
	///		 HostedControlDescriptionCollection
	///		 HostedControlDescriptionReference
	///</summary>
	public class NamespaceDoc {
		/// <summary>
		/// Carries only the namespace documentation; it holds no state.
		/// </summary>
		public NamespaceDoc() {
		}
	}
}
