/*
 * Reports a call to an unimplemented method by name; inside this namespace an unqualified
 * NotImplementedException resolves to this class, not System.NotImplementedException.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public class NotImplementedException : DDPApplicationException
    {
        private readonly string _methodname ;

        public NotImplementedException ( string methodname ) : base ( "Method not implemented" )
        {
            _methodname = methodname ;
            FormatException ( ) ;
        }

        protected override void FormatException ( )
        {
            base.FormatException ( ) ;
            // For methodname "Save" the message is "Method not implemented : Save".
            messageText = "Method not implemented : " + _methodname ;
        }
    }
}
