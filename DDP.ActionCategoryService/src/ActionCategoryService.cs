/*
 * Hosts the action category manager in the application foundation: the constructor creates the
 * manager, which registers itself as a service, and the post-create step hands it the foundation's
 * desktop object pool.
 */
using Callalor.DDP.ApplicationBaseClasses;

namespace Callalor.DDP.ActionCategoryService
{
    /// <summary>
    /// Starts the action category manager.
    /// </summary>
    public class ActionCategoryService : ApplicationFoundation			
	{
        private readonly ActionCategoryManager _actionCategoryManager;

        public ActionCategoryService():base("Callalor.DDP.ActionCategoryService.ActionCategoryService")
        {
            fixedGUID = InternalGUIDS.DesktopObjectPoolGUID;
            _actionCategoryManager = new ActionCategoryManager();
        }

        protected override void DoPostCreate()
        {
            base.DoPostCreate();
            // Runs after the base post-create step, so categories and action observers are set up
            // only once that step has finished.
            _actionCategoryManager.InitializeCategories(desktopObjectPool);
        }
	}
}
