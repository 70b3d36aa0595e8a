using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.OptionDialogService.Exceptions
{
    /// <summary>
    /// Thrown when the option dialog could not show the texts of the new UI culture.
    /// </summary>
    public class OptionsDialogCultureChangeException : DDPApplicationException
    {
        public OptionsDialogCultureChangeException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
