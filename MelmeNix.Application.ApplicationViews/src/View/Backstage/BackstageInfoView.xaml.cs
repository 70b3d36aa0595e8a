namespace MelmeNix.Application.ApplicationViews.View.Backstage
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure.RegionSupport;

    /// <summary>
    /// The backstage Info page: name, place, size and dates of the open project.
    /// </summary>
    [ViewExport(RegionName = "BackstageInfoRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackstageInfoView
    {
        public BackstageInfoView()
        {
            this.InitializeComponent();
        }
    }
}
