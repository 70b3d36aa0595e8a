using System.Collections;

namespace Callalor.DDP.DesktopServices.DesktopApplicationManager
{
	/// <summary>
	/// This interface defines the contract for an ApplicationList object.
	/// An application list contains the list of applications running on the desktop.
	/// </summary>
	public interface IApplicationList : IEnumerable
	{
		int Count { get; }
		/// <summary>
		/// Items are returned as object; valid indices run from 0 to Count minus 1.
		/// </summary>
		object GetAt(int index);

		/// <summary>
		/// Returns an int rather than a bool, so callers must not treat the result as a flag.
		/// </summary>
		int Contains(string assembly, string type);
		/// <summary>
		/// Returns an array because several instances can share the same assembly and type.
		/// </summary>
		object [] GetByAssemblyAndType(string assembly, string type);
	}
}
