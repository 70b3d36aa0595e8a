/*
 * Runs a desktop application's create and destroy lifecycle as a fixed sequence of overridable
 * hooks around the inherited object pool. Create calls the pre-create hook, makes sure a pool
 * exists, gives it a GUID, runs the basic and main create hooks, builds the pool, then calls the
 * post-create hook. Destroy runs its hook before tearing the pool down and clearing the object
 * table.
 */
using System;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using System.Windows.Forms;

namespace Callalor.DDP.ApplicationBaseClasses
{
    [Obsolete("Use class ApplicationFoundation instead!")]
    public class ApplicationBase : DesktopObjectPoolHelper, IDesktopApplication2, IDesktopApplication
    {
        /// <summary>
        /// When non-empty, Create assigns this as the pool GUID instead of generating one;
        /// DoPreCreate runs before that check, so it can still set the value.
        /// </summary>
        protected string fixedGUID = string.Empty;

        #region "Constructor"
        public ApplicationBase(string resourceType)
            : base(resourceType)
        {
        }

        public ApplicationBase(string resourceType, string category)
            : base(resourceType, category)
        {
        }
        #endregion "Constructor"

        void IDesktopApplication.Create(IDesktopApplicationCreateInfo createInfo)
        {
            DoPreCreate(createInfo);

            // CreateActions may already have prepared the pool, so it is prepared here only while
            // still null.
            if (desktopObjectPool == null)
                PrepareDesktopObjectPool(string.Empty);

            if (!String.IsNullOrEmpty(fixedGUID))
            {
                desktopObjectPool.GUID = fixedGUID;
            }
            else
            {
                desktopObjectPool.GenerateGuid();
            }
            DoBasicApplicationCreate();

            DoCreate(createInfo);

            CreateDesktopObjectPool();

            DoPostCreate();
        }

        void IDesktopApplication.Destroy(IDesktopApplicationDestroyInfo destroyInfo)
        {
            // Subclass cleanup runs first, while the pool still exists.
            DoDestroy(destroyInfo);

            DestroyDesktopObjectPool();
            ObjectTable.Clear();
        }


        public void CreateActions()
        {
            // Lets actions be created before Create by preparing the pool on demand.
            if (desktopObjectPool == null)
                PrepareDesktopObjectPool(string.Empty);
            DoCreateActions();
        }

        #region "Implementation"

        protected virtual void DoPreCreate(IDesktopApplicationCreateInfo createInfo)
        {
        }

        protected virtual void DoCreate(IDesktopApplicationCreateInfo createInfo)
        {
        }

        protected virtual void DoPostCreate()
        {
        }

        protected virtual void DoBasicApplicationCreate()
        {
        }

        protected virtual void DoDestroy(IDesktopApplicationDestroyInfo destroyInfo)
        {
        }

        protected override void DoQueryClose(ref DesktopQueryCloseEventArgs args)
        {
        }

        protected override void DoDesktopStarted()
        {
        }

        protected virtual void DoCreateActions()
        {
        }
        #endregion "Implementation"


    }
}
