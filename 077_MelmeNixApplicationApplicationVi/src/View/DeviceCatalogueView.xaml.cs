namespace MelmeNix.Application.ApplicationViews.View
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure.RegionSupport;

    /// <summary>
    /// The device catalogue: the installed device types in a grid.
    /// </summary>
    [ViewExport(RegionName = "DeviceCatalogueRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class DeviceCatalogueView
    {
        public DeviceCatalogueView()
        {
            this.InitializeComponent();
        }
    }
}
