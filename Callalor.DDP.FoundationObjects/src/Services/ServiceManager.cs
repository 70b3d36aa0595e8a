/*
 * Keeps service objects keyed by guid, with one ServiceManager per desktop id handed out through a
 * shared static ServicesCreationManager. Each operation passes the guid through
 * GuidHelper.NormalizeGUID before touching the private ServiceCollection, so all three operations
 * use the same normalized key. Any exception inside an operation, including one from an event
 * handler, is rethrown wrapped with the original as inner exception, and the events fire only
 * after the collection call succeeds.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Misc;

namespace Callalor.DDP.FoundationObjects.Services
{
    public class ServiceManager : IServiceManager
    {
        /// <summary>
        /// Shared by all ServiceManager objects; it maps desktop ids to their ServiceManager.
        /// </summary>
        private static readonly ServicesCreationManager<ServiceManager> _serviceCreationManager =
            new ServicesCreationManager<ServiceManager>();

        private readonly ServiceCollection _serviceCollection;

        public ServiceManager()
        {
            // The shown body of CanInstantiateObject returns without checking anything, so this
            // call has no effect on construction.
            InstantiateUtils.CanInstantiateObject(typeof (ServicesCreationManager<ServiceManager>), typeof (ServiceManager));
            _serviceCollection = new ServiceCollection();
        }

        #region IServiceManager Standard members

        public void RegisterService(string guid, object service)
        {
            try
            {
                guid = GuidHelper.NormalizeGUID(guid);
                _serviceCollection.AddService(guid, service);
                OnServiceRegistered(service, guid);
            }
            catch (Exception ex)
            {
                // If AddService succeeded and a ServiceRegistered handler throws, the service
                // stays registered even though the caller receives this exception.
                throw new RegisterException(RegisterException.RegisteringType.Service, ex);
            }
        }

        public void UnRegisterService(string guid)
        {
            try
            {
                guid = GuidHelper.NormalizeGUID(guid);
                _serviceCollection.DeleteService(guid);
                OnServiceUnRegistered(guid);
            }
            catch (Exception ex)
            {
                throw new UnRegisterException(UnRegisterException.UnRegisteringType.Service, ex);
            }
        }

        public object QueryService(string guid)
        {
            try
            {
                guid = GuidHelper.NormalizeGUID(guid);
                return _serviceCollection.GetService(guid);
            }
            catch (Exception ex)
            {
                // Here guid holds the normalized value if NormalizeGUID succeeded, and otherwise
                // the caller's original string.
                throw new QueryException(QueryException.IDType.Service, guid, ex);
            }
        }

        #endregion

        #region Singelton member

        /// <summary>
        /// Returns the ServiceManager for the current desktop id and creates it on first use;
        /// throws if that id is not registered.
        /// </summary>
        public static ServiceManager GetInstance()
        {
            return _serviceCreationManager.GetServiceInstance();
        }

        public static ServiceManager GetInstance(string guid)
        {
            return _serviceCreationManager.GetServiceInstance(guid);
        }

        /// <summary>
        /// Drops only the cached manager, so a later GetInstance for an id that is still registered
        /// creates a fresh, empty one.
        /// </summary>
        public static void RemoveInstance(string guid)
        {
            _serviceCreationManager.RemoveInstance(guid);
        }

        #endregion

        #region Notification events
        public event ServiceRegisteredHandler ServiceRegistered;
        public event ServiceUnRegisteredHandler ServiceUnRegistered;

        protected void OnServiceRegistered(object service, string guid)
        {
            // Handlers run synchronously on the calling thread before RegisterService returns.
            if (ServiceRegistered != null)
                ServiceRegistered(this, new ServiceRegisteredEventArgs(service, guid));
        }

        protected void OnServiceUnRegistered(string guid)
        {
            if (ServiceUnRegistered != null)
                ServiceUnRegistered(this, new ServiceUnRegisteredEventArgs(guid));
        }

        #endregion
    }
}
