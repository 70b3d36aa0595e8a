/*
 * Wraps a failed GUID parse, keeping the rejected input in the message; GuidHelper.NormalizeGUID
 * throws it when Guid parsing fails.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public class NormalizeGUIDException : DDPApplicationException
    {
        private readonly string _guid ;

        public NormalizeGUIDException ( string guid ,
                                        Exception innerException )
            : base ( "NormalizeGUIDException" , innerException )
        {
            _guid = guid ;
            FormatException ( ) ;
        }

        protected override void FormatException ( )
        {
            base.FormatException ( ) ;
            // A null input shows as nothing between the colon and the newlines.
            messageText = "The following GUID is in an invalid format: " + _guid + "\n\n" ;
        }
    }
}
