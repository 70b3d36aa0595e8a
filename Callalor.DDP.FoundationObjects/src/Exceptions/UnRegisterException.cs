/*
 * Wraps a failure while unregistering a command, event handler or service. The constructor saves
 * which kind it was and calls FormatException, which writes the matching fixed message into
 * messageText; the cause is kept as the inner exception.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public class UnRegisterException : DDPApplicationException
    {
        /// <summary>
        /// Read by the switch in FormatException; set just before that call.
        /// </summary>
        private readonly UnRegisteringType _unregType;

        public enum UnRegisteringType
        {
            Command ,
            EventHandler ,
            Service
        }

        public UnRegisterException ( UnRegisteringType unregType ,
                                      Exception innerException )
            : base ( "UnRegisterException" , innerException )
        {
            _unregType = unregType ;
            FormatException ( ) ;
        }

        protected override void FormatException ( )
        {
            base.FormatException ( ) ;
            // Starts empty, so an enum value with no case produces an empty message.
            string result = string.Empty ;

            switch ( _unregType )
            {
                case UnRegisteringType.Command :
                    result = "An Unexpected Error Occured UnRegistering a Command.\n\n" ;
                    break ;
                case UnRegisteringType.EventHandler :
                    result = "An Unexpected Error Occured UnRegistering an EventHandler.\n\n" ;
                    break ;
                case UnRegisteringType.Service :
                    result = "An Unexpected Error Occured UnRegistering a Service.\n\n" ;
                    break ;
            }

            messageText = result ;
        }
    }
}
