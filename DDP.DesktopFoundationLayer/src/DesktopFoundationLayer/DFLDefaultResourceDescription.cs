using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DesktopFoundationLayer
{
  /// <summary>
  /// Summary description for DefaultResourceDescription.
  /// </summary>
  public class DFLDefaultResourceDescription: DefaultResourceDescription
  {
    /// <summary>
    /// This adds no behavior to its base.
    /// </summary>
    public DFLDefaultResourceDescription ()
    {
    }
	}
}
