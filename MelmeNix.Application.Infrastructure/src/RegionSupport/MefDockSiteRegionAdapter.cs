/*
 * Exposes the docking library's Prism DockSite region adapter as a MEF export, with MEF passing
 * the region behavior factory to the base constructor.
 */
using System.ComponentModel.Composition;
using ActiproSoftware.Windows.Prism.Regions;
using Microsoft.Practices.Prism.Regions;

namespace MelmeNix.Application.Infrastructure.RegionSupport
{
    [Export]
    public class MefDockSiteRegionAdapter : DockSiteRegionAdapter
    {
        [ImportingConstructor]
        public MefDockSiteRegionAdapter(IRegionBehaviorFactory regionBehaviorFactory)
            : base(regionBehaviorFactory)
        {
        }
    }
}
