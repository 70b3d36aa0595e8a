namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ExportFailedListWindow.xaml
	/// </summary>
	public partial class ExportFailedListWindow
	{
		public ExportFailedListWindow()
		{
			InitializeComponent();
		}
	}
}
