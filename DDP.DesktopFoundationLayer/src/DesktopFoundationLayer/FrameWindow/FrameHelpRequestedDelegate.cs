/*
 * Declares a handler that receives a native HELPINFO structure, imported statically from
 * NativeAPI.
 */
using static Callalor.DDP.BaseUtils.NativeImplementation.NativeAPI;

namespace Callalor.DDP.DesktopFoundationLayer.FrameWindow
{
	public delegate void FrameHelpRequestedEvent(HELPINFO helpInfo);
}
