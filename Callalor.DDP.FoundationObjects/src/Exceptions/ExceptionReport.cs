/*
 * Routes exceptions to whatever handler is attached to a static delegate. DoReport validates its
 * arguments, wraps the exception and extra text in an ExceptionReportEventArgs and calls
 * ReportExceptionEvent; with no handler attached, the report is dropped silently. Any exception
 * thrown by a handler is caught and written to the trace, so apart from ArgumentNullException for
 * null arguments, reporting never throws to its caller.
 */
using System;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public class ExceptionReportEventArgs
    {
        private readonly Exception _exception ;
        /// <summary>
        /// The one-argument constructor leaves this as an empty string, not null.
        /// </summary>
        private readonly string _extraText = string.Empty ;

        public ExceptionReportEventArgs ( Exception exception ) {  _exception = exception ; }

        public ExceptionReportEventArgs ( Exception exception , string extra )
        {
            _exception = exception ;
            _extraText = extra ;
        }

        public Exception Exception { get { return _exception ; } }

        public string ExtraText { get { return _extraText ; } }
    }

    public class ExceptionReport
    {
        /// <summary>
        /// Public static field, not an event, so any code can replace or clear the whole handler
        /// list with a plain assignment.
        /// </summary>
        public static ExceptionReportEventHandler ReportExceptionEvent ;

        public static void DoReport ( Exception ex ) { DoReport ( ex , string.Empty ) ; }

        public static void DoReport ( Exception ex , string extra )
        {
            // A null extra also throws, so callers must pass string.Empty rather than null.
            if ( ex == null || extra == null ) throw new ArgumentNullException ( "ex" ) ;
            try
            {
                if ( ReportExceptionEvent != null )
                {
                    var args = new ExceptionReportEventArgs ( ex , extra ) ;
                    // For a multicast delegate, a handler that throws stops the ones after it from
                    // running.
                    ReportExceptionEvent ( args ) ;
                }
            }
            catch ( Exception e )
            {
                // The reporting failure goes only to trace listeners; the original exception is
                // not reported again.
                System.Diagnostics.Trace.WriteLine ( "An exception occured while reporting another exception:" ) ;
                System.Diagnostics.Trace.WriteLine ( e.Message ) ;
            }
        }

        public static void DoReport ( ExceptionListException ex ) { DoReport ( ex , string.Empty ) ; }

        /// <summary>
        /// Same behavior as the Exception overload; the ExceptionListException is passed on
        /// unchanged.
        /// </summary>
        public static void DoReport ( ExceptionListException ex , string extra )
        {
            if ( ex == null || extra == null ) throw new ArgumentNullException ( "ex" ) ;
            try
            {
                if ( ReportExceptionEvent != null )
                {
                    var args = new ExceptionReportEventArgs ( ex , extra ) ;
                    ReportExceptionEvent ( args ) ;
                }
            }
            catch ( Exception  e )
            {
                System.Diagnostics.Trace.WriteLine ( "An exception occured while reporting another exception:" ) ;
                System.Diagnostics.Trace.WriteLine ( e.Message ) ;
            }
        }
    }
}
