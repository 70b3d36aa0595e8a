/*
 * Code-behind for a WPF user control that only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace MelmeNix.Application.ApplicationViews.View.GeneralInfo
{
  public partial class DtmInfoView : UserControl
  {
    public DtmInfoView()
    {
      InitializeComponent();
    }
  }
}
