/*
 * Shows the Save As page and, when the XAML sets a BackstageSaveAsViewModel as data context, runs
 * its page-loaded command on every Loaded event.
 */
namespace MelmeNix.Application.ApplicationViews.View.Backstage
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.ApplicationViews.ViewModel.Backstage;
    using MelmeNix.Application.Infrastructure.RegionSupport;

    /// <summary>
    /// The backstage Save As page: the folders a project can be saved to.
    /// </summary>
    [ViewExport(RegionName = "BackstageSaveAsRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackstageSaveAsView
    {
        public BackstageSaveAsView()
        {
            this.InitializeComponent();

            // Read right after InitializeComponent, so only a data context set in XAML gets the
            // hook.
            var viewModel = this.DataContext as BackstageSaveAsViewModel;
            if (viewModel != null)
            {
                this.Loaded += (sender, e) => viewModel.SaveAsPageLoadedCommand.Execute(null);
            }
        }
    }
}
