namespace MelmeNix.Application.ApplicationViews.View.Backstage
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.ApplicationViews.ViewModel.Backstage;
    using MelmeNix.Application.Infrastructure.RegionSupport;

    /// <summary>
    /// The backstage Open page: recent projects, recent folders and a file browser.
    /// </summary>
    [ViewExport(RegionName = "BackstageOpenRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackstageOpenView
    {
        public BackstageOpenView()
        {
            this.InitializeComponent();

            var viewModel = this.DataContext as BackstageOpenViewModel;
            if (viewModel != null)
            {
                this.Loaded += (sender, e) => viewModel.OpenPageLoadedCommand.Execute(null);
            }
        }
    }
}
