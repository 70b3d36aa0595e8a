namespace MelmeNix.Application.ApplicationViews.View.GeneralInfo
{
    using System.ComponentModel.Composition;
    using System.Windows.Input;
    using MelmeNix.Application.ApplicationViews.ViewModel.GeneralInfo;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.RegionSupport;

    /// <summary>
    /// The general info panel: device, DTM and notes of the node selected in the network view
    /// or the catalogue; the DTM info dialog shows one of its own.
    /// </summary>
    [ViewExport(RegionName = "GeneralInfoRegion")]
    [Export(typeof(IGeneralInfoView))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class GeneralInfoView : IGeneralInfoView
    {
        public GeneralInfoView()
        {
            this.InitializeComponent();

            var viewModel = this.DataContext as GeneralInfoViewModel;
            if (viewModel != null)
            {
                this.Loaded += (sender, e) => viewModel.LoadedCommand.Execute(e);
                this.Unloaded += (sender, e) => viewModel.UnloadedCommand.Execute(e);

                // Enter and leaving the box commit the tag name; the commands take the box itself.
                var deviceInfoViewModel = (DeviceInfoViewModel)viewModel.DeviceInfoViewModel;
                this.TagNameTextBox.KeyDown += (sender, e) =>
                {
                    if (e.Key == Key.Enter)
                    {
                        deviceInfoViewModel.EnterKeyCommand.Execute(sender);
                    }
                };
                this.TagNameTextBox.LostFocus += (sender, e) => deviceInfoViewModel.TagNameLostFocusCommand.Execute(sender);
            }
        }
    }
}
