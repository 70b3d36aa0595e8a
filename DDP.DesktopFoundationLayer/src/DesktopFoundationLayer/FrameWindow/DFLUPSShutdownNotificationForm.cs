using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.DesktopFoundationLayer.FrameWindow
{
	/// <summary>
	/// Tells the user that the desktop shuts down because the power supply (UPS) asks for it.
	/// </summary>
	public class DFLUPSShutdownNotificationForm : Form
	{
		private readonly Label _messageLabel;

		public DFLUPSShutdownNotificationForm(Icon icon)
		{
			_messageLabel = new Label();
			_messageLabel.Dock = DockStyle.Fill;
			_messageLabel.TextAlign = ContentAlignment.MiddleCenter;
			_messageLabel.Text = "The power supply reports a failure. The desktop is shutting down.";
			Controls.Add(_messageLabel);

			Icon = icon;
			Text = "Shutdown";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			TopMost = true;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 90);
		}
	}
}
