namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for DTMChannelDisplayWindow.xaml
	/// </summary>
	public partial class DTMChannelDisplayWindow
	{
		public DTMChannelDisplayWindow()
		{
			InitializeComponent();
		}
	}
}
