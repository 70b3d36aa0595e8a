namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for SuppressImportErrorWindow.xaml
	/// </summary>
	public partial class SuppressImportErrorWindow
	{
		public SuppressImportErrorWindow()
		{
			InitializeComponent();
		}
	}
}
