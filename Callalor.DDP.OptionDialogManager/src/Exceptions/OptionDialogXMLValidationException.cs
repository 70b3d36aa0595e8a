using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.OptionDialogService.Exceptions
{
    /// <summary>
    /// Thrown when an option dialog file does not match the option dialog schema.
    /// </summary>
    public class OptionDialogXMLValidationException : DDPApplicationException
    {
        public OptionDialogXMLValidationException(string message) : base(message)
        {
        }
    }
}
