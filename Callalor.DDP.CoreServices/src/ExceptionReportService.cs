/*
 * Holds the fixed GUID string that identifies the exception report service.
 */
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.CoreServices
{
    public class ExceptionReportService : IServiceInfo
    {
        public static readonly string GUID = "{D7FD7E6C-DAE3-4097-960A-103EC0F31CF7}";
    }//class ExceptionReporService
}
