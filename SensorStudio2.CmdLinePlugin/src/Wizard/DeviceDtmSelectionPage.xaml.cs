/*
 * Code-behind for the device DTM selection page; its constructor loads the XAML markup.
 */
using System.Windows.Controls;

namespace SensorStudio2.CmdLinePlugin.Wizard
{
    public partial class DeviceDtmSelectionPage : UserControl
    {
        public DeviceDtmSelectionPage()
        {
            InitializeComponent();
        }
    }
}
