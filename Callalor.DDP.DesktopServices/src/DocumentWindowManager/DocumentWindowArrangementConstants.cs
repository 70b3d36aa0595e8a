/*
 * Three arrangement styles; the ePDP_DOCHOST names are aliases sharing the same values, zero to
 * two.
 */
namespace Callalor.DDP.DesktopServices.DocumentWindowManager
{
	public enum DocumentWindowArrangementConstants
	{
		TileHorizontally	= 0,
		TileVertically		= 1,
		Cascade				= 2,
		ePDP_DOCHOST_TILEDHORIZONTAL	= TileHorizontally,
		ePDP_DOCHOST_TILEDVERTICAL		= TileVertically,
		ePDP_DOCHOST_CASCADED			= Cascade
	}
}
