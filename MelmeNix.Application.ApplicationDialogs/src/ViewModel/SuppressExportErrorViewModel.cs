/*
 * Drives the dialog shown when a device's export fails. Initialize sets the localized title and
 * formats the device name into an info line. OK puts the checkbox state into DialogResult and
 * closes the dialog. Cancel closes without setting DialogResult.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Windows.Input;
    using Cinch;
    using Microsoft.Practices.Prism.Commands;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Dialog;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [DialogViewModel(DialogType = typeof(View.SuppressExportErrorWindow))]
    [Export("SuppressExportErrorWindow", typeof(IDialogViewModel))]
    public class SuppressExportErrorViewModel : DialogViewModelBase
    {
        private readonly ILocalizeService _localizeService;
        private static readonly PropertyChangedEventArgs _isSuppressFutureErrorsArgs = ObservableHelper.CreateArgs<SuppressExportErrorViewModel>(args => args.IsSuppressFutureErrors);
        private bool _isSuppressFutureErrors;

        [ImportingConstructor]
        public SuppressExportErrorViewModel(
            IDialogService dialogService,
            ILocalizeService localizeService) : base(dialogService)
        {
            _localizeService = localizeService;
            CancelCommand = new DelegateCommand(CloseWindow);
            OkCommand = new DelegateCommand(Execute);
        }

        public string DeviceInformation { get; set; }

        public bool IsHelpAvailable { get; set; }

        public bool IsSuppressFutureErrors
        {
            get
            {
                return _isSuppressFutureErrors;
            }

            set
            {
                _isSuppressFutureErrors = value;
                NotifyPropertyChanged(_isSuppressFutureErrorsArgs);
            }
        }

        public ICommand OkCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Needs at least one parameter; a non-string first entry becomes null, which string.Format
        /// writes as empty text. The label is expected to have a {0} slot, and formatting uses the
        /// invariant culture.
        /// </summary>
        public override void Initialize(params object[] parameters)
        {
            Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.TechnicalDialogString, "SuppressExportErrorWindow_Text_Title");

            var label = _localizeService.GetLocalizedStringByKey(ResourceCategory.TechnicalDialogString, "SuppressExportErrorWindow_Text_LabelInfo");
            var deviceName = parameters[0] as string;
            DeviceInformation = string.Format(CultureInfo.InvariantCulture, label, deviceName);
            // Set to true on every Initialize call, with no change notification.
            IsHelpAvailable = true;
        }

        private void Execute()
        {
            // DialogResult carries the checkbox, not which button was pressed, so OK with the box
            // unchecked gives false.
            DialogResult = IsSuppressFutureErrors;
            CloseWindow();
        }

        private void CloseWindow()
        {
            CloseDialog();
        }
    }
}
