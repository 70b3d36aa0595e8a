/*
 * Registers the progress bar as both a desktop application and a core service. Constructing it
 * only calls ProgressBarManager.GetInstance. All four Create and Destroy interface methods are
 * empty, so the host's lifecycle calls do nothing here.
 */
namespace Callalor.DDP.ProgressBar
{
    public class ProgressBarApplication : Callalor.DDP.DesktopServices.DesktopApplication.IDesktopApplication,
                                          Callalor.DDP.CoreServices.ICoreService
    {
        public ProgressBarApplication()
        {
            ProgressBarManager.GetInstance();
        }

        #region ICoreService member functions

        void Callalor.DDP.CoreServices.ICoreService.Create(Callalor.DDP.CoreServices.CoreServiceCreateInfo info)
        {
        }

        void Callalor.DDP.CoreServices.ICoreService.Destroy(Callalor.DDP.CoreServices.CoreServiceDestroyInfo info)
        {
        }

        void Callalor.DDP.DesktopServices.DesktopApplication.IDesktopApplication.Create(Callalor.DDP.DesktopServices.DesktopApplication.IDesktopApplicationCreateInfo info)
        {

        }

        void Callalor.DDP.DesktopServices.DesktopApplication.IDesktopApplication.Destroy(Callalor.DDP.DesktopServices.DesktopApplication.IDesktopApplicationDestroyInfo info)
        {

        }
        #endregion
    }
}
