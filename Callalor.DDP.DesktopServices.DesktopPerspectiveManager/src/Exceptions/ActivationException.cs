using Callalor.DDP.FoundationObjects.Exceptions;
namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager.Exceptions
{
    /// <summary>
    /// Represents an Error in the Activation of a Perspective
    /// </summary>
    public class ActivationException : DDPApplicationException
    {
        /// <summary>
        /// Creates a Perspective Activation Exception Object given a Message
        /// </summary>
        /// <param name="message">The Message to be put in the Activation Exception</param>
        public ActivationException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Creates a Activation Exception Object given an Inner Exception
        /// </summary>
        /// <param name="innerException">The Inner Exception to be Put in the Activation Exception Object</param>
        public ActivationException(System.Exception innerException)
            : base("ActivationException", innerException)
        { }
        /// <summary>
        /// Creates an Activation Exception Object given a Message as well as a Inner Exception
        /// </summary>
        /// <param name="message">The Message to be put in the Activation Exception</param>
        /// <param name="innerException">The Inner Exception to be Put in the Activation Exception Object</param>
        public ActivationException(string message, System.Exception innerException)
            : base(message, innerException)
        { }
    }
}
