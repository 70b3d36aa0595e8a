using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.OptionDialogService.Exceptions
{
    /// <summary>
    /// Thrown when the option dialog schema (IWOptions.xsd) is missing.
    /// </summary>
    public class OptionsDialogSchemaNotFoundException : DDPApplicationException
    {
        public OptionsDialogSchemaNotFoundException(string message) : base(message)
        {
        }
    }
}
