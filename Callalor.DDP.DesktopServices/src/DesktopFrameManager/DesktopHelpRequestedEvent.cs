using System.Windows.Forms;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DocumentWindowManager;

using Microsoft.Win32;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopObjects.Actions;

using Callalor.DDP.BaseUtils.NativeImplementation;

namespace Callalor.DDP.DesktopServices.DesktopFrameManager
{
	/// <summary>
	/// An event handler delegate for a Help Requested event.
	/// </summary>
	public delegate void DesktopHelpRequestedEvent(NativeAPI.HELPINFO helpInfo, Keys modifiers, HelpHandled handled);
}
