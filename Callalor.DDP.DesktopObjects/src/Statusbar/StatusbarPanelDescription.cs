namespace Callalor.DDP.DesktopObjects.Statusbar {

	/// <summary>
	/// Common base for status bar panel descriptions; it adds nothing to DesktopObject.
	/// </summary>
	public class StatusbarPanelDescription : DesktopObject {

		#region Constructors
		/// <summary>
		///		Constructs an instance of <see cref="StatusbarPanelDescription"/>.

		/// </summary>
		protected internal StatusbarPanelDescription () {
		}
		#endregion
	}
}
