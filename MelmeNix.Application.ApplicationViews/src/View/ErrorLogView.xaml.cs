namespace MelmeNix.Application.ApplicationViews.View
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.ApplicationViews.ViewModel;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.RegionSupport;
    using MelmeNix.Application.Infrastructure.Utility;
    using Microsoft.Practices.Prism.Events;

    /// <summary>
    /// The error log: the errors and warnings the application and the DTMs reported.
    /// </summary>
    [ViewExport(RegionName = "ErrorLogRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class ErrorLogView
    {
        [ImportingConstructor]
        public ErrorLogView(IEventAggregator eventAggregator)
        {
            this.InitializeComponent();

            // The error log's view model builds its commands on the grid this event hands on, as
            // the monitor view does for the monitor.
            if (eventAggregator != null)
            {
                eventAggregator.GetEvent<ErrorLogViewStartedEvent>().Publish(new LogViewStatedEventArgs(GridControlLogEvent));
            }

            var viewModel = this.DataContext as LogViewModelBase;
            if (viewModel != null)
            {
                this.ErrorLogTableView.ShowGridMenu += (sender, e) => ViewCommands.Run(viewModel.ShowGridMenuCommand, sender, e);
                this.Loaded += (sender, e) => ViewCommands.Run(viewModel.LoadedCommand, sender, e);
            }
        }
    }
}
