/*
 * Holds the fixed GUID string identifying the progress bar core service.
 */
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.CoreServices
{
    public class ProgressBarCoreService : IServiceInfo
    {
        public static readonly string GUID = "{7A7F81E0-0C97-4152-BA6D-0E82D1D28935}";
    }
}
