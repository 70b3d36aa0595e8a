using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.DDPMenuLoader
{
    /// <summary>
    /// This exception is thrown, when an XML Error is occured while checking if ActionGroup overrides need to be applied to existing ActionGroups.
    /// </summary>
    public class CheckingExistingActionGroupsException : DDPApplicationException
    {
        /// <summary>
        ///  Describes the Internal Error.
        /// </summary>
        private readonly string _description = string.Empty;

        /// <summary>
        /// This exception is thrown, when an XML Error is occured while checking if ActionGroup overrides need to be applied to existing ActionGroups.
        /// </summary>
        /// <param name="description">
        /// Describes the Internal Error.
        /// </param>
        public CheckingExistingActionGroupsException(string description)
            : base("CheckingExistingActionGroupsException")
        {
            // Must be set before FormatException, which reads it.
            _description = description;
            FormatException();
        }

        /// <summary>
        /// This exception is thrown, when an XML Error is occured while checking if ActionGroup overrides need to be applied to existing ActionGroups.
        /// </summary>
        /// <param name="description">
        /// Describes the Internal Error.
        /// </param>
        /// <param name="innerException">
        /// The InnerException, which ocures this exception.
        /// </param>
        public CheckingExistingActionGroupsException(string description, Exception innerException)
            : base("CheckingExistingActionGroupsException", innerException)
        {
            _description = description;
            FormatException();
        }

        /// <summary>
        /// Formats all exception messages.
        /// </summary>
        protected override void FormatException()
        {
            // The base formats first; messageText then gets this fixed heading followed by the
            // description.
            base.FormatException();
            messageText = "An Error occured while checking if ActionGroup overrides need to be applied to existing ActionGroups.\n" + _description;
        }
    }
}
