using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopObjects.Windows
{
	/// <summary>
	/// Documenation class for the DesktopObject dll's Windows namespace
	/// </summary>
	public class NamespaceDoc
	{
	}
}
