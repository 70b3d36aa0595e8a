using MelmeNix.Runtime;

namespace MelmeNix.DtmInterop.Fdt2From3
{
    public partial class DtmInteropFactoryFdt2From3
    {
        /// <summary>
        /// Set by Initialize.
        /// </summary>
        private IBaseAspects _baseAspects;
    }
}
