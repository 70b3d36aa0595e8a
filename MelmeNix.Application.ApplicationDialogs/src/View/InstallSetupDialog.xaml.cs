namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for InstallSetupDialog.xaml
	/// </summary>
	public partial class InstallSetupDialog
	{
		public InstallSetupDialog()
		{
			InitializeComponent();
		}
	}
}
