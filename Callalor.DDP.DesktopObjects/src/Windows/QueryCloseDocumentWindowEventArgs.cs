using System;

namespace Callalor.DDP.DesktopObjects.Windows
{
    /// <summary>
    /// Event arguments for "QueryCloseDocumentWindow"
    /// </summary>
    public class QueryCloseDocumentWindowEventArgs : System.EventArgs
    {
        /// <summary>
        /// False unless a handler sets it through CancelClose.
        /// </summary>
        protected bool cancelClose;
        /// <summary>
        /// The parameterless constructor leaves this at the bool default of false.
        /// </summary>
        protected bool raisedByShutdownSequence;

        /// <summary>
        /// Constructor for class QueryCloseDocumentWindowEventArgs
        /// </summary>
        public QueryCloseDocumentWindowEventArgs()
        {
            // Repeats the default false explicitly.
            cancelClose = false;
        }

        /// <summary>
        /// Extended constructor for class QueryCloseDocumentWindowEventArgs 
        /// </summary>
        /// <param name="raisedByShutdownSequence">information whether or not the query is part of a shutdown sequence</param>
        public QueryCloseDocumentWindowEventArgs(bool raisedByShutdownSequence)
        {   
            // Both flags are settable later, so handlers can change them after construction.
            cancelClose = false;
            this.raisedByShutdownSequence = raisedByShutdownSequence;
        }

        /// <summary>
        /// determines whether or not the window could be closed
        /// </summary>
        public bool CancelClose
        {
            get { return cancelClose; }
            // Any handler can set or clear this; the last write before the raiser reads it wins.
            set { cancelClose = value; }
        }

        /// <summary>
        /// determines whether or not the query is part of a shutdown sequence
        /// </summary>
        public bool RaisedByShutdownSequence
        {
            get { return raisedByShutdownSequence; }
            // Writable as well, so a handler can change what later handlers see.
            set { raisedByShutdownSequence = value; }
        }
    }
}
