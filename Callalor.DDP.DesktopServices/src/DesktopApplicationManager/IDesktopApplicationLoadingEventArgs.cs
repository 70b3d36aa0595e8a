namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// These are the arguments of the desktop application loading event dispatched by
	/// the Desktop Application Manager.
	/// </summary>
	public interface IDesktopApplicationLoadingEventArgs
	{
		/// <summary>
		/// Together with TypeName, identifies the application about to be loaded.
		/// </summary>
		string AssemblyName
		{
			get;
		}

		string TypeName
		{
			get;
		}

		/// <summary>
		/// Setting this to true lets a handler stop the load before it happens.
		/// </summary>
		bool Cancel
		{
			get;
			set;
		}
	}
}
