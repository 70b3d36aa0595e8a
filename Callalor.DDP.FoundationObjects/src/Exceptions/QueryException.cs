/*
 * Wraps a failure to obtain a command or a service by its ID. The constructor stores the kind and
 * the ID, then FormatException picks the wording for that kind and appends the ID.
 */
using System;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public class QueryException : DDPApplicationException
    {
        private readonly string _guid ;
        /// <summary>
        /// Chooses between the two message wordings below.
        /// </summary>
        private readonly IDType _idType ;

        public enum IDType
        {
            Command ,
            Service
        }

        public QueryException ( IDType idType , string guid , Exception innerException )
            : base ( "QueryException" , innerException )
        {
            _guid = guid ;
            _idType = idType ;
            FormatException ( ) ;
        }

        protected override void FormatException ( )
        {
            base.FormatException ( ) ;
            // An idType outside Command and Service matches no case, so messageText ends up empty.
            string str = string.Empty ;

            switch ( _idType )
            {
                case IDType.Command :
                    // For a command with ID "{abc}" this gives "...Obtaining a Command with ID:
                    // {abc}" followed by two newlines.
                    str = "An Unexpected Error Occured Obtaining a Command with ID: " + _guid + "\n\n" ;
                    break ;
                
                case IDType.Service :
                    str = "An Unexpected Error Occured Obtaining a Service with ID: " + _guid + "\n\n" ;
                    break ;
            }

            messageText = str ;
        }
    }
}
