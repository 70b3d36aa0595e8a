namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for RegularExpressionDialog.xaml
	/// </summary>
	public partial class RegularExpressionDialog
	{
		public RegularExpressionDialog()
		{
			InitializeComponent();
		}
	}
}
