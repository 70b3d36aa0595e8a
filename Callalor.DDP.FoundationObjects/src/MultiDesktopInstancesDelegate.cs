/*
 * Callback signature that receives a desktop id string.
 */
namespace Callalor.DDP.FoundationObjects
{
    public delegate void MultiDesktopInstancesDelegate(string desktopId);
}
