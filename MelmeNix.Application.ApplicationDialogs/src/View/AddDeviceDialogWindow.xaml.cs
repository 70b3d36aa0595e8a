namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for AddDeviceDialogWindow.xaml
	/// </summary>
	public partial class AddDeviceDialogWindow
	{
		public AddDeviceDialogWindow()
		{
			InitializeComponent();
		}
	}
}
