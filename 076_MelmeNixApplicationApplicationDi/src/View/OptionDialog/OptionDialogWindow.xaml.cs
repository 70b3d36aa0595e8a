namespace MelmeNix.Application.ApplicationDialogs.View.OptionDialog
{
	/// <summary>
	/// Interaction logic for OptionDialogWindow.xaml
	/// </summary>
	public partial class OptionDialogWindow
	{
		public OptionDialogWindow()
		{
			InitializeComponent();
		}
	}
}
