/*
 * Ties each desktop context's lifetime to the context manager service and provides the keyed lists
 * that manager keeps. DFLContext adds itself to the DFLContextManager found through the
 * ServiceManager after base creation, and removes itself after base teardown, timing both steps
 * when performance tracking is on. The three collection classes have the same code: each stores
 * contexts under their GUID in a NameObjectCollectionBase and exposes them by key or by index
 * through IContextList. The manager keeps one list for all contexts and one each for enabled and
 * disabled ones.
 */
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopFoundationLayer.ContextManagerImplementation;
using Callalor.DDP.DesktopServices.ContextManager;
using Callalor.DDP.FoundationObjects.Performance;

namespace Callalor.DDP.DesktopFoundationLayer
{
    public class DFLContext : Context
    {
        /// <summary>
        /// Looked up on the first PostCreate or PreDestroy that needs it and reused afterwards;
        /// because of the cast, a service of another type under the same GUID counts as missing.
        /// </summary>
        private DFLContextManager _contextManager;

        protected override void PostCreate()
        {
            // Handle returned by Start; it stays zero when performance tracking is not
            // initialized.
            long tr = 0x00;
            if (PerformanceManager.IsInitialized == true)
            {
                tr = PerformanceManager.GetInstance().Start(
                                                                "FoundationLayer",
                                                                "Context",
                                                                "PostCreate",
                                                                ""
                                                                );
            }
            
            // Base creation finishes before registration, so the manager's ContextCreated event
            // fires only after it.
            base.PostCreate();

            // A context without a GUID is never registered, since every collection keys its
            // entries by GUID.
            if (null != GUID)
            {
                if (null == _contextManager)
                {
                    _contextManager =
                        ServiceManager.GetInstance().QueryService(ContextManagerService.GUID)
                        as DFLContextManager;
                    if (null == _contextManager)
                    {
                        // A missing or wrongly typed manager service aborts creation with this
                        // exception.
                        throw new System.NullReferenceException("The Context manager object is null");
                    }
                }

                _contextManager.AddContext(this);
            }
            if (PerformanceManager.IsInitialized == true)
            {
                PerformanceManager.GetInstance().Stop(tr);
            }
        }

        protected override void PreDestroy()
        {
            long tr = 0x00;
            if (PerformanceManager.IsInitialized == true)
            {
                tr = PerformanceManager.GetInstance().Start(
                                                                "FoundationLayer",
                                                                "Context",
                                                                "PreDestroy",
                                                                ""
                                                                );
            }
            
            base.PreDestroy();

            // Unlike PostCreate there is no GUID check here, so RemoveContext is called even for a
            // context that was never added.
            if (null == _contextManager)
            {
                _contextManager =
                    ServiceManager.GetInstance().QueryService(ContextManagerService.GUID)
                    as DFLContextManager;
                if (null == _contextManager)
                {
                    throw new System.NullReferenceException("The Context manager object is null");
                }
            }

            // The manager picks the active or inactive list from the context's current Enabled
            // flag.
            _contextManager.RemoveContext(this);

            if (PerformanceManager.IsInitialized == true)
            {
                PerformanceManager.GetInstance().Stop(tr);
            }
        }
    }

    #region DFLContextCollection

    /// <summary>
    /// Holds every registered context; NameObjectCollectionBase compares keys case-insensitively by
    /// default, and adding a GUID twice stores a second entry that Find never returns.
    /// </summary>
    public class DFLContextCollection : System.Collections.Specialized.NameObjectCollectionBase, IContextList
    {
        public void Add(Context context)
        {
            this.BaseAdd(context.GUID, context);
        }

        public Context Find(string key)
        {
            // Returns null when no entry has this key.
            return (Context)base.BaseGet(key);
        }

        public void RemoveAt(int index)
        {
            base.BaseRemoveAt(index);
        }

        public void Remove(string key)
        {
            // Removes all entries under the key; an absent key is ignored.
            base.BaseRemove(key);
        }

        #region IContextList Members

        int IContextList.Count
        {
            get { return base.Count; }
        }

        Context IContextList.GetAt(int index)
        {
            // Indexes follow insertion order and shift down after a removal.
            return (Context)base.BaseGet(index);
        }

        #endregion
    }
    #endregion

    #region DFLActiveContextCollection
    /// <summary>
    /// Holds enabled contexts; ActivateContext moves contexts between this list and the inactive
    /// one.
    /// </summary>
    public class DFLActiveContextCollection : System.Collections.Specialized.NameObjectCollectionBase, IContextList
    {
        public void Add(Context context)
        {
            this.BaseAdd(context.GUID, context);
        }

        public Context Find(string key)
        {
            return (Context)base.BaseGet(key);
        }

        public void RemoveAt(int index)
        {
            base.BaseRemoveAt(index);
        }

        public void Remove(string key)
        {
            base.BaseRemove(key);
        }

        #region IContextList Members

        int IContextList.Count
        {
            get { return base.Count; }
        }

        Context IContextList.GetAt(int index)
        {
            return (Context)base.BaseGet(index);
        }

        #endregion
    }
    #endregion

    #region DFLInactiveContextCollection
    /// <summary>
    /// Holds disabled contexts, the counterpart of the active list.
    /// </summary>
    public class DFLInactiveContextCollection : System.Collections.Specialized.NameObjectCollectionBase, IContextList
    {
        public void Add(Context context)
        {
            this.BaseAdd(context.GUID, context);
        }

        public Context Find(string key)
        {
            return (Context)base.BaseGet(key);
        }

        public void RemoveAt(int index)
        {
            base.BaseRemoveAt(index);
        }

        public void Remove(string key)
        {
            base.BaseRemove(key);
        }

        #region IContextList Members

        int IContextList.Count
        {
            get { return base.Count; }
        }

        Context IContextList.GetAt(int index)
        {
            return (Context)base.BaseGet(index);
        }

        #endregion
    }
    #endregion
}
