/*
 * Code-behind for the log grid in the monitor region. On construction it publishes the grid
 * control through MonitorLogViewStartedEvent. When the data context is a LogViewModelBase, it also
 * connects that view model's async processing events and its grid menu and Loaded commands. While
 * the view model processes a batch, grid refresh is suspended between BeginDataUpdate and
 * EndDataUpdate, and the focused log entry is put back afterwards.
 */
namespace MelmeNix.Application.ApplicationViews.View
{
    using System;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    using Cinch;

    using DevExpress.Data;
    using DevExpress.Xpf.Grid;

    using MelmeNix.Application.ApplicationViews.ViewModel;
    using MelmeNix.Application.Infrastructure.RegionSupport;
    using MelmeNix.Application.Infrastructure.Utility;
    using MelmeNix.Application.Model;
    using Microsoft.Practices.Prism.Events;

    [ViewExport(RegionName="MonitorRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MonitorView
    {
        private LogViewModelBase _logViewModel;

        #region Constructors
        [ImportingConstructor]
        public MonitorView(IEventAggregator eventAggregator)
        {
            this.InitializeComponent();

            // This is read after InitializeComponent so that any data context set in the markup is
            // already present. A context of another type yields null and skips all view-model
            // wiring below.
            this._logViewModel = this.DataContext as LogViewModelBase;
            if (eventAggregator != null)
            {
                // The published arguments carry the grid control itself to the event's
                // subscribers.
                LogViewStatedEventArgs logViewStartedEventArgs = new LogViewStatedEventArgs(GridControlLogEvent);
                eventAggregator.GetEvent<MonitorLogViewStartedEvent>().Publish(logViewStartedEventArgs);
            }

            if (this._logViewModel != null)
            {
                // Started and Completed must come in pairs: each BeginDataUpdate on the grid needs
                // a matching EndDataUpdate, or the grid stays suspended.
                this._logViewModel.AsyncProcessingStarted += this.HandleAsyncProcessingStarted;
                this._logViewModel.AsyncProcessingCompleted += this.HandleAsyncProcessingCompleted;

                // The grid menu is the log menu; Loaded brings back the entry the last batch focused.
                this.MonitorTableView.ShowGridMenu += (sender, e) => ViewCommands.Run(this._logViewModel.ShowGridMenuCommand, sender, e);
                this.Loaded += (sender, e) => ViewCommands.Run(this._logViewModel.LoadedCommand, sender, e);
            }
        }
        #endregion

        #region  DataBinding Methods

        /// <summary>
        /// Handles the AsyncProcessingStarted event of the LogViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Provides information about the event.</param>
        private void HandleAsyncProcessingStarted(object sender, EventArgs e)
        {
            // Moves the call to the UI thread when the event is raised elsewhere, at DataBind
            // priority, and suspends grid refresh while the batch runs.
            this.Dispatcher.InvokeIfRequired(() => this.GridControlLogEvent.BeginDataUpdate(), System.Windows.Threading.DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Handles the AsyncProcessingCompleted event of the LogViewModel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void HandleAsyncProcessingCompleted(object sender, EventArgs e)
        {
            this.Dispatcher.InvokeIfRequired(
                () =>
                    {
                        // The focused entry is captured before EndDataUpdate because resuming
                        // updates can change the view model's FocusedLogEventItem.
                        LogEventItem focusedLogEventItem = null;
                        if (this._logViewModel != null)
                        {
                            focusedLogEventItem = this._logViewModel.FocusedLogEventItem;
                        }

                        this.GridControlLogEvent.EndDataUpdate();

                        // ScrollToLogEvent
                        if (focusedLogEventItem != null && this._logViewModel.FocusedLogEventItem != focusedLogEventItem)
                        {
                            // When the refresh moved focus, the captured entry is written back.
                            // For example, if entry A was focused and the refresh focused another
                            // row, focus returns to A. Nothing is restored when no entry was
                            // focused beforehand.
                            this._logViewModel.FocusedLogEventItem = focusedLogEventItem;
                        }
                    },
                System.Windows.Threading.DispatcherPriority.DataBind);
        }
        #endregion
    }
}
