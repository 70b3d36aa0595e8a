using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.OptionDialogService.Exceptions
{
    /// <summary>
    /// Thrown when the option dialog's node order file (IWOptions.xml) could not be read.
    /// </summary>
    public class OptionsDialogNodeOrderFileException : DDPApplicationException
    {
        public OptionsDialogNodeOrderFileException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
