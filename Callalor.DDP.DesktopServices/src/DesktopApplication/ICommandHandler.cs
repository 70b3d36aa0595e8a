namespace Callalor.DDP.DesktopServices.DesktopApplication
{
	/// <summary>
	/// Implemented by objects that can handle commands given by id.
	/// </summary>
	public interface ICommandHandler
	{
		/// <summary>
		/// The boolean result reports whether this handler dealt with the command id.
		/// </summary>
		bool InvokeCommand(string commandID, object commandArgs);
	}
}
