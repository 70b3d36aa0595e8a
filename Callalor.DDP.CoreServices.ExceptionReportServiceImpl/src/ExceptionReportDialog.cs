/*
 * Asks before an exception report is written which extra sections go into it: system information,
 * product information, file information and a screenshot. Every box starts ticked. After the
 * dialog closes, the caller reads GetSystemInfoSection to turn the user's ticks into
 * SystemInfoSection flags. The title and all texts come from ExceptionReportResourceManager.
 */
using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.CoreServices.SystemInfoService;

namespace Callalor.DDP.CoreServices.ExceptionReportManager
{
    /// <summary>
    /// Asks which sections the report folder gets besides the error itself: system, product and
    /// file information and the screenshot.
    /// </summary>
    internal class ExceptionReportDialog : Form
    {
        private readonly CheckBox _systemInfo;
        private readonly CheckBox _productInfo;
        private readonly CheckBox _fileInfo;
        private readonly CheckBox _screenShot;

        public ExceptionReportDialog()
        {
            Label question = new Label { Location = new Point(12, 12), Size = new Size(296, 20), Text = ExceptionReportResourceManager.LoadString("ExceptionReportQuestion") };
            // The check boxes sit 24 pixels apart, at tops 36, 60, 84 and 108, below the question
            // label.
            _systemInfo = CreateCheckBox("_systemInfo", "ExceptionReportSystemInfo", 36);
            _productInfo = CreateCheckBox("_productInfo", "ExceptionReportProductInfo", 60);
            _fileInfo = CreateCheckBox("_fileInfo", "ExceptionReportFileInfo", 84);
            _screenShot = CreateCheckBox("_screenShot", "ExceptionReportScreenShot", 108);
            Button ok = new Button { Name = "_ok", Location = new Point(116, 140), Size = new Size(92, 26), DialogResult = DialogResult.OK, Text = ExceptionReportResourceManager.LoadString("ExceptionReportOk") };
            Button cancel = new Button { Name = "_cancel", Location = new Point(216, 140), Size = new Size(92, 26), DialogResult = DialogResult.Cancel, Text = ExceptionReportResourceManager.LoadString("ExceptionReportCancel") };

            // BuildTitle supplies the title, not LoadString.
            Text = ExceptionReportResourceManager.BuildTitle();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 176);
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { question, _systemInfo, _productInfo, _fileInfo, _screenShot, ok, cancel });
        }

        /// <summary>
        /// The sections the user ticked.
        /// </summary>
        public SystemInfoSection GetSystemInfoSection()
        {
            // Starts from SystemInfoNone and ORs in one flag per ticked box. All four ticked gives
            // all four flags; none ticked returns SystemInfoNone.
            SystemInfoSection section = SystemInfoSection.SystemInfoNone;
            if (_systemInfo.Checked) section |= SystemInfoSection.SystemInfoSystem;
            if (_productInfo.Checked) section |= SystemInfoSection.SystemInfoProduct;
            if (_fileInfo.Checked) section |= SystemInfoSection.SystemInfoFile;
            if (_screenShot.Checked) section |= SystemInfoSection.SystemInfoScreenShot;
            return section;
        }

        private static CheckBox CreateCheckBox(string name, string token, int top)
        {
            // Checked is true, so every section is included unless the user clears its box.
            return new CheckBox { Name = name, Location = new Point(24, top), Size = new Size(284, 22), Checked = true, Text = ExceptionReportResourceManager.LoadString(token) };
        }
    }
}
