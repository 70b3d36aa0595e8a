using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews
{
    /// <summary>
    /// This class allows to add binding to ribbon text box controls.
    /// </summary>
    public class BindableRibbonTextBox : ComboTextBoxElement { }
}
