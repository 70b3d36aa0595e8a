/*
 * Shows a message about a failed export and lets the user copy it to the clipboard. Initialize
 * takes the message text as parameters[0] and sets the localized title. OK closes the dialog
 * without setting DialogResult, and Copy passes the current ErrorMessage to the clipboard service.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.OnlineHelp;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    [Export("ExportFailedListWindow", typeof(IDialogViewModel))]
    [Infrastructure.Dialog.DialogViewModel(DialogType = typeof(View.ExportFailedListWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExportFailedListViewModel : Infrastructure.Dialog.DialogViewModelBase
    {
        private readonly ILocalizeService _localizeService;
        private readonly IClipboardService _clipboardService;

        public string ErrorMessage { get; set; }
        public bool IsHelpAvailable { get; set; }
        public ICommand OkCommand { get; set; }
        public ICommand CopyToClipboardCommand { get; set; }

        [ImportingConstructor]
        public ExportFailedListViewModel(
            Infrastructure.IDialogService dialogService, 
            ILocalizeService localizeService,
            IClipboardService clipboardService)
            : base(dialogService)
        {
            _localizeService = localizeService;
            _clipboardService = clipboardService;
            OkCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(Execute);
            CopyToClipboardCommand = new Microsoft.Practices.Prism.Commands.DelegateCommand(CopyToClipboard);
        }

        public override void Initialize(params object[] parameters)
        {
            Title = _localizeService.GetLocalizedStringByKey(Infrastructure.ResourceCategory.DataManagementResource, "ExportFailedListWindow_Title_Name");
            // A non-string first parameter becomes null through the as cast, and that null is what
            // Copy would then pass on.
            ErrorMessage = parameters[0] as string;
            // Help is switched off for this dialog each time it is initialized.
            IsHelpAvailable = false;
        }

        private void Execute()
        {
            this.CloseDialog();
        }

        private void CopyToClipboard()
        {
            // Reads ErrorMessage at the moment of the click, so any later assignment to the
            // property is what gets copied.
            _clipboardService.SetText(ErrorMessage);
        }
    }
}
