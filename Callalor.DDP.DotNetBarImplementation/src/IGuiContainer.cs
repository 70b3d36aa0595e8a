namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// Base interface for top-level GUI objects, such as bars, menubars, comboboxes, status bars and others.
	/// </summary>
	internal interface IGuiContainer
	{
		/// <summary>
		/// Releases the references to all resources that are refering to action resources.
		/// </summary>
		void ReleaseRefs();

		/// <summary>
		/// Method, which is called, when the action bar customization starts
		/// </summary>
		void OnEnterCustomize();

		/// <summary>
		/// Method, which is called, when the action bar customization ends
		/// </summary>
		void OnExitCustomize();
	}
}
