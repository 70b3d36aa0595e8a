namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for RenameDeviceWindow.xaml
	/// </summary>
	public partial class RenameDeviceWindow
	{
		public RenameDeviceWindow()
		{
			InitializeComponent();
		}
	}
}
