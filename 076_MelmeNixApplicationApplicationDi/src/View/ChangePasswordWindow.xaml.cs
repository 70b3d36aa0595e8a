namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ChangePasswordWindow.xaml
	/// </summary>
	public partial class ChangePasswordWindow
	{
		public ChangePasswordWindow()
		{
			InitializeComponent();
		}
	}
}
