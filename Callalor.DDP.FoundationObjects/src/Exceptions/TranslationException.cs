/*
 * Exception for a failed translation of a string, image, icon or Belsaro text resource. The
 * constructor records the resource kind and the extended info, then FormatException builds a
 * message from the kind; the inner exception carries the underlying cause.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    /// <summary>
    /// Reports a failed resource translation. Only the Belsaro text case includes the extra info
    /// in the message.
    /// </summary>
    public class TranslationException : DDPApplicationException
    {
        private readonly string _extendedinfo ;
        /// <summary>
        /// Selects the message branch in FormatException.
        /// </summary>
        private readonly ResourceType _resourceType ;

        public enum ResourceType
        {
            StringResource ,
            ImageResource ,
            IconResource ,
            BelsaroTextResource
        }

        /// <summary>
        /// Both fields must be set before FormatException is called, because the Belsaro branch
        /// reads _extendedinfo.
        /// </summary>
        public TranslationException ( ResourceType resourceType , string extendedinfo , Exception innerException )
            : base ( "TranslationException" , innerException )
        {
            _resourceType = resourceType ;
            // The extra info is shown only for BelsaroTextResource. The other kinds ignore it.
            _extendedinfo = extendedinfo ;
            FormatException ( ) ;
        }

        protected override void FormatException ( )
        {
            base.FormatException ( ) ;
            string result = string.Empty ;

            // A value outside the four enum members matches no case and leaves the message empty.
            switch ( _resourceType )
            {
                case ResourceType.StringResource :
                    result = "An Unexpected Error Occured Translating a String Resource.\n\n" ;
                    break ;
                
                case ResourceType.ImageResource :
                    result = "An Unexpected Error Occured Translating an Image Resource.\n\n" ;
                    break ;
                
                case ResourceType.IconResource :
                    result = "An Unexpected Error Occured Translating an Icon Resource.\n\n" ;
                    break ;
                
                case ResourceType.BelsaroTextResource :
                    // With extended info "menu.xml" the message ends "Filename/Token: menu.xml"
                    // followed by two newlines; a null value shows as nothing.
                    result = "An Unexpected Error Occured Translating an Belsaro Text Resource.\n\nFilename/Token: " + _extendedinfo + "\n\n" ;
                    break ;
            }

            messageText = result ;
        }
    }
}
