using System;
using System.Collections.Generic;

namespace Callalor.DDP.FoundationObjects
{
    /// <summary>
    /// The StaticObjectsPool provides a wrapper class for static variables
    /// to allow multiple desktop support to it.
    /// </summary>
    public class StaticObjectsPool
    {
        /// <summary>
        /// One lock guards the dictionary of every desktop.
        /// </summary>
        private static readonly object _lockObject = new object();
        ///<summary>
        ///Holds the static variables 
        ///</summary>
        private static readonly Dictionary<string, Dictionary<string, object>> _staticObjectsPool
            = new Dictionary<string, Dictionary<string, object>>();

        ///<summary>
        ///Check if a given variable is registered
        ///</summary>
        ///<param name="name">Name of the variable</param>
        ///<returns>true if registered, otherwise false</returns>
        public static bool IsVariableRegistered(string name)
        {
            lock (_lockObject)
            {
                // Every lookup is scoped to the calling desktop, so the same name can hold
                // different values on different desktops.
                string currentDesktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
                if (_staticObjectsPool.ContainsKey(currentDesktopId))
                {
                    if (_staticObjectsPool[currentDesktopId].ContainsKey(name))
                        return true;
                }
                return false;
            }
        }

        ///<summary>
        ///Register a variable
        ///</summary>
        ///<param name="name">Name of the variable</param>
        ///<param name="defaultValue">The default value</param>
        public static void RegisterStaticObject(string name, object defaultValue)
        {
            lock (_lockObject)
            {
                string currentDesktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
                // The inner dictionary for a desktop is created lazily on its first registration.
                if (!_staticObjectsPool.ContainsKey(currentDesktopId))
                    _staticObjectsPool.Add(currentDesktopId, new Dictionary<string, object>());

                // A name can be registered only once per desktop; a second registration throws
                // rather than overwriting the value.
                if (_staticObjectsPool[currentDesktopId].ContainsKey(name))
                    throw new Exception("The name of the static variable is already used (name = " + name + ")");

                _staticObjectsPool[currentDesktopId].Add(name, defaultValue);
            }
        }

        ///<summary>
        ///Get the value of a registered variable
        ///</summary>
        ///<param name="name">The name of the variable</param>
        ///<returns>The value of the variable</returns>
        public static object GetValue(string name)
        {
            lock (_lockObject)
            {
                string currentDesktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
                // Reading a name that was never registered throws, unlike IsVariableRegistered,
                // which just returns false.
                if (!_staticObjectsPool.ContainsKey(currentDesktopId))
                    throw new Exception("No static variable is registered for the given desktop id (ID = " + currentDesktopId + ")");

                if (!_staticObjectsPool[currentDesktopId].ContainsKey(name))
                    throw new Exception("No static variable with the name " + name + " is registerd for the given desktop ID (ID = " + currentDesktopId + ")");

                return _staticObjectsPool[currentDesktopId][name];
            }

        }

        ///<summary>
        ///Set the value of a variable
        ///</summary>
        ///<param name="name">The name of the variable</param>
        ///<param name="value">The new value</param>
        public static void SetValue(string name, object value)
        {
            lock (_lockObject)
            {
                string currentDesktopId = MultiDesktopServiceInstancesManager.GetCurrentDesktopId();
                if (!_staticObjectsPool.ContainsKey(currentDesktopId))
                    throw new Exception("No static variable is registered for the given desktop id (ID = " + currentDesktopId + ")");

                if (!_staticObjectsPool[currentDesktopId].ContainsKey(name))
                    throw new Exception("No static variable with the name " + name + " is registerd for the given desktop ID (ID = " + currentDesktopId + ")");

                // SetValue only replaces an existing entry and never creates one, so
                // RegisterStaticObject must come first.
                _staticObjectsPool[currentDesktopId][name] = value;
            }
        }

        ///<summary>
        ///Removes the static variables for a desktop
        ///</summary>
        ///<param name="desktopId">The id of the desktop to remove</param>
        public static void ReleaseStaticObjectsForDesktop(string desktopId)
        {
            // This method takes _lockObject, like the other members of this class.
            lock (_lockObject)
            {
                if (_staticObjectsPool.ContainsKey(desktopId))
                    _staticObjectsPool.Remove(desktopId);
            }
        }
    }
}
