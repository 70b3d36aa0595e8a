/*
 * Code-behind for a ribbon Menu whose layout comes from XAML, loaded by InitializeComponent when
 * the menu is constructed.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// Interaction logic for RibbonDeviceMenu.xaml
    /// </summary>
    public partial class RibbonDeviceMenu : Menu
    {
        public RibbonDeviceMenu()
        {
            InitializeComponent();
        }
    }
}
