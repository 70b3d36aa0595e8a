namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for UploadDtmToLorveZaDialog.xaml
	/// </summary>
	public partial class UploadDtmToLorveZaDialog
	{
		public UploadDtmToLorveZaDialog()
		{
			InitializeComponent();
		}
	}
}
