/*
 * Reports a failure while creating a localized string, image or icon resource. The constructor
 * stores the resource kind and then calls FormatException, whose switch turns that kind into a
 * fixed message; no caller text is included.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public class CreateLocalisableResourceException : DDPApplicationException
    {
        /// <summary>
        /// Set before FormatException runs, so the switch sees the value passed to the constructor.
        /// </summary>
        private readonly ResourceType _resourceType ;

        /// <summary>
        /// Each member maps to one message in FormatException.
        /// </summary>
        public enum ResourceType
        {
            StringResource ,
            ImageResource ,
            IconResource
        }

        public CreateLocalisableResourceException ( ResourceType resourceType , Exception innerException )
            : base ( "CreateLocalisableResourceException" , innerException )
        {
            _resourceType = resourceType ;
            FormatException ( ) ;
        }

        protected override void FormatException ( )
        {
            base.FormatException ( ) ;
            // A value outside the three enum members matches no case and leaves messageText as an
            // empty string.
            string result = string.Empty ;

            switch ( _resourceType )
            {
                case ResourceType.StringResource :
                    result = "An Error Occured Creating the Localization String.\n\n" ;
                    break ;

                case ResourceType.ImageResource :
                    result = "An Error Occured Creating the Localization Image.\n\n" ;
                    break ;

                case ResourceType.IconResource :
                    result = "An Error Occured Creating the Localization Icon.\n\n" ;
                    break ;
            }

            messageText = result ;
        }
    }
}
