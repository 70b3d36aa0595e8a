/*
 * Declares one notification per status bar lifecycle step (registered, unregistered, activated and
 * deactivated), each taking a sender and StatusbarManagerEventArgs.
 */
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.StatusbarManager
{
    public interface IStatusbarManagerEvents
	{
        void StatusbarRegistered(object sender, StatusbarManagerEventArgs args);
        void StatusbarUnRegistered(object sender, StatusbarManagerEventArgs args);
        void StatusbarActivated(object sender, StatusbarManagerEventArgs args);
        void StatusbarDeactivated(object sender, StatusbarManagerEventArgs args);
	}
}
