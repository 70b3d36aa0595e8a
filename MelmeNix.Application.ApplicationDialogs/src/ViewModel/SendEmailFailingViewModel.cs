/*
 * A dialog view model with no state or commands of its own, exported as "SendEmailFailing"; all
 * its behaviour comes from DialogViewModelBase and the injected dialog service.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    using System.ComponentModel.Composition;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Dialog;

    [PartCreationPolicy(CreationPolicy.NonShared)]
    [DialogViewModel(DialogType = typeof(View.SendEmailFailing))]
    [Export("SendEmailFailing", typeof(IDialogViewModel))]
    public class SendEmailFailingViewModel : DialogViewModelBase
    {
        [ImportingConstructor]
        public SendEmailFailingViewModel(IDialogService dialogService)
            : base(dialogService)
        {
        }
    }
}
