/*
 * Service descriptor holding the GUID string under which ProgressBarManager registers itself.
 */
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.ProgressBar
{
    public class ProgressBarService : IServiceInfo
    {
        public static readonly string guid = "{F1C73664-DE66-483e-B38B-1AA182C290FC}";
    }
}
