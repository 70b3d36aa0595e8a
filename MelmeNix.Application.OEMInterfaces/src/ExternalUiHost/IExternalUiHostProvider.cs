/*
 * Lets an external host open a window for a DTM function. The caller passes the caption, default
 * offline or online flags, whether the window is sizable and a callback. The created environment
 * window is returned.
 */
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.OEMInterfaces.ExternalUiHost
{
    public interface IExternalUiHostProvider
    {
        IEnvironmentWindow OpenWindow(
            string dtmId,
            string caption,
            string functionId,
            bool isDefaultOfflineWindow,
            bool isDefaultOnlineWindow,
            bool captionIsApplicationId,
            bool sizable,
            IEnvironmentWindowCallback callback);
    }
}
