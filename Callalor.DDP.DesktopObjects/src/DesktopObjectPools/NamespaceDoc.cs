namespace Callalor.DDP.DesktopObjects.DesktopObjectPools 
{
	/// <summary>
	/// The Callalor.DDP.DesktopObjects namespace is the foundation of the
	/// Callalor Desktop Design Program DesktopObject Framework. It provides a basic 
	/// implementation of a desktop like manager script language.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The <b>Callalor.DDP.DesktopObjects</b> namespace provides the following functionality:
	/// </para>
	/// <list type="bullet">
	/// <item>
	/// <description>
	/// set up a universal foundation for desktop objects
	/// </description>
	/// </item>
	/// <item>
	/// <description>
	/// set up a universal host for desktop objects
	/// </description>
	/// </item>
	/// <item>
	/// <description>
	/// create your own desktopobjects pool class.
	/// </description>
	/// </item>
	/// <item>
	/// <description>
	/// create your own desktopobject class.
	/// </description>
	/// </item>
	/// </list>
	/// </remarks>
    public class NamespaceDoc
	{
	}
}
