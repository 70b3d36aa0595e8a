namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ExceptionDialog.xaml
	/// </summary>
	public partial class ExceptionDialog
	{
		public ExceptionDialog()
		{
			InitializeComponent();
		}
	}
}
