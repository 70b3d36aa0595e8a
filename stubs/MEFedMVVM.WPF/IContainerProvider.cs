// Stand-in for MEFedMVVM's container provider contract (MEFedMVVM.ViewModelLocator).
using System.ComponentModel.Composition.Hosting;

namespace MEFedMVVM.ViewModelLocator
{
    /// <summary>
    /// Something that hands out the composition container the view models are exported to.
    /// </summary>
    public interface IContainerProvider
    {
        CompositionContainer CreateContainer();
    }
}
