namespace MelmeNix.Application.ApplicationViews.View.Backstage
{
    using System.ComponentModel.Composition;
    using Cinch;
    using MelmeNix.Application.ApplicationViews.ViewModel.Backstage;
    using MelmeNix.Application.Infrastructure.RegionSupport;

    /// <summary>
    /// The backstage New page: the project templates a new project starts from.
    /// </summary>
    [ViewExport(RegionName = "BackstageNewRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackstageNewView
    {
        public BackstageNewView()
        {
            this.InitializeComponent();

            var viewModel = this.DataContext as BackstageNewViewModel;
            if (viewModel != null)
            {
                this.Loaded += (sender, e) => viewModel.LoadedCommand.Execute(new EventToCommandArgs(this, viewModel.LoadedCommand, null, e));
            }
        }
    }
}
