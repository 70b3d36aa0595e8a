/*
 * View model for the monitor log tool window, shared through MEF under the LogViewModel contract.
 * General log entries from the log source flow into the base class's AddNewLogs, which is limited
 * by the configured maximum message count. The auto-scroll flag is saved to user settings whenever
 * it is set. Commands for the window are created only when the monitor view's started event
 * supplies its grid control, and a static criterion limits rows to five info types.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using DevExpress.Data.Filtering;
using MEFedMVVM.ViewModelLocator;
using Microsoft.Practices.Prism.Events;
using MelmeNix.Application.ApplicationViews.Command;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using Cinch;
using System;

namespace MelmeNix.Application.ApplicationViews.ViewModel
{
	[ExportViewModel("LogViewModel")]
	[Export("LogViewModel", typeof(ILogView))]
	[PartCreationPolicy(CreationPolicy.Shared)]
    public class MonitorLogViewModel : LogViewModelBase
    {
        private static readonly PropertyChangedEventArgs _autoScrollArgs = ObservableHelper.CreateArgs<MonitorLogViewModel>(args => args.AutoScroll);
        private readonly IUserSettings _userSettings;
        private readonly IUserSettingsExtension _userSettingsExtension;
        private readonly IWindowsManagerService _windowsManagerService;

        [ImportingConstructor]
        public MonitorLogViewModel(ILogEventEntry logEventEntry, IWindowsManagerService windowsManagerService, IEventAggregator eventAggregator, 
            IApplicationSettings loggingSettings, IMarshal marshal, IFdtProject fdtProject, IUserSettings userSettings, IUserSettingsExtension userSettingsExtension, ILocalizeService localizeService) 
            : base(loggingSettings, marshal, fdtProject, localizeService)
        {
            _windowsManagerService = windowsManagerService;
            _userSettings = userSettings;
            _userSettingsExtension = userSettingsExtension;
            // Without an aggregator, no started event is received and this class never sets
            // Commands.
            if (eventAggregator != null)
                eventAggregator.GetEvent<MonitorLogViewStartedEvent>().Subscribe(OnLogViewStarted);
            logEventEntry.LogAdded += MonitorLogAdded;
        }

        /// <summary>
        /// A new InOperator is built on each read. For example, a row whose InfoTypeForDisplay is
        /// Warning passes, and any value outside the five listed strings fails.
        /// </summary>
        public static CriteriaOperator DefaultDataFilter
        {
            get { return new InOperator("InfoTypeForDisplay", new string[] { "FdtInfo", "Info", "Warning", "Error", "Exception" }); }
        }

        public override bool AutoScroll
        {
            get { return _userSettingsExtension.EncapsulationIsAllowAutoScrollForMonitorView; }
            set
            {
                // This uses the same save-then-notify order as the error log view, but applies it
                // to the monitor view flag.
                _userSettingsExtension.EncapsulationIsAllowAutoScrollForMonitorView = value;
                _userSettings.Save();
                OnAutoScrollChanged();
                NotifyPropertyChanged(_autoScrollArgs);
            }
        }

        protected override int MaxLogItemsCount
        {
            get
            {
                return LoggingSettings.MaxMessagesCount;
            }
        }

        protected override bool IsAutoScrollAllowed
        {
            get
            {
                return _userSettings.IsAllowAutoScrollForMonitorView;
            }
        }


        protected void OnLogViewStarted(LogViewStatedEventArgs eventArgs)
        {
            // Replaces Commands with a set bound to the shared log items and to the grid control
            // from the event.
            Commands = new LogViewCommands(LogEventItems, _windowsManagerService, ToolWindowType.MonitorView,eventArgs.GridControl, _userSettings);
        }

        private void MonitorLogAdded(object sender, LogEventArgs e)
        {
            AddNewLogs(e.Logs);
        }
    }
}
