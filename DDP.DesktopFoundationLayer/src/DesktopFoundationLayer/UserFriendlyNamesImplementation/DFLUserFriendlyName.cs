using Callalor.DDP.DesktopObjects.UserFriendlyNames;

namespace Callalor.DDP.DesktopFoundationLayer.UserFriendlyNamesImplementation
{
    /// <summary>
    /// Base of the user friendly names of a desktop implementation; it adds nothing to
    /// UserFriendlyName.
    /// </summary>
    public class DFLUserFriendlyName : UserFriendlyName
    {
        public DFLUserFriendlyName() : base()
        {
        }
    }
}
