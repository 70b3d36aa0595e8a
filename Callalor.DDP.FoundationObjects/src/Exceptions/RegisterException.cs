/*
 * Wraps a failure while registering a command, event handler or service. The constructor stores
 * which kind was being registered, then FormatException maps that kind to one fixed message; the
 * inner exception holds the cause.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public class RegisterException : DDPApplicationException
    {
        /// <summary>
        /// Assigned before FormatException is called, so the switch reads the constructor's value.
        /// </summary>
        private readonly RegisteringType _regType;

        public enum RegisteringType
        {
            Command ,
            EventHandler ,
            Service
        }

        public RegisterException ( RegisteringType regType , Exception innerException )
            : base ( "RegisterException" , innerException )
        {
            _regType = regType ;
            FormatException ( ) ;
        }

        protected override void FormatException ( )
        {
            base.FormatException ( ) ;
            // An undefined enum value skips every case and leaves the message empty.
            string str = string.Empty ;

            switch ( _regType )
            {
                case RegisteringType.Command :
                    str = "An Unexpected Error Occured Registering a Command.\n\n" ;
                    break ;
                case RegisteringType.EventHandler :
                    str = "An Unexpected Error Occured Registering an EventHandler.\n\n" ;
                    break ;
                case RegisteringType.Service :
                    str = "An Unexpected Error Occured Registering a Service.\n\n" ;
                    break ;
            }

            messageText = str ;
        }
    }
}
