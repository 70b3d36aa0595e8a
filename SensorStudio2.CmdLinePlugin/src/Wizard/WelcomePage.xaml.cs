namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for WelcomePage.xaml
    /// </summary>
    public partial class WelcomePage : UserControl
    {
        /// <summary>
        /// The first page's view; its view model may create a new project on load.
        /// </summary>
        public WelcomePage()
        {
            InitializeComponent();
        }
    }
}
