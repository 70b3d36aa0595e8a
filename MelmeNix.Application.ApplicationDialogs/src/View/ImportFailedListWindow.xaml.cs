namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ImportFailedListWindow.xaml
	/// </summary>
	public partial class ImportFailedListWindow
	{
		public ImportFailedListWindow()
		{
			InitializeComponent();
		}
	}
}
