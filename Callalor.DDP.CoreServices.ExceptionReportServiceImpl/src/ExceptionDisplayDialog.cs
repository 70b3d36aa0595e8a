using System;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.CoreServices.ExceptionReportManager
{
    /// <summary>
    /// Tells the user that an unexpected error occurred and offers its details, a copy of the
    /// report on the clipboard and a report folder. The report manager shows it modally while it
    /// handles the report.
    /// </summary>
    internal class ExceptionDisplayDialog : Form
    {
        private readonly Label _message;
        private readonly TextBox _extraText;
        private readonly Button _details;
        private readonly Button _copyToClipboard;
        private readonly Button _createErrorReport;
        private readonly Button _close;

        /// <summary>Raised when the user asks for the details of the error.</summary>
        public event EventHandler DisplayDetails;

        /// <summary>Raised when the user asks for a report folder.</summary>
        public event EventHandler CreateErrorReport;

        /// <summary>Raised when the user asks for the report on the clipboard.</summary>
        public event EventHandler CopyToClipboard;

        public ExceptionDisplayDialog()
        {
            _message = new Label { Name = "_message", Location = new Point(12, 12), Size = new Size(516, 40) };
            _extraText = new TextBox { Name = "_extraText", Location = new Point(12, 56), Size = new Size(516, 60), Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            _details = CreateButton("_details", 12);
            _copyToClipboard = CreateButton("_copyToClipboard", 144);
            _createErrorReport = CreateButton("_createErrorReport", 276);
            _close = CreateButton("_close", 408);
            _details.Click += delegate { Raise(DisplayDetails); };
            _copyToClipboard.Click += delegate { Raise(CopyToClipboard); };
            _createErrorReport.Click += delegate { Raise(CreateErrorReport); };
            _close.DialogResult = DialogResult.OK;

            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(540, 164);
            AcceptButton = _close;
            CancelButton = _close;
            Controls.AddRange(new Control[] { _message, _extraText, _details, _copyToClipboard, _createErrorReport, _close });
            GetTranslatedText();
        }

        /// <summary>
        /// Keeps the dialog centred on its owner but within the screen, as Windows does, also when
        /// the owner lies off screen (the frame does while the desktop starts).
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Rectangle area = Screen.FromControl(this).WorkingArea;
            Location = new Point(Math.Max(area.Left, Math.Min(Left, area.Right - Width)), Math.Max(area.Top, Math.Min(Top, area.Bottom - Height)));
        }

        /// <summary>
        /// Shows the text that came with the report.
        /// </summary>
        public void SetExtraText(string extraText)
        {
            _extraText.Text = extraText ?? string.Empty;
            _extraText.Visible = _extraText.Text.Length > 0;
        }

        /// <summary>
        /// Takes the dialog's texts from the resources of the current UI culture and returns its
        /// message, empty when the resources have none.
        /// </summary>
        public string GetTranslatedText()
        {
            Text = ExceptionReportResourceManager.BuildTitle();
            _message.Text = ExceptionReportResourceManager.LoadString("ExceptionDisplayMessage") ?? string.Empty;
            _details.Text = ExceptionReportResourceManager.LoadString("ExceptionDisplayDetails");
            _copyToClipboard.Text = ExceptionReportResourceManager.LoadString("ExceptionDisplayCopyToClipboard");
            _createErrorReport.Text = ExceptionReportResourceManager.LoadString("ExceptionDisplayCreateErrorReport");
            _close.Text = ExceptionReportResourceManager.LoadString("ExceptionDisplayClose");
            return _message.Text;
        }

        private Button CreateButton(string name, int left)
        {
            return new Button { Name = name, Location = new Point(left, 128), Size = new Size(120, 26) };
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
