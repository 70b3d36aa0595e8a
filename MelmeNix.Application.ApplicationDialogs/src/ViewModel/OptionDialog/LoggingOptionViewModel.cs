/*
 * Backs the logging options tab: enabling logging, writing error log messages, writing FDT monitor
 * messages, and the folder for log files. Values are not read in the constructor but when the view
 * raises LoadedCommand. They come from ILoggingService unless the user already changed them in
 * this instance. Each setter records the new value in a shadow field and marks IsDirty, and the
 * folder setter also checks write access to show or hide a warning. Save builds a LogModel from
 * the current properties and passes it to ILoggingService.UpdateLogSetting.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Cinch;
using MelmeNix.Application.ApplicationDialogs.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
    /// <summary>
    /// MEF exports this tab as an IOptionDialogTab; NonShared gives each import its own instance
    /// with its own shadow values.
    /// </summary>
    [Export("LoggingOptionViewModel", typeof(IOptionDialogTab))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LoggingOptionViewModel : OptionDialogTabViewModelBase, IOptionDialogTab
    {
        private readonly ILoggingService _loggingService;
        private bool _isEnableLogging;
        private bool _isWriteErrorLogMessage;
        private bool _isWriteFdtMonitorMessage;
        private string _locationOfOutputFolderForLogFiles;
        /// <summary>
        /// Shadow copies of the last values assigned through the setters. Null, or for the folder
        /// an empty string, means nothing has been assigned yet, and RetrieveValues then falls back
        /// to the stored LogModel.
        /// </summary>
        private bool? _isEnableLoggingTemporary;
        private bool? _isWriteErrorLogMessageTemporary;
        private bool? _isWriteFdtMonitorMessageTemporary;
        private string _locationOfOutputFolderForLogFilesTemporary;
        private Visibility _warningTextVisibility;

        public string TitleText { get; set; }

        /// <summary>
        /// Set true by any setter that changes a value, including assignments made while loading;
        /// nothing in this class sets it back to false.
        /// </summary>
        public bool IsDirty { get; protected set; }

        public Visibility WarningTextVisibility
        {
            get { return _warningTextVisibility; }
            set
            {
                if (_warningTextVisibility != value)
                {
                    _warningTextVisibility = value;
                    NotifyPropertyChanged(_warningTextVisibilityArgs);
                }
            }
        }

        public bool IsEnableLogging
        {
            get { return _isEnableLogging; }
            set
            {
                if (_isEnableLogging != value)
                {
                    _isEnableLoggingTemporary = value;
                    _isEnableLogging = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_isEnableLoggingArgs);
                }
            }
        }

        public bool IsWriteErrorLogMessage
        {
            get { return _isWriteErrorLogMessage; }
            set
            {
                if (_isWriteErrorLogMessage != value)
                {
                    _isWriteErrorLogMessageTemporary = value;
                    _isWriteErrorLogMessage = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_isWriteErrorLogMessageArgs);
                }
            }
        }

        public bool IsWriteFdtMonitorMessage
        {
            get { return _isWriteFdtMonitorMessage; }
            set
            {
                if (_isWriteFdtMonitorMessage != value)
                {
                    _isWriteFdtMonitorMessageTemporary = value;
                    _isWriteFdtMonitorMessage = value;
                    IsDirty = true;
                    NotifyPropertyChanged(_isWriteFdtMonitorMessageArgs);
                }
            }
        }

        public string LocationOfOutputFolderForLogFiles
        {
            get { return _locationOfOutputFolderForLogFiles; }
            set
            {
                if (_locationOfOutputFolderForLogFiles != value)
                {
                    _locationOfOutputFolderForLogFilesTemporary = value;
                    _locationOfOutputFolderForLogFiles = value;
                    IsDirty = true;
                    // A folder without write access makes the warning text visible and a writable
                    // folder hides it again; this happens before the change notification for the
                    // folder itself.
                    WarningTextVisibility = IoAccessChecker.HasWriteAccessToDirectory(_locationOfOutputFolderForLogFiles) ?
                                                Visibility.Collapsed : Visibility.Visible;
                    NotifyPropertyChanged(_locationOfOutputFolderForLogFilesArgs);
                }
            }
        }

        public ICommand SelectLocationCommand { get; set; }

        public ICommand LoadedCommand { get; set; }

        /// <summary>
        /// Cached event args, so each change notification reuses one instance per property.
        /// </summary>
        private readonly PropertyChangedEventArgs _isEnableLoggingArgs = ObservableHelper.CreateArgs<LoggingOptionViewModel>(args => args.IsEnableLogging);
        private readonly PropertyChangedEventArgs _isWriteErrorLogMessageArgs = ObservableHelper.CreateArgs<LoggingOptionViewModel>(args => args.IsWriteErrorLogMessage);
        private readonly PropertyChangedEventArgs _isWriteFdtMonitorMessageArgs = ObservableHelper.CreateArgs<LoggingOptionViewModel>(args => args.IsWriteFdtMonitorMessage);
        private readonly PropertyChangedEventArgs _locationOfOutputFolderForLogFilesArgs = ObservableHelper.CreateArgs<LoggingOptionViewModel>(args => args.LocationOfOutputFolderForLogFiles);
        private readonly PropertyChangedEventArgs _warningTextVisibilityArgs = ObservableHelper.CreateArgs<AuditTrailOptionViewModel>(args => args.WarningTextVisibility);

        [ImportingConstructor]
        public LoggingOptionViewModel(ILoggingService loggingService)
            :base(OptionsTabNames.Logging,loggingService)
        {
            _loggingService = loggingService;
            Title = "OptionDialog_TabHeader_LoggingOption";
            
            // Initialize creates SelectLocationCommand; the settings themselves are loaded later
            // through LoadedCommand.
            Initialize();
            LoadedCommand = new SimpleCommand<object, object>(Loaded);

            ILocalizeService localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
            IOEMSettings oemSettings = ServiceLocator.Current.GetInstance<IOEMSettings>();
            TitleText = string.Format(CultureInfo.CurrentCulture,
                    localizeService.GetLocalizedStringByKey(ResourceCategory.GUI,
                                                            "LoggingOptionTab_Text_Title"), oemSettings.ApplicationName);
            // The warning starts hidden and is first evaluated when a folder is assigned.
            WarningTextVisibility = Visibility.Collapsed;

            AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.OptionElements.LoggingTab;
        }

        
        /// <summary>
        /// Runs each time the view raises LoadedCommand, so the tab can be loaded repeatedly
        /// without losing edits kept in the shadow fields.
        /// </summary>
        private void Loaded(object obj)
        {
            RetrieveValues();
        }

        private void Initialize()
        {
            SelectLocationCommand = new DelegateCommand(SelectLocation);
        }

        private void RetrieveValues()
        {
            LogModel logmodel = _loggingService.RetriveLogSetting();
            // Assigning through the setters means that a stored value differing from the current
            // field marks IsDirty and fills the shadow field. Example: stored IsEnableLogging true
            // and no earlier edit gives true here. That changes the field from false and sets
            // IsDirty.
            IsEnableLogging = _isEnableLoggingTemporary.HasValue ? _isEnableLoggingTemporary.Value : logmodel.IsEnableLogging;
            IsWriteErrorLogMessage = _isWriteErrorLogMessageTemporary.HasValue ? _isWriteErrorLogMessageTemporary.Value : logmodel.IsWriteErrorLogMessage;
            IsWriteFdtMonitorMessage = _isWriteFdtMonitorMessageTemporary.HasValue ? _isWriteFdtMonitorMessageTemporary.Value : logmodel.IsWriteFdtMonitorMessage;
            // An empty or null shadow folder falls back to the stored location, so a blank folder
            // is not kept as an edit.
            LocationOfOutputFolderForLogFiles = string.IsNullOrEmpty(_locationOfOutputFolderForLogFilesTemporary)
                                                    ? logmodel.Location
                                                    : _locationOfOutputFolderForLogFilesTemporary;
        }

        /// <summary>
        /// Opens a Windows Forms folder picker preset to the current folder. Only OK assigns the
        /// chosen path, which runs the write access check, and Cancel leaves everything unchanged.
        /// The using block disposes the dialog.
        /// </summary>
        public void SelectLocation()
        {
            using (var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                folderBrowserDialog.SelectedPath = LocationOfOutputFolderForLogFiles;
                if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    LocationOfOutputFolderForLogFiles = folderBrowserDialog.SelectedPath;
                }
            }
        }

        public override void Save()
        {
            // With logging disabled, both message options are forced off through their setters
            // before the model is built. They therefore raise change notifications, and the saved
            // model has them off whenever logging is off.
            if (IsEnableLogging == false)
            {
                IsWriteErrorLogMessage = false;
                IsWriteFdtMonitorMessage = false;
            }

            var logModel = new LogModel
            {
                IsEnableLogging = IsEnableLogging,
                IsWriteErrorLogMessage = IsWriteErrorLogMessage,
                IsWriteFdtMonitorMessage = IsWriteFdtMonitorMessage,
                Location = LocationOfOutputFolderForLogFiles
            };
            // SaveCustomOptions runs after the log settings are handed to the service.
            _loggingService.UpdateLogSetting(logModel);
            SaveCustomOptions();
        }
    }
}
