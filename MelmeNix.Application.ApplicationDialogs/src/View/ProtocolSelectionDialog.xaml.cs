namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for ProtocolSelectionDialog.xaml
	/// </summary>
	public partial class ProtocolSelectionDialog
	{
		public ProtocolSelectionDialog()
		{
			InitializeComponent();
		}
	}
}
