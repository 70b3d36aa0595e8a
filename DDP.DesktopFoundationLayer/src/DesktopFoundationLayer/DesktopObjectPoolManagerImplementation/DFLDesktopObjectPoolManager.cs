using System;
using System.Collections;
using System.Reflection;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation
{
    /// <summary>
    /// The DFLDesktopObjectPoolManager object is the Stardard Implementation of the DesktopObjectPoolManager in DFL
    /// </summary>
    public class DFLDesktopObjectPoolManager : DesktopObjectPoolManagerEvents, IDesktopObjectPoolManager
    {
        #region Shutdown mechanism for legacy "not-really-IDIsposable" DesktopObjects
        /// <summary>
        /// Write-only flag stored in the shared static objects pool rather than a field, so it is
        /// read back by key in DestroyDesktopObjectPool; the key string must match there exactly.
        /// </summary>
        public static bool IsInShutdownSequence
        {
            set
            {
                // The slot is registered on first write and set on every write, so the first call
                // both registers and assigns the same value.
                if (!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation.DFLDesktopObjectPoolManager.IsInShutdownSequence"))
                {
                    StaticObjectsPool.RegisterStaticObject("Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation.DFLDesktopObjectPoolManager.IsInShutdownSequence", value);
                }
                
                StaticObjectsPool.SetValue("Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation.DFLDesktopObjectPoolManager.IsInShutdownSequence", value);
            }
        }

        #endregion

        #region Variables
        /// <summary>
        /// Holds pools currently being created; nested CreateDesktopObjectPool calls made during
        /// Create push on top, so the innermost pool is the one on top.
        /// </summary>
        readonly Stack creatingDesktopObjectPool;
        #endregion

        #region Events
        public override event DesktopObjectPoolCreatedEventHandler DesktopObjectPoolCreated;

        public override event DesktopObjectPoolDestroyedEventHandler DesktopObjectPoolDestroyed;
        #endregion

        #region Construction/Destruction
        /// <summary>
        /// Constructor
        /// </summary>
        public DFLDesktopObjectPoolManager()
        {
            /* register service */
            ServiceManager.GetInstance().RegisterService(DesktopObjectPoolManagerService.GUID, this);
            creatingDesktopObjectPool = new Stack();
        }
        #endregion

        /// <summary>
        /// Returns the pool whose creation is in progress, or null when no creation is running;
        /// event handlers fired during Create use it to find the owner.
        /// </summary>
        public DesktopObjectPool CreatingDesktopObjectPool
        {
            get
            {
                if (creatingDesktopObjectPool.Count > 0)
                {
                    return creatingDesktopObjectPool.Peek() as DesktopObjectPool;
                }
                return null;
            }
        }

        #region IDesktopObjectPoolManager member functions
        /// <summary>
        /// Implementation of the IDesktopObjectPoolManager::CreateDesktopObjectPool
        /// </summary>
        /// <param name="createDesktopObjectPool">Instance of the type IDesktopObjectPool describing type of the DesktopObject and guid and name</param>
        void IDesktopObjectPoolManager.CreateDesktopObjectPool(DesktopObjectPool createDesktopObjectPool)
        {
            // Any failure, including one from a Created event handler, is wrapped in
            // CreateDesktopObjectPoolException. The pool pushed above is then not popped, so it
            // stays on the stack.
            try
            {
                /* push desktop object pool which will be created on the stack;
                * this is necessary because events during the creation process need to know the owner of the desktop objects */
                creatingDesktopObjectPool.Push(createDesktopObjectPool);

                /* ensure that objects pool has an owner - an assembly */
                // ReSharper disable once ConditionIsAlwaysTrueOrFalse
                if (createDesktopObjectPool.OwnerObject == null)
                {
                    // The calling assembly here is the one that invoked this method, so a pool
                    // created without an owner is owned by the caller's assembly.
                    createDesktopObjectPool.OwnerObject = Assembly.GetCallingAssembly();
                }

                /* create desktop object */
                IDesktopObjectPoolInternal iDesktopObject = createDesktopObjectPool;
                // Created listeners are notified only after Create returns, and the pool is popped
                // only after they have run.
                iDesktopObject.Create();

                /* fire event - DesktopObjectPoolCreated */
                OnDesktopObjectPoolCreated(createDesktopObjectPool);

                /* creation process for desktop object pool is complete */
                creatingDesktopObjectPool.Pop();
            }
            catch (Exception e)
            {
                throw new CreateDesktopObjectPoolException(e);
            }
        }

        /// <summary>
        /// Implementation of the IDesktopObjectPoolManager::DestroyDesktopObjectPool
        /// </summary>
        /// <param name="destroyDesktopObjectPool">Instance of the type IDesctopObjectPool describing type of the DesktopObject and guid and name</param>
        void IDesktopObjectPoolManager.DestroyDesktopObjectPool(DesktopObjectPool destroyDesktopObjectPool)
        {
            // Destroyed listeners are notified before the pool is actually destroyed, so they
            // still see a live pool.
            try
            {
                /* Fire event - DesktopObjectPoolDestroyed */
                OnDesktopObjectPoolDestroyed(destroyDesktopObjectPool);

                /* destroy desktop object pool */
                IDesktopObjectPoolInternal iDesktopObject = destroyDesktopObjectPool;

                // If the shutdown flag was never set, it is registered as false so the read below
                // never misses the key.
                if (
                    !StaticObjectsPool.IsVariableRegistered(
                        "Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation.DFLDesktopObjectPoolManager.IsInShutdownSequence"))
                {
                    StaticObjectsPool.RegisterStaticObject(
                        "Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation.DFLDesktopObjectPoolManager.IsInShutdownSequence",
                        false);
                }

                bool isInShutdownSequence = (bool)StaticObjectsPool.GetValue("Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation.DFLDesktopObjectPoolManager.IsInShutdownSequence");
                // Passing true tells the pool it is being torn down during shutdown.
                iDesktopObject.Destroy(isInShutdownSequence);
            }
            catch (Exception e)
            {
                throw new DestroyDesktopObjectPoolException(e);
            }
        }
        #endregion

        /// <summary>
        /// The manager serves as its own events object.
        /// </summary>
        DesktopObjectPoolManagerEvents IDesktopObjectPoolManager.Events => this;

        #region Event firing
        /// <summary>
        /// Raised synchronously on the calling thread; an exception from a handler propagates to
        /// CreateDesktopObjectPool.
        /// </summary>
        protected void OnDesktopObjectPoolCreated(DesktopObjectPool createdDesktopObjectPool)
        {
            if (DesktopObjectPoolCreated != null)
            {
                DesktopObjectPoolCreated(this, new DesktopObjectPoolCreatedEventArgs(createdDesktopObjectPool));
            }
        }

        protected void OnDesktopObjectPoolDestroyed(DesktopObjectPool destroyedDesktopObjectPool)
        {
            if (DesktopObjectPoolDestroyed != null)
            {
                DesktopObjectPoolDestroyed(this, new DesktopObjectPoolDestroyedEventArgs(destroyedDesktopObjectPool));
            }
        }

        protected void OnDesktopObjectPoolActivated(DesktopObjectPool pool)
        {
        }

        protected void OnDesktopObjectPoolDeactivated(DesktopObjectPool pool)
        {
        }
        #endregion
    }
}
