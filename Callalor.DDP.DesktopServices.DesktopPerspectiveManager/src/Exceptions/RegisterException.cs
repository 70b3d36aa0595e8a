using Callalor.DDP.FoundationObjects.Exceptions;
namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager.Exceptions
{
    /// <summary>
    /// Represents an Error in the Registering of a Perspective
    /// </summary>
    public class RegisterException : DDPApplicationException
    {
        /// <summary>
        /// Creates a Perspective Register Exception Object given a Message
        /// </summary>
        /// <param name="message">The Message to be put in the Register Exception</param>
        public RegisterException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Creates a Register Exception Object given an Inner Exception
        /// </summary>
        /// <param name="innerException">The Inner Exception to be Put in the Register Exception Object</param>
        public RegisterException(System.Exception innerException)
            : base("RegisterException", innerException)
        { }
        /// <summary>
        /// Creates an Register Exception Object given a Message as well as a Inner Exception
        /// </summary>
        /// <param name="message">The Message to be put in the Register Exception</param>
        /// <param name="innerException">The Inner Exception to be Put in the Register Exception Object</param>
        public RegisterException(string message, System.Exception innerException)
            : base(message, innerException)
        { }
    }
}
