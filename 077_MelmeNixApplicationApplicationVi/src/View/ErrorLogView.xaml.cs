namespace MelmeNix.Application.ApplicationViews.View
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.ApplicationViews.ViewModel;
    using MelmeNix.Application.Infrastructure.RegionSupport;

    /// <summary>
    /// The error log: the errors and warnings the application and the DTMs reported.
    /// </summary>
    [ViewExport(RegionName = "ErrorLogRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ErrorLogView
    {
        public ErrorLogView()
        {
            this.InitializeComponent();

            var viewModel = this.DataContext as LogViewModelBase;
            if (viewModel != null)
            {
                this.Loaded += (sender, e) => viewModel.LoadedCommand.Execute(null);
            }
        }
    }
}
