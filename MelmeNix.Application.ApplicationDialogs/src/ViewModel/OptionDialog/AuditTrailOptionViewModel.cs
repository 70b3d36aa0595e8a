/*
 * Backs the audit-trail tab of the option dialog. It holds the logging switch and the output
 * folder. Values are loaded from the logging service when LoadedCommand runs. The temporary fields
 * remember what was last set, so a reload keeps those values over the stored setting. Choosing a
 * folder checks write access and toggles a warning. Save sends the temporary values to the logging
 * service.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Input;
    using Cinch;
    using Microsoft.Practices.Prism.Commands;
    using CommonServiceLocator;
    using MelmeNix.Application.ApplicationDialogs.Model;
    using MelmeNix.Application.FoundationObjects.Service;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Model;
    using MelmeNix.Application.Services;
    using MelmeNix.Application.UiAutomation;
    using Forms = System.Windows.Forms;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export("AuditTrailOptionViewModel", typeof(IOptionDialogTab))]
    public class AuditTrailOptionViewModel : OptionDialogTabViewModelBase, IOptionDialogTab
    {
        private readonly ILoggingService _loggingService;

        private readonly PropertyChangedEventArgs _isEnableLoggingArgs = ObservableHelper.CreateArgs<AuditTrailOptionViewModel>(args => args.IsEnableAuditTrail);
        private readonly PropertyChangedEventArgs _locationOfOutputFolderForLogFilesArgs = ObservableHelper.CreateArgs<AuditTrailOptionViewModel>(args => args.LocationOfOutputFolderForAuditTrailFiles);
        private readonly PropertyChangedEventArgs _warningTextVisibilityArgs = ObservableHelper.CreateArgs<AuditTrailOptionViewModel>(args => args.WarningTextVisibility);
        private bool _isEnableAuditTrail;
        private string _locationOfOutputFolderForLogFiles;
        /// <summary>
        /// Null until IsEnableAuditTrail changes; any change through the setter fills it, including
        /// one made by RetrieveValues.
        /// </summary>
        private bool? _isEnableAuditTrailTemporary;
        /// <summary>
        /// Filled only by the folder setter; Save sends this field as the location.
        /// </summary>
        private string _locationOfOutputFolderForLogFilesTemporary;
        private Visibility _warningTextVisibility;

        [ImportingConstructor]
        public AuditTrailOptionViewModel(ILoggingService loggingService)
            : base("AuditTrail", loggingService)
        {
            _loggingService = loggingService;
            Title = "OptionDialog_TabHeader_AuditTrailOption";
            Initialize();
            LoadedCommand = new SimpleCommand<object, object>(Loaded);
            // Localization and OEM settings come from the service locator; the title text is
            // expected to have a {0} slot for the application name.
            var localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
            var oemSettings = ServiceLocator.Current.GetInstance<IOEMSettings>();
            TitleText = string.Format(
                CultureInfo.CurrentCulture,
                localizeService.GetLocalizedStringByKey(ResourceCategory.TechnicalDialogString, "AuditTrailOptionTab_Text_Title"),
                oemSettings.ApplicationName);
            WarningTextVisibility = Visibility.Collapsed;
            AutomationId = MelmeNix.Application.UiAutomation.AutomationId.Dialog.OptionDialog.OptionElements.AuditTrailTab;
        }

        public string TitleText { get; set; }

        public bool IsDirty { get; protected set; }

        public Visibility WarningTextVisibility
        {
            get
            {
                return _warningTextVisibility;
            }

            set
            {
                if (_warningTextVisibility != value)
                {
                    _warningTextVisibility = value;
                    NotifyPropertyChanged(_warningTextVisibilityArgs);
                }
            }
        }

        public bool IsEnableAuditTrail
        {
            get
            {
                return _isEnableAuditTrail;
            }

            set
            {
                if (_isEnableAuditTrail != value)
                {
                    _isEnableAuditTrailTemporary = value;
                    _isEnableAuditTrail = value;
                    // IsDirty is also set when RetrieveValues loads a value that differs from the
                    // current field.
                    IsDirty = true;
                    NotifyPropertyChanged(_isEnableLoggingArgs);
                }
            }
        }

        public string LocationOfOutputFolderForAuditTrailFiles
        {
            get
            {
                return _locationOfOutputFolderForLogFiles;
            }

            set
            {
                if (_locationOfOutputFolderForLogFiles != value)
                {
                    _locationOfOutputFolderForLogFilesTemporary = value;
                    _locationOfOutputFolderForLogFiles = value;
                    IsDirty = true;
                    // Write access is rechecked on every change; the warning shows only when the
                    // folder cannot be written, and it is set before the folder change is
                    // announced.
                    WarningTextVisibility = IoAccessChecker.HasWriteAccessToDirectory(_locationOfOutputFolderForLogFiles) ? Visibility.Collapsed : Visibility.Visible;
                    NotifyPropertyChanged(_locationOfOutputFolderForLogFilesArgs);
                }
            }
        }

        public ICommand SelectLocationCommand { get; set; }

        public ICommand LoadedCommand { get; set; }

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
            var currentAuditTrailSetting = _loggingService.RetriveAuditTrailSetting();
            // On the first load the temporary value is null, so the stored setting is used; after
            // the switch has been set to true, a later load keeps true.
            IsEnableAuditTrail = !_isEnableAuditTrailTemporary.HasValue ? currentAuditTrailSetting.IsEnableAuditTrailLogging : _isEnableAuditTrailTemporary.Value;
            // An empty temporary path counts as unset and falls back to the stored location.
            LocationOfOutputFolderForAuditTrailFiles = string.IsNullOrEmpty(_locationOfOutputFolderForLogFilesTemporary) ? currentAuditTrailSetting.AuditTrailLocation : _locationOfOutputFolderForLogFilesTemporary;
        }

        /// <summary>
        /// Opens a Windows Forms folder browser at the current folder; the using block disposes it,
        /// and cancelling leaves the folder unchanged.
        /// </summary>
        public void SelectLocation()
        {
            using (var fileDialog = new Forms.FolderBrowserDialog())
            {
                fileDialog.SelectedPath = LocationOfOutputFolderForAuditTrailFiles;
                if (fileDialog.ShowDialog() == Forms.DialogResult.OK)
                {
                    LocationOfOutputFolderForAuditTrailFiles = fileDialog.SelectedPath;
                }
            }
        }

        public override void Save()
        {
            // The switch falls back to the current property when no temporary value exists; the
            // location has no fallback.
            AuditTrailModel auditTrailModelForSave = new AuditTrailModel
            {
                IsEnableAuditTrailLogging = _isEnableAuditTrailTemporary.HasValue ? _isEnableAuditTrailTemporary.Value : IsEnableAuditTrail,
                AuditTrailLocation = _locationOfOutputFolderForLogFilesTemporary
            };

            _loggingService.UpdateLogSetting(auditTrailModelForSave);
        }
    }
}
