/*
 * Catch-all exception with the fixed message "An unexpected error occured.", either standalone or
 * wrapping an inner exception.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public class GenericException : DDPApplicationException
    {
        public GenericException ( ) : base ( "Generic Exception" ) { FormatException ( ) ; }

        public GenericException ( Exception innerException )
            : base ( "Generic Exception" , innerException )
        {
            FormatException ( ) ;
        }

        protected override void FormatException ( )
        {
            base.FormatException ( ) ;
            // The trailing blank lines match the other exceptions in this namespace, whose
            // messages are also followed by two newlines.
            messageText = "An unexpected error occured.\n\n" ;
        }
    }
}
