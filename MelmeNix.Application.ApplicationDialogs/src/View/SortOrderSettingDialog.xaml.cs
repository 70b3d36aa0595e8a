namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for SortOrderSettingDialog.xaml
	/// </summary>
	public partial class SortOrderSettingDialog
	{
		public SortOrderSettingDialog()
		{
			InitializeComponent();
		}
	}
}
