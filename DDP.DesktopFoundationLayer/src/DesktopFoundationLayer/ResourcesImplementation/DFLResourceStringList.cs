/*
 * Supplies resource strings from a private DesktopObjectPool that each instance builds in its
 * constructor, with a fresh GUID and one default resource description with a fresh name. PreCreate
 * runs the base step first and then has the desktop object pool manager service create the pool;
 * PostDestroy has the service destroy the pool first and then runs the base step, mirroring that
 * order. CreateConstantText builds each string from the single default description.
 */
using System;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.FoundationObjects.Services;


namespace Callalor.DDP.DesktopFoundationLayer.ResourcesImplementation
{
    /// <summary>
    /// Resource string list backed by its own desktop object pool.
    /// </summary>
    public class DFLResourceStringList : ResourceStringList
    {
        readonly DefaultResourceDescription _defaultResourceDescription;
        readonly DesktopObjectPool _desktopObjectPool;

        public DFLResourceStringList()
        {
            // Create pool
            _desktopObjectPool = DesktopObjectPool.NewDesktopObjectPool();
            // The "B" format gives a braced GUID such as {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}; a
            // new one per instance keeps each list's pool identity separate.
            _desktopObjectPool.GUID = Guid.NewGuid().ToString("B");

            // Add resource descriptions
            _defaultResourceDescription = _desktopObjectPool.NewDefaultResourceDescription();
            _defaultResourceDescription.Name = Guid.NewGuid().ToString("B");
            // The description is added in the constructor, before PreCreate hands the pool to the
            // pool manager.
            _desktopObjectPool.ResourceDescriptions.Add(_defaultResourceDescription);
        }

        /// <summary>
        /// The pool manager service has to be registered by now; otherwise the as cast yields null
        /// and the create call throws NullReferenceException.
        /// </summary>
        protected override void PreCreate()
        {
            base.PreCreate();

            // Acquire desktop object pool manager
            IDesktopObjectPoolManager iDesktopObjectPoolManager =
                ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as
                    IDesktopObjectPoolManager;

            // Create pool
            iDesktopObjectPoolManager.CreateDesktopObjectPool(_desktopObjectPool);
        }

        /// <summary>
        /// Destroys the pool before the base teardown, the reverse of the order used in PreCreate.
        /// </summary>
        protected override void PostDestroy()
        {
            // Acquire desktop object pool manager
            IDesktopObjectPoolManager iDesktopObjectPoolManager =
                ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID) as
                    IDesktopObjectPoolManager;

            // Destroy pool
            iDesktopObjectPoolManager.DestroyDesktopObjectPool(_desktopObjectPool);

            base.PostDestroy();
        }

        /// <summary>
        /// Each call returns a new ResourceString from the default description, with the given text
        /// set as its ConstantText.
        /// </summary>
        public override ResourceString CreateConstantText(string text)
        {
            ResourceString resourceString = _defaultResourceDescription.CreateString(string.Empty);
            resourceString.ConstantText = text;
            return resourceString;
        }
    }
}
