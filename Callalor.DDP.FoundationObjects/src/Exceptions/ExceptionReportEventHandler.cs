/*
 * Declares a handler that receives only the exception report arguments, with no sender.
 */
namespace Callalor.DDP.FoundationObjects.Exceptions
{
    public delegate void ExceptionReportEventHandler(ExceptionReportEventArgs args);
}
