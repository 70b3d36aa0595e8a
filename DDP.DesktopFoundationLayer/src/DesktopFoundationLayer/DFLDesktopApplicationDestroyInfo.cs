using Callalor.DDP.DesktopServices.DesktopApplication;

namespace Callalor.DDP.DesktopFoundationLayer
{
	/// <summary>
	/// default implementation of an IApplicationDestroyInfo
	/// </summary>
	public class DFLDesktopApplicationDestroyInfo : IDesktopApplicationDestroyInfo
	{
		/// <summary>
		/// Carries no data; it exists only to satisfy the IDesktopApplicationDestroyInfo contract.
		/// </summary>
		public DFLDesktopApplicationDestroyInfo()
		{
		}
	}
}
