/*
 * View model for the error log tool window, exported with a shared MEF creation policy so one
 * instance serves every importer. Error entries raised by the log source are handed to the base
 * class's AddNewLogs, which is limited by the configured maximum error count. Its command set is
 * built only when the error log view announces it has started, because that announcement carries
 * the grid control the commands act on. The auto-scroll flag is saved to user settings every time
 * it changes.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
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
    [ExportViewModel("ErrorLogViewModel")]
    [Export("ErrorLogViewModel", typeof(ILogView))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ErrorLogViewModel : LogViewModelBase
    {
        private static readonly PropertyChangedEventArgs _autoScrollArgs = ObservableHelper.CreateArgs<ErrorLogViewModel>(args => args.AutoScroll);
        private readonly IUserSettings _userSettings;
        private readonly IUserSettingsExtension _userSettingsExtension;
        private readonly IWindowsManagerService _windowsManagerService;

        [ImportingConstructor]
        public ErrorLogViewModel(ILogEventEntry logEventEntry, IWindowsManagerService windowsManagerService, IEventAggregator eventAggregator,
            IApplicationSettings loggingSettings, IMarshal marshal, IFdtProject fdtProject, IUserSettings userSettings, IUserSettingsExtension userSettingsExtension, ILocalizeService localizeService)
            : base(loggingSettings, marshal, fdtProject, localizeService)
        {
            _windowsManagerService = windowsManagerService;
            logEventEntry.ErrorLogAdded += ErrorLogAdded;
            _userSettings = userSettings;
            _userSettingsExtension = userSettingsExtension;
            // The aggregator may be null; in that case no started-event subscription is made and
            // this class never sets Commands.
            if (eventAggregator != null)
                eventAggregator.GetEvent<ErrorLogViewStartedEvent>().Subscribe(OnLogViewStarted);
        }

        public override bool AutoScroll
        {
            get { return _userSettingsExtension.EncapsulationIsAllowAutoScrollForErrorLogView; }
            // Writing the flag saves user settings immediately, then notifies the base class
            // before raising PropertyChanged for AutoScroll.
            set
            {
                _userSettingsExtension.EncapsulationIsAllowAutoScrollForErrorLogView = value;
                _userSettings.Save();
                OnAutoScrollChanged();
                NotifyPropertyChanged(_autoScrollArgs);
            }
        }

        /// <summary>
        /// Reads the flag directly from user settings, while AutoScroll reads and writes it through
        /// the settings extension.
        /// </summary>
        protected override bool IsAutoScrollAllowed
        {
            get
            {
                return _userSettings.IsAllowAutoScrollForErrorLogView;
            }
        }

        protected override int MaxLogItemsCount
        {
            get
            {
                return LoggingSettings.MaxErrorsCount;
            }
        }

        protected void OnLogViewStarted(LogViewStatedEventArgs eventArgs)
        {
            // Each started event replaces Commands with a new set bound to the shared log item
            // collection and the grid control carried by the event.
            Commands = new LogViewCommands(LogEventItems, _windowsManagerService, ToolWindowType.ErrorLogView, eventArgs.GridControl, _userSettings);
        }

        private void ErrorLogAdded(object sender, LogEventArgs e)
        {
            AddNewLogs(e.Logs);
        }
    }
}
