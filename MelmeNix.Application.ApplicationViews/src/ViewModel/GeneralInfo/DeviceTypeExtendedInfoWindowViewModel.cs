/*
 * Dialog view model that shows a block of device-type extended info text and closes itself on
 * command. DeviceInfoViewModel resolves it by its contract name, calls Initialize with the text,
 * then shows it through the dialog service.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using MelmeNix.Application.ApplicationViews.View.GeneralInfo;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using Cinch;

namespace MelmeNix.Application.ApplicationViews.ViewModel.GeneralInfo 
{
    /// <summary>
    /// Registered as IDialogViewModel under this contract name; the DialogViewModel attribute names
    /// DeviceTypeExtendedInfoWindow as its dialog type.
    /// </summary>
    [Export("DeviceTypeExtendedInfoDialog", typeof (IDialogViewModel))]
    [DialogViewModel(DialogType = typeof (DeviceTypeExtendedInfoWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceTypeExtendedInfoWindowViewModel : DialogViewModelBase
    {
        private string _info;
        private readonly PropertyChangedEventArgs _infoArgs = ObservableHelper.CreateArgs<DeviceTypeExtendedInfoWindowViewModel>(args => args.Info);

        [ImportingConstructor]
        public DeviceTypeExtendedInfoWindowViewModel(IDialogService dialogService) : base(dialogService)
        {
            CloseWindowCommand = new DelegateCommand(CloseWindow);
        }

        public string Info
        {
            get { return _info; }
            set
            {
                if (_info != value)
                {
                    _info = value;
                    NotifyPropertyChanged(_infoArgs);
                }
            }
        }

        public ICommand CloseWindowCommand { get; set; }

        private void CloseWindow()
        {
            CloseDialog();
        }

        public override void Initialize(params object[] parameters)
        {
            // Uses only the first parameter and calls ToString on it, so at least one non-null
            // argument is required and any extra ones are ignored.
            Info = parameters[0].ToString();
        }
    }
}
