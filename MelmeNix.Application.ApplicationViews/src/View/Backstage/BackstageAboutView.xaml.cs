namespace MelmeNix.Application.ApplicationViews.View.Backstage
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure.RegionSupport;

    /// <summary>
    /// The backstage About page: versions of the application and its FDT parts, support links.
    /// </summary>
    [ViewExport(RegionName = "BackstageAboutRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackstageAboutView
    {
        public BackstageAboutView()
        {
            this.InitializeComponent();
        }
    }
}
