namespace MelmeNix.Application.ApplicationViews.View.Backstage
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure.RegionSupport;

    /// <summary>
    /// The backstage Export page: the project as XML, HTML or a PDF report.
    /// </summary>
    [ViewExport(RegionName = "BackstageExportRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackstageExportView
    {
        public BackstageExportView()
        {
            this.InitializeComponent();
        }
    }
}
