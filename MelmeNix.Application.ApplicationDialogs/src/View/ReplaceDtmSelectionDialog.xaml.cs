namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ReplaceDtmSelectionDialog.xaml
	/// </summary>
	public partial class ReplaceDtmSelectionDialog
	{
		public ReplaceDtmSelectionDialog()
		{
			InitializeComponent();
		}
	}
}
