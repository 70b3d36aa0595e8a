/*
 * Drives the dialog shown when an import fails. Initialize sets the localized title and formats
 * four caller values into the error message. OK puts the checkbox state into DialogResult and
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
    [DialogViewModel(DialogType = typeof(View.SuppressImportErrorWindow))]
    [Export("SuppressImportErrorWindow", typeof(IDialogViewModel))]
    public class SuppressImportErrorViewModel : DialogViewModelBase
    {
        private readonly ILocalizeService _localizeService;
        private static readonly PropertyChangedEventArgs _isSuppressFutureErrorsArgs = ObservableHelper.CreateArgs<SuppressImportErrorViewModel>(args => args.IsSuppressFutureErrors);
        private bool _isSuppressFutureErrors;

        [ImportingConstructor]
        public SuppressImportErrorViewModel(
            IDialogService dialogService,
            ILocalizeService localizeService) : base(dialogService)
        {
            _localizeService = localizeService;
            CancelCommand = new DelegateCommand(CloseWindow);
            OkCommand = new DelegateCommand(Execute);
        }

        public bool IsHelpAvailable { get; set; }

        /// <summary>
        /// Set only by Initialize and raises no change notification.
        /// </summary>
        public string ErrorMessage { get; set; }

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
        /// Needs at least four parameters, or indexing throws. They fill slots {0} to {3} of the
        /// localized message, are formatted with the invariant culture, and a null entry prints as
        /// empty text.
        /// </summary>
        public override void Initialize(params object[] parameters)
        {
            Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.TechnicalDialogString, "SuppressImportErrorWindow_Text_Title");

            var message = _localizeService.GetLocalizedStringByKey(ResourceCategory.TechnicalDialogString, "SuppressImportErrorWindow_Text_Message");
            ErrorMessage = string.Format(CultureInfo.InvariantCulture, message, parameters[0], parameters[1], parameters[2], parameters[3]);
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
