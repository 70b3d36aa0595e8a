/*
 * Hosts an injected general-info view inside a dialog. The constructor tags the view with its help
 * topic and tells the view's model that it is shown in a dialog. The only command closes the
 * dialog.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Infrastructure.OnlineHelp;

using Microsoft.Practices.Prism.Commands;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    [Export("DtmInfoDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(View.DtmInfoWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DtmInfoWindowViewModel : DialogViewModelBase
    {
        [ImportingConstructor]
        public DtmInfoWindowViewModel(IDialogService dialogService, IGeneralInfoView generalInfoView)
            : base(dialogService)
        {
            // The injected view must be a FrameworkElement whose DataContext is an
            // IGeneralInfoViewModel; otherwise the next two lines throw.
            GeneralInfoView = generalInfoView as FrameworkElement;
            OnlineHelpManager.SetHelpTopic(GeneralInfoView, HelpTopic.DtmGeneralInfoView);
            (GeneralInfoView.DataContext as IGeneralInfoViewModel).IsLoadedInDialog = true;

            CloseWindowCommand = new DelegateCommand(CloseWindow);
        }

        private void CloseWindow()
        {
            CloseDialog();
        }

        public ICommand CloseWindowCommand { get; set; }
        public FrameworkElement GeneralInfoView { get; set; }
    }
}
