using System.Resources;
using System.Windows.Forms;
using Callalor.DDP.ApplicationBaseClasses;
using Callalor.DDP.ActionQuickInfo;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.ActionQuickInfo
{
    /// <summary>
    /// The actionquickinfoapplication
    /// </summary>
    public class ActionQuickInfoManagerApp : ApplicationFoundation
    {
        #region Construction
        /// <summary>
        /// ctor
        /// </summary>
        public ActionQuickInfoManagerApp()
            : base("Callalor.DDP.ActionQuickInfo.Resources")
        {
        }
        #endregion

        #region application services
        /// <summary>
        /// Called when the application gets initialized.
        /// At this point all services are avialable. All services are created
        /// which are contained in this application
        /// </summary>
        /// <param name="createInfo">the create info</param>
        protected override void DoCreate(DesktopServices.DesktopApplication.IDesktopApplicationCreateInfo createInfo)
        {
            // Base initialization runs first so the application foundation is set up before this
            // module registers its services.
            base.DoCreate(createInfo);

            // create services
            ActionQuickInfoManager quickInfoManager = new ActionQuickInfoManager();

            // register services with service manager
            ServiceManager serviceManager = ServiceManager.GetInstance();
            // Other components find the manager by this GUID, so it must be registered before they
            // look it up; it is registered under the service interface key while remaining
            // internal.
            serviceManager.RegisterService(ActionQuickInfoService.GUID, quickInfoManager);
        }
        #endregion
    }
}
