namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ChangeAssignmentDialog.xaml
	/// </summary>
	public partial class ChangeAssignmentDialog
	{
		public ChangeAssignmentDialog()
		{
			InitializeComponent();
		}
	}
}
