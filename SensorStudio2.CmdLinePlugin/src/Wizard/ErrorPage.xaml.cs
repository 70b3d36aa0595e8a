namespace SensorStudio2.CmdLinePlugin.Wizard
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ErrorPage.xaml.
    /// </summary>
    public partial class ErrorPage : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorPage"/> class.
        /// </summary>
        public ErrorPage()
        {
            // Shown by PageViewerControl in place of a page whose load set HasError.
            InitializeComponent();
        }
    }
}
