/*
 * Declares the visitor that DesktopObject.Iterate hands to its child list.
 */
namespace Callalor.DDP.DesktopObjects.Visitors
{
   	public interface IDesktopObjectVisitor
	{
		void Visit( DesktopObject desktopObject);
	}
}
