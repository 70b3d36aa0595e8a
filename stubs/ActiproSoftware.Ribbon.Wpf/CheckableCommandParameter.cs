// Stand-in for the Actipro WPF ribbon: the parameter a checkable ribbon control hands to its command.
namespace ActiproSoftware.Windows.Controls.Ribbon.Input
{
    /// <summary>
    /// Tells the command the checked state the control has after the click.
    /// </summary>
    public class CheckableCommandParameter
    {
        public CheckableCommandParameter()
        {
        }

        public CheckableCommandParameter(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        public bool? IsChecked { get; set; }
    }
}
