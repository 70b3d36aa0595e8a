/*
 * Backs the add-device dialog. Its Add command takes both its availability and its action from a
 * command imported under the name AddDeviceCommandInDialog, and closes the dialog after running
 * it. Its Close command only closes the dialog. The title is read from the localized text
 * resources.
 */
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;
using Cinch;
using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Resources;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    [Export("AddDeviceDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(AddDeviceDialogWindow))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class AddDeviceControlViewModel : DialogViewModelBase
    {
        [ImportingConstructor]
        public AddDeviceControlViewModel(IDialogService dialogService, ILocalizeService localizeService, [Import("AddDeviceCommandInDialog")]ICommand addDeviceInDialog)
            : base(dialogService)
        {
            AddCommand = new SimpleCommand<object, object>(CanAdd, AddExecute);

            AddDeviceInDialog = addDeviceInDialog;
            Title = (localizeService).GetLocalizedStringByKey(ResourceCategory.Text, "AddDeviceDialog_Text_Title");
            CloseCommand = new SimpleCommand<object, object>(CloseExecute);
        }

        public ICommand AddCommand { get; set; }
        public ICommand CloseCommand { get; set; }

        internal ICommand AddDeviceInDialog { get; set; }

        private void AddExecute(object obj)
        {
            AddDeviceInDialog.Execute(obj);
            // The dialog closes only after the imported command's Execute returns; if Execute
            // throws, CloseExecute is never reached and the dialog stays open.
            CloseExecute(obj);
        }

        private bool CanAdd(object args)
        {
            // Add is enabled exactly when the imported command reports that it can execute with
            // the same argument.
            return AddDeviceInDialog.CanExecute(args);
        }

        private void CloseExecute(object obj)
        {
            CloseDialog();
        }
    }
}
