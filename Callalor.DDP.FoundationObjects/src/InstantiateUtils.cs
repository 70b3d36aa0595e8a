using System;
using Callalor.DDP.FoundationObjects.Exceptions;

using System.Windows.Forms;

namespace Callalor.DDP.FoundationObjects
{
    /// <summary>
    /// A class, which provides helper function for instantiating objects from
    /// an given class type
    /// </summary>
    public class InstantiateUtils
    {
        /// <summary>
        /// Hook for checking if the object objectType may be created by the
        /// reflectedType; currently no check is performed.
        /// Usage of reflectedType = typeof(reflectedType) 
        /// </summary>
        /// <param name="reflectedType">the type which will check access to the objectType</param>
        /// <param name="objectType">the type, which will get checked for create the reflectedType</param>
        public static void CanInstantiateObject(Type reflectedType, Type objectType)
        {
            // Nothing will be done standard Microsoft doesnt support this attribute security mechanism
            return;
        }       
    }
}
