namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for VendorRepositoryGTCDialog.xaml
	/// </summary>
	public partial class VendorRepositoryGTCDialog
	{
		public VendorRepositoryGTCDialog()
		{
			InitializeComponent();
		}
	}
}
