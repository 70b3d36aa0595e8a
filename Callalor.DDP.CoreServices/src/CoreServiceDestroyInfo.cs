namespace Callalor.DDP.CoreServices
{
    /// <summary>
    /// Container with the core service information.
    /// </summary>
    public class CoreServiceDestroyInfo
    {
        /// <summary>
        /// Carries no data; it exists for the ICoreService.Destroy signature.
        /// </summary>
        public CoreServiceDestroyInfo()
        { 
        }
    }//class CoreServiceDestroyInfo
}//namespace Callalor.DDP.CoreServices
