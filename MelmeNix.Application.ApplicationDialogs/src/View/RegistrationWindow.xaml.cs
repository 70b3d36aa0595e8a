namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for RegistrationWindow.xaml
	/// </summary>
	public partial class RegistrationWindow
	{
		public RegistrationWindow()
		{
			InitializeComponent();
		}
	}
}
