/*
 * Internal choice between starting with a single desktop or with multiple desktops.
 */
namespace Callalor.DDP.FoundationObjects
{
    internal enum InstanceManagerStartingMode
    {
        SingleDesktop,
        MultiDesktop
    }
}
