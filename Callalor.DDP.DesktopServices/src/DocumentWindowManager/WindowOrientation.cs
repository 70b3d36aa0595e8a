/*
 * Two orientations, with horizontal as zero and so the default value.
 */
namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	public enum WindowOrientation
	{
		Horizonal	= 0,
		Vertical	= 1
	}
}
