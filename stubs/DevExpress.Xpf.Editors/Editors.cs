// Stand-in for the DevExpress WPF editors library (DevExpress.Xpf.Editors): text and combo box editors.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    /// <summary>
    /// Single-line text editor.
    /// </summary>
    public class TextEdit : TextBox
    {
    }

    /// <summary>
    /// Combo box whose drop-down is opened and closed through IsPopupOpen as well.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(ComboBoxEdit),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsPopupOpenChanged));

        /// <summary>
        /// Unlike DevExpress, whose ComboBoxEdit is not a WPF ComboBox and has no IsDropDownOpen,
        /// this stub derives from ComboBox and keeps IsDropDownOpen and IsPopupOpen equal both
        /// ways.
        /// </summary>
        static ComboBoxEdit()
        {
            IsDropDownOpenProperty.OverrideMetadata(typeof(ComboBoxEdit),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsDropDownOpenChanged));
        }

        public bool IsPopupOpen
        {
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        private static void OnIsPopupOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (ComboBoxEdit)d;
            if (edit.IsDropDownOpen != (bool)e.NewValue)
            {
                edit.IsDropDownOpen = (bool)e.NewValue;
            }
        }

        private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var edit = (ComboBoxEdit)d;
            if (edit.IsPopupOpen != (bool)e.NewValue)
            {
                edit.IsPopupOpen = (bool)e.NewValue;
            }
        }
    }
}
