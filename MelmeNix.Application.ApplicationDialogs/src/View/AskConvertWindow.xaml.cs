namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for AskConvertWindow.xaml
	/// </summary>
	public partial class AskConvertWindow
	{
		public AskConvertWindow()
		{
			InitializeComponent();
		}
	}
}
