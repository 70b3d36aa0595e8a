// Stand-in for Prism 4's module contract (Microsoft.Practices.Prism.Modularity).
namespace Microsoft.Practices.Prism.Modularity
{
    /// <summary>
    /// A module of the application; the bootstrapper calls Initialize once it has composed it.
    /// </summary>
    public interface IModule
    {
        void Initialize();
    }
}
