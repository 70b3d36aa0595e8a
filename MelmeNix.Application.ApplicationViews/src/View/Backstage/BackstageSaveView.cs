namespace MelmeNix.Application.ApplicationViews.View.Backstage
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure.RegionSupport;

    /// <summary>
    /// The backstage Save page's choice of file: the Save As page, where a new or read-only project
    /// (whose Save opens this page) is saved to a folder or a browsed file.
    /// </summary>
    [ViewExport(RegionName = "BackstageSaveRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BackstageSaveView : BackstageSaveAsView
    {
    }
}
