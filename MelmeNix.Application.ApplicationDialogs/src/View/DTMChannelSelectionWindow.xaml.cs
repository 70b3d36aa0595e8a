namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for DTMChannelSelectionWindow.xaml
	/// </summary>
	public partial class DTMChannelSelectionWindow
	{
		public DTMChannelSelectionWindow()
		{
			InitializeComponent();
		}
	}
}
