namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FinalPage.xaml.
    /// </summary>
    public partial class FinalPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FinalPage"/> class.
        /// </summary>
        public FinalPage()
        {
            // This view has no content of its own; its state lives in FinalPageViewModel.
            InitializeComponent();
        }
    }
}
