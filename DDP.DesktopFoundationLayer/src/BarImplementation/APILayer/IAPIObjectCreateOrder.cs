namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// An API object that knows the order in which it was created.
    /// </summary>
    public interface IAPIObjectCreateOrder
    {
        /// <summary>
        /// Gets the creation order.
        /// </summary>
        int Order { get; }
    }
}
