namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for InvalidArgumentDialog.xaml
	/// </summary>
	public partial class InvalidArgumentDialog
	{
		public InvalidArgumentDialog()
		{
			InitializeComponent();
		}
	}
}
