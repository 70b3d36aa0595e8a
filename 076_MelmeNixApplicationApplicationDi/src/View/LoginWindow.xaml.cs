namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for LoginWindow.xaml
	/// </summary>
	public partial class LoginWindow
	{
		public LoginWindow()
		{
			InitializeComponent();
		}
	}
}
