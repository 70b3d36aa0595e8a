/*
 * Code-behind for the CommDtmConfigPage control, which loads its XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace SensorStudio2.CmdLinePlugin.Wizard
{
  public partial class CommDtmConfigPage : UserControl
  {
    public CommDtmConfigPage()
    {
      InitializeComponent();
    }
  }
}
