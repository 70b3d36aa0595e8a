using Callalor.DDP.DesktopObjects.Windows;
namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	/// <summary>
	/// This interface defines the methods and properties available from the
	/// document window list.
	/// </summary>
	public interface IDocumentWindowList
	{
		/// <summary>
		/// Indexed read access plus lookup by guid.
		/// </summary>
		int Count{get;}
		DocumentWindow GetAt(int index);
		DocumentWindow GetByGUID(string guid);
	}
}
