namespace Callalor.DDP.CoreServices
{
    /// <summary>
    /// Container with the core service information.
    /// </summary>
    public class CoreServiceCreateInfo
    {
        /// <summary>
        /// Carries no data; it is passed to ICoreService.Create only as a placeholder argument.
        /// </summary>
        public CoreServiceCreateInfo()
        { 
        }
    }//class CoreServiceCreateInfo
}//namespace Callalor.DDP.CoreServices
