using System.Collections.Generic;
using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.CoreServices
{
    /// <summary>
    /// Class that manages the DDP Core Services.
    /// </summary>
    public class CoreServiceManager
    {
        /// <summary>
        /// Caches successfully created services by guid; failed loads are not cached, so they are
        /// retried on the next call.
        /// </summary>
        private readonly Dictionary<string, CoreService> _loadedServices;
        /// <summary>
        /// Shared across all manager instances; it hands out the default instance and one instance
        /// per key.
        /// </summary>
        private static readonly ServicesCreationManager<CoreServiceManager> _serviceCreationManager = new ServicesCreationManager<CoreServiceManager>();

        public CoreServiceManager()
        {
            _loadedServices = new Dictionary<string, CoreService>();
        }

        /// <summary>
        /// Returns Instance of 'CoreServiceManager'-class (Singleton Pattern).
        /// </summary>
        /// <returns>singelton object.</returns>
        public static CoreServiceManager GetInstance()
        {
            return CoreServiceManager._serviceCreationManager.GetServiceInstance();
        }

        /// <summary>
        /// Singelton Management For MultipleInstances
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static CoreServiceManager GetInstance( string guid )
        {
            // Each distinct key has its own manager with its own service cache.
            return CoreServiceManager._serviceCreationManager.GetServiceInstance( guid );
        }

        /// <summary>
        /// After removal the same key yields a new manager with an empty cache.
        /// </summary>
        public static void RemoveInstance( string guid )
        {
            CoreServiceManager._serviceCreationManager.RemoveInstance( guid );
        }

        /// <summary>
        /// Query interface ICoreService from service
        /// </summary>
        /// <param name="guid">Identifier of the core service to query</param>
        /// <returns>Holder of Core Service.</returns>
        public ICoreService GetCoreService(string guid)
        {
            // Returns null both when the service was never loaded and when the loaded object is
            // not ICoreService.
            CoreService service;
            if (_loadedServices.TryGetValue(guid, out service))
            {
                // The cast yields null for objects loaded without implementing ICoreService.
                return (service.LoadedService as ICoreService);
            }
            return null;
        }

        /// <summary>
        /// Loads a core service by guid.
        /// </summary>
        /// <param name="guid">The GUID of the Core Service.</param>
        /// <returns>Holder of Core Service.</returns>
        public object LoadCoreService( string guid )
        {
            CoreService service;

            // A cached service is returned as is, with no reload.
            if( _loadedServices.ContainsKey( guid ) == true )
            {
                service = _loadedServices[ guid ];
                return service.LoadedService;
            }

            service = new CoreService( guid );
            // Null is returned on failure and nothing is cached, so configuration problems can be
            // corrected and the load retried.
            if( service.Create() == false )
            {
                return null;
            }
            // The dictionary is unsynchronised; concurrent loads of the same guid could make this
            // Add throw a duplicate-key exception.
            _loadedServices.Add( guid, service );
            return service.LoadedService;
        }
    }//CoreServiceManager
}//namespace Callalor.DDP.CoreServices
