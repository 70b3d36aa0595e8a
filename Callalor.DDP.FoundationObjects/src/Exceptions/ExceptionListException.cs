/*
 * Exception that carries an ArrayList of further items alongside its own message and optional
 * inner exception.
 */
using System;
using System.Collections;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public class ExceptionListException : DDPApplicationException
    {
        private readonly ArrayList _innerList ;

        /// <summary>
        /// Every constructor creates the list, so InnerList is never null.
        /// </summary>
        public ExceptionListException ( ) { _innerList = new ArrayList ( ) ; }

        public ExceptionListException ( string str ) : base ( str ) { _innerList = new ArrayList ( ) ; }

        public ExceptionListException ( string str , Exception ex ) : base ( str , ex ) { _innerList = new ArrayList ( ) ; }

        /// <summary>
        /// Returns the live list; callers add to or read from it directly.
        /// </summary>
        public ArrayList InnerList { get { return _innerList ; } }
    }
}
