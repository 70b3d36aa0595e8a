namespace MelmeNix.Application.ApplicationDialogs.View
{
	/// <summary>
	/// Interaction logic for SendEmailFailing.xaml
	/// </summary>
	public partial class SendEmailFailing
	{
		public SendEmailFailing()
		{
			InitializeComponent();
		}
	}
}
