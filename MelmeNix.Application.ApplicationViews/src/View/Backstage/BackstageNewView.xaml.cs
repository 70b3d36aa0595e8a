namespace MelmeNix.Application.ApplicationViews.View.Backstage
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.ApplicationViews.ViewModel.Backstage;
    using MelmeNix.Application.Infrastructure.RegionSupport;
    using MelmeNix.Application.Infrastructure.Utility;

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
                // The backstage's tab control loads a page each time its tab is selected: the
                // constant templates come first, then the scanned ones are listed anew.
                this.Loaded += (sender, e) =>
                {
                    ViewCommands.Run(viewModel.LoadedCommand, this, e);
                    viewModel.ControlSelected();
                };
            }
        }
    }
}
