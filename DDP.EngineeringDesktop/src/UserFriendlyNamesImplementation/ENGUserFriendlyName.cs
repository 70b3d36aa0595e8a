/*
 * Engineering-desktop subclass of the foundation user-friendly name type; it adds only a
 * parameterless constructor.
 */
using Callalor.DDP.DesktopFoundationLayer.UserFriendlyNamesImplementation;

namespace Callalor.DDP.EngineeringDesktop.UserFriendlyNamesImplementation
{
	public class ENGUserFriendlyName : DFLUserFriendlyName
	{
		public ENGUserFriendlyName()
		{
    	}
	}
}
