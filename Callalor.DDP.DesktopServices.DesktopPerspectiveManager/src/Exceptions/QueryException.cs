using Callalor.DDP.FoundationObjects.Exceptions;
namespace Callalor.DDP.DesktopServices.DesktopPerspectiveManager.Exceptions
{
    /// <summary>
    /// Represents an Error in the Querying of a Perspective
    /// </summary>
    public class QueryException : DDPApplicationException
    {
        /// <summary>
        /// Creates a Perspective Query Exception Object given a Message
        /// </summary>
        /// <param name="message">The Message to be put in the Query Exception</param>
        public QueryException(string message)
            : base(message)
        {
        }
        /// <summary>
        /// Creates a Query Exception Object given an Inner Exception
        /// </summary>
        /// <param name="innerException">The Inner Exception to be Put in the Query Exception Object</param>
        public QueryException(System.Exception innerException)
            : base("QueryException", innerException)
        { }
        /// <summary>
        /// Creates an Query Exception Object given a Message as well as a Inner Exception
        /// </summary>
        /// <param name="message">The Message to be put in the Query Exception</param>
        /// <param name="innerException">The Inner Exception to be Put in the Query Exception Object</param>
        public QueryException(string message, System.Exception innerException)
            : base(message, innerException)
        { }
    }
}
