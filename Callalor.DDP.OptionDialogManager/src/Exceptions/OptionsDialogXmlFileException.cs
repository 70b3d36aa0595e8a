using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.OptionDialogService.Exceptions
{
    /// <summary>
    /// Thrown when an option dialog file (IWOptions_*.xml) could not be read.
    /// </summary>
    public class OptionsDialogXmlFileException : DDPApplicationException
    {
        public OptionsDialogXmlFileException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
