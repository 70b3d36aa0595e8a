namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for DtmInfoWindow.xaml
	/// </summary>
	public partial class DtmInfoWindow
	{
		public DtmInfoWindow()
		{
			InitializeComponent();
		}
	}
}
