namespace Callalor.DDP.CoreServices
{
    /// <summary>
    /// Interface that has create method.
    /// </summary>
    public interface ICoreService
    {
        /// <summary>
        /// Method-function, that creates DDP core service.
        /// </summary>
        /// <param name="info">Container with any data.</param>
        void Create( CoreServiceCreateInfo info );
        /// <summary>
        /// Method-function, that destroys DDP core service.
        /// </summary>
        /// <param name="info">Container with any data.</param>
        void Destroy( CoreServiceDestroyInfo info );
    }//interface ICoreService
}//namespace Callalor.DDP.Coreservices
