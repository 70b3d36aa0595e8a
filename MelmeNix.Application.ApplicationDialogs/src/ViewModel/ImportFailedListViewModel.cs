using System.ComponentModel;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;
using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// This is the viewModel class for import failed list
    /// </summary>
    [Export("ImportFailedListWindow", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(ImportFailedListWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ImportFailedListViewModel : DialogViewModelBase
    {

        private readonly IClipboardService _clipboardService;
        private readonly IOnlineHelpManager _onlineHelpManager;

        /// <summary>
        /// Initializes a new instance of the ImportFailedListViewModel class
        /// </summary>
        /// <param name="dialogService">DialogService</param>
        /// <param name="localizeService">LocalizeService</param>
        /// <param name="onlineHelpManager">Online help manager</param>
        /// <param name="clipboardService">Clipboard service</param>
        [ImportingConstructor]
        public ImportFailedListViewModel(IDialogService dialogService,
                                         ILocalizeService localizeService,
                                         IOnlineHelpManager onlineHelpManager,
                                         IClipboardService clipboardService)
            : base(dialogService)
        {
            _onlineHelpManager = onlineHelpManager;
            Title = localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "ImportFailedListWindow_Text_Title");
            _clipboardService = clipboardService;
            // Both commands are always executable, so the buttons are never disabled.
            OkCommand = new DelegateCommand(OkExecute);
            CopyToClipboardCommand = new DelegateCommand(CopyToClipboard);
        }

        private string _errorMessage;
        /// <summary>
        /// The event arguments are built once per instance and reused for every change notification
        /// of ErrorMessage.
        /// </summary>
        private readonly PropertyChangedEventArgs _errorMessageArgs = Cinch.ObservableHelper.CreateArgs<ImportFailedListViewModel>(args => args.ErrorMessage);
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                NotifyPropertyChanged(_errorMessageArgs);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the help button should visible.
        /// </summary>
        public bool IsHelpVisible
        {
            // Read on each binding evaluation, so the help button follows the current availability
            // of online help.
            get { return _onlineHelpManager.IsHelpAvailable; }
        }

        public System.Windows.Input.ICommand OkCommand { get; set; }

        /// <summary>
        /// Command to copy dialog text  to clipboard
        /// </summary>
        public System.Windows.Input.ICommand CopyToClipboardCommand { get; set; }

        /// <summary>
        /// Import errors dialog
        /// </summary>
        /// <param name="parameters">Devices failed to import</param>
        public override void Initialize(params object[] parameters)
        {
            // The first parameter is expected to be the text listing the failed imports; a
            // non-string value leaves the message null, and an empty parameter array throws.
            ErrorMessage = parameters[0] as string;
        }

        /// <summary>
        /// Closes import failed list
        /// </summary>
        private void OkExecute()
        {
            // Closes without setting a dialog result; the dialog only reports the failures.
            CloseDialog();
        }

        /// <summary>
        /// Copy to clipboard.
        /// </summary>
        private void CopyToClipboard()
        {
            // Copies exactly the text shown in the dialog, so what the user pastes matches what
            // was displayed.
            _clipboardService.SetText(ErrorMessage);
        }
    }
}
