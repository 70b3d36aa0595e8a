/*
 * Wraps a HostControlAction for the menu editor, adding no members beyond DDPActionWrapper.
 */
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPHostControlActionWrapper : DDPActionWrapper
	{		
		public DDPHostControlActionWrapper( HostControlAction wrappedHostControlAction ) : base( wrappedHostControlAction )
		{

		}
	}
}
