using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// This class allows to add binding to <see cref="StackPanel"/> controls
    /// </summary>
    public partial class BindableStackPanel : StackPanel { }
}
