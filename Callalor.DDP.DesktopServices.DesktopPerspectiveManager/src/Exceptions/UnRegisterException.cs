using Callalor.DDP.FoundationObjects.Exceptions;
namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager.Exceptions
{
    /// <summary>
    /// Represents an Sucessful Loading of a Perspective but an Unsucessful Unregister
    /// </summary>
    public class UnRegisterException : DDPApplicationException
    {
        /// <summary>
        /// Creates a Perspective UnRegister Exception Object given a Message
        /// </summary>
        /// <param name="message">The Message to be put in the Unregister Exception</param>
        public UnRegisterException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Creates a Perspective UnRegister Exception Object given an Inner Exception
        /// </summary>
        /// <param name="innerException">The Inner Exception to be Put in the UnRegister Exception Object</param>
        public UnRegisterException(System.Exception innerException)
            : base("UnRegisterException", innerException)
        { }
        /// <summary>
        /// Creates an UnRegister Exception Object given a Message as well as a Inner Exception
        /// </summary>
        /// <param name="message">The Message to be put in the UnRegister Exception</param>
        /// <param name="innerException">The Inner Exception to be Put in the UnRegister Exception Object</param>
        public UnRegisterException(string message, System.Exception innerException)
            : base(message, innerException)
        { }
    }
}
