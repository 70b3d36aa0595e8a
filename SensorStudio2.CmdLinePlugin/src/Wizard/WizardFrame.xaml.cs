/*
 * Window that shows the wizard frame view model, takes its colours and font from application
 * resources, and closes when the view model raises CloseRequest.
 */
namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using System;
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for WizardFrame.xaml
    /// </summary>
    public partial class WizardFrame : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WizardFrame"/> class.
        /// </summary>
        public WizardFrame(WizardFrameViewModel viewModel)
        {
            this.InitializeComponent();

            viewModel.CloseRequest += this.DoClose;
            this.DataContext = viewModel;
            this.Background = TryFindResource("ApplicationWindowBackgroundBrush") as Brush;
            // Missing theme resources fall back to a font family list, the default font style and
            // a size of 12.
            this.FontFamily = TryFindResource("ApplicationFontFamily") as FontFamily 
                              ?? new FontFamily("Segoe UI,Calibri Light,Microsoft YaHei UI,Arial");
            this.FontStyle = (TryFindResource("ApplicationFontStyle") as FontStyle?)??default;
            this.FontSize = (TryFindResource("ApplicationFontSize") as double?) ?? 12;
            this.Foreground = TryFindResource("ApplicationForegroundBrush") as Brush;
        }

        private void DoClose(object sender, EventArgs args)
        {
            // Close requests from senders other than a WizardFrameViewModel are ignored.
            var vm = sender as WizardFrameViewModel;
            if (vm != null)
            {
                // Both handlers are detached before closing, so the window stops reactivating
                // itself and the view model keeps no reference to it.
                this.Deactivated -= this.WizardFrame_OnDeactivated;
                vm.CloseRequest -= this.DoClose;
                this.Close();
            }
        }

        private void WizardFrame_OnDeactivated(object sender, EventArgs e)
        {
            // Takes activation back whenever the window loses it, for as long as this handler
            // stays attached.
            Activate();
        }
    }
}
