using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// Interface for the DDP desktop application manager.
	/// </summary>
	public interface IDesktopApplicationManager
	{
		/// <summary>
		/// Loads the application of the given type from the given assembly
		/// with the given xml configuration.
		/// </summary>
        object LoadApplication(string assemblyName, string typename, string xmlConfiguration);
		/// <summary>
		/// The extra argument passes an active state reference on to the application being loaded.
		/// </summary>
		object LoadApplication(string assemblyName, string typename, string xmlConfiguration, string activeStateReference);

		/// <summary>
		/// Unloads the specified application.
		/// </summary>
		void UnloadApplication(object desktopApplication);

		/// <summary>
		/// List of currently running applications
		/// </summary>
		IApplicationList RunningApplications { get; }

		/// <summary>
		/// Returns bool that indicates if the application is running.
		/// </summary>
		bool IsApplicationRunning(string assembly, string type);

		/// <summary>
		/// Loading, unloading, actions and initialising are all reported here.
		/// </summary>
		DesktopApplicationManagerEvents Events
		{
			get;
		}
	}
}
