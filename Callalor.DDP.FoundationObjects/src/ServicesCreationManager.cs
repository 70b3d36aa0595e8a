/*
 * Caches one instance of T per desktop id and creates it with T's parameterless constructor the
 * first time an id is requested. An id is served only if it appears among the values of
 * MultiDesktopServiceInstancesManager.RegisteredInstances; otherwise the getters throw and
 * SetInstance does nothing. On first creation the manager records itself in ManagersList under its
 * own closed generic type. Every member holds _lockObject, so lookup, creation and insertion
 * happen as one step.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Callalor.DDP.FoundationObjects
{
    public class ServicesCreationManager<T>
        where T : new()
    {
        /// <summary>
        /// Keys are desktop ids; values are the instances created or set for them.
        /// </summary>
        private readonly Dictionary<string, T> _instancesCollection = new Dictionary<string, T>();
        private readonly object _lockObject = new object();

        public T GetServiceInstance()
        {
            lock (_lockObject)
            {
                string currentDesktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
                // The desktop id must appear among the values of RegisteredInstances; an
                // unregistered id falls through to the exception after the lock is released.
                if (MultiDesktopServiceInstancesManager.RegisteredInstances.ContainsValue(currentDesktopId))
                {
                    if (_instancesCollection.ContainsKey(currentDesktopId))
                        return _instancesCollection[currentDesktopId];

                    T newInstance = default(T);
                    newInstance = new T();

                    // Only the first ServicesCreationManager<T> that creates an instance is
                    // recorded; later ones for the same T are not added.
                    if (!MultiDesktopServiceInstancesManager.ManagersList.ContainsKey(
                                typeof (ServicesCreationManager<T>)))
                        MultiDesktopServiceInstancesManager.ManagersList.Add(typeof (ServicesCreationManager<T>), this);

                    _instancesCollection.Add(currentDesktopId, newInstance);
                    return newInstance;
                }
            }

            // Reached when the current desktop id is not registered; the message names the current
            // thread.
            throw new Exception("No instance for the service was found using the current thread. Thread name = " + Thread.CurrentThread.Name);
        }

        public T GetServiceInstance(string guid)
        {
            lock (_lockObject)
            {
                // A null or empty id is never served and falls through to the exception below.
                if (!string.IsNullOrEmpty(guid))
                {
                    if (MultiDesktopServiceInstancesManager.RegisteredInstances.ContainsValue(guid))
                    {
                        if (_instancesCollection.ContainsKey(guid))
                            return _instancesCollection[guid];

                        T newInstance = default(T);
                        
                        newInstance = new T();
                        _instancesCollection.Add(guid, newInstance);

                        if (!MultiDesktopServiceInstancesManager.ManagersList.ContainsKey(
                                    typeof (ServicesCreationManager<T>)))
                            MultiDesktopServiceInstancesManager.ManagersList.Add(typeof (ServicesCreationManager<T>), this);

                        return newInstance;
                    }
                }
            }

            throw new Exception("No instance of the service " + typeof(T) + " was found for the given id = " + guid);
        }

        /// <summary>
        /// Replaces or adds the instance for the current desktop; an empty or unregistered desktop
        /// id is ignored without error.
        /// </summary>
        public void SetInstance(T instance)
        {
            lock (_lockObject)
            {
                String currentDesktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
                if ((String.IsNullOrEmpty(currentDesktopId)==false) && (MultiDesktopServiceInstancesManager.RegisteredInstances.ContainsValue(currentDesktopId) == true))
                {
                    if (_instancesCollection.ContainsKey(currentDesktopId))
                        _instancesCollection[currentDesktopId] = instance;
                    else
                        _instancesCollection.Add(currentDesktopId, instance);
                }
            }
        }

        /// <summary>
        /// Removing an absent id does nothing, and ManagersList keeps its entry, so the manager
        /// stays recorded.
        /// </summary>
        public void RemoveInstance(string guid)
        {
            lock (_lockObject)
            {
                if (_instancesCollection.ContainsKey(guid))
                    _instancesCollection.Remove(guid);
            }
        }
    }
}
