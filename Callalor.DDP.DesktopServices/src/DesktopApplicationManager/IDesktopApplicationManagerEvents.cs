using Microsoft.Win32;

namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// This interface defines the events fired by the desktop application manager.
	/// </summary>
	public interface IDesktopApplicationManagerEvents
	{
		/// <summary>
		/// Fire before loading an application.
		/// </summary>
		void DesktopApplicationLoading(object sender, DesktopApplicationLoadingEventArgs args);
		
		/// <summary>
		/// Fire before unloading an application.
		/// </summary>
		void DesktopApplicationUnloading(object sender, DesktopApplicationUnLoadingEventArgs args);

		/// <summary>
		/// Fire after loading an application.
		/// </summary>
		void DesktopApplicationLoaded(object sender, DesktopApplicationLoadedEventArgs args);

		/// <summary>
		/// Fire after unloading an application.
		/// </summary>
		void DesktopApplicationUnLoaded(object sender, DesktopApplicationLoadedEventArgs args);

		/// <summary>
		/// Fire after actions are created.
		/// </summary>
		void DesktopApplicationActionsCreated(object sender, DesktopApplicationActionsCreatedEventArgs args);
		
		/// <summary>
		/// Fire after usercontrol as created.
		/// </summary>
		void DesktopApplicationUserControlCreated(object sender);

		/// <summary>
		/// Fire before Desktop Applications are loaded.
        /// </summary>
		void DesktopApplicationInitializing(object sender, DesktopApplicationInitializingEventArgs args);
	}
}
