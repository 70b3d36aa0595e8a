/*
 * Declares engineering-desktop counterparts of the foundation layer's hosted COM control, URI and
 * user control descriptions; each adds only a parameterless constructor that calls its base.
 */
namespace Callalor.DDP.EngineeringDesktop.DescriptionsImplementation
{
	using Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation;

	public class ENGHostedCOMControlDescription : DFLHostedCOMControlDescription
	{
		public ENGHostedCOMControlDescription() : base() {  }
	}

	public class ENGHostedURIDescription : DFLHostedURIDescription
	{
		public ENGHostedURIDescription() : base() {  }
	}

	public class ENGHostedUserControlDescription : DFLHostedUserControlDescription
	{
		public ENGHostedUserControlDescription() : base()   { }
	}
}
