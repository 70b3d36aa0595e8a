/*
 * Exception for a command lookup that found no registration; it always wraps an inner exception
 * and always carries the fixed text "Command Not Registered.".
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public class CommandNotRegisteredException : DDPApplicationException
    {
        public CommandNotRegisteredException ( Exception innerException ) : base ( "CommandNotRegisteredException", innerException )
        {
            FormatException ( ) ;
        }

        protected override void FormatException ( )
        {
            base.FormatException ( ) ;
            // Overwrites whatever the base formatting put into messageText.
            messageText = "Command Not Registered." ;
        }
    }
}
