namespace MelmeNix.Application.ApplicationViews.View
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.ApplicationViews.ViewModel;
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

            var viewModel = this.DataContext as DeviceCatalogueViewModel;
            if (viewModel == null)
            {
                return;
            }

            // The view model works on the grid of this view: its columns, grouping and filter, and
            // on its table view, whose layout rounding Loaded sets first.
            viewModel.DeviceCatalogueControl = this.DeviceCatalogueGrid;
            viewModel.TableView = this.DeviceCatalogueTableView;
            this.Loaded += (sender, e) => viewModel.LoadedCommand.Execute(e);
            this.Unloaded += (sender, e) => viewModel.UnloadedCommand.Execute(e);
        }
    }
}
