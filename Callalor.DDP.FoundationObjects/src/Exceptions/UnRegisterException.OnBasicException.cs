using System;
using System.Text;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    /// <summary>
    /// UnRegister exception from the any manger
    /// </summary>
    public class UnRegisterException : BasicException
    {
        #region Internal Enums

        /// <summary>
        /// This enum hold all types of object, which can throw an exceptions using the Unregister
        /// Call
        /// </summary>
        public enum UnRegisteringType
        {
            /// <summary>Throw an exception at unregistering of command</summary>
            Command,
            /// <summary>Throw an exception at unregistering of service</summary>
            Service
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an new exception
        /// </summary>
        /// <param name="type">Type to unregister</param>
        public UnRegisterException(UnRegisteringType type)
            : base(String.Format(StringUtils.GetString(Strings.UnregisterException), type.ToString()))
        {

        }

        /// <summary>
        /// Creates an new exception with a additional exception
        /// </summary>
        /// <param name="type">Type to unregister</param>
        /// <param name="ex">additional Exception</param>
        public UnRegisterException(UnRegisteringType type, Exception ex)
            : base(String.Format(StringUtils.GetString(Strings.UnregisterException), type.ToString()), ex)
        {

        }
        #endregion
    }
}
