namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for SuppressExportErrorWindow.xaml
	/// </summary>
	public partial class SuppressExportErrorWindow
	{
		public SuppressExportErrorWindow()
		{
			InitializeComponent();
		}
	}
}
