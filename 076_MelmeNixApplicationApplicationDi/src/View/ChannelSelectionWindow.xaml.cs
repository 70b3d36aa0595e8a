namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ChannelSelectionWindow.xaml
	/// </summary>
	public partial class ChannelSelectionWindow
	{
		public ChannelSelectionWindow()
		{
			InitializeComponent();
		}
	}
}
