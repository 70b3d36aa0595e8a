using System;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.CoreServices.ExceptionReportManager
{
    /// <summary>
    /// Shows the progress of a report: one step of the upper bar per section, the lower bar for
    /// the section being collected. The system information service reports from its own thread,
    /// so every update is handed to the dialog's thread.
    /// </summary>
    internal class ExceptionGenerateReportDialog : Form
    {
        private readonly Label _targetFolder;
        private readonly ProgressBar _sections;
        private readonly Label _sectionLabel;
        private readonly ProgressBar _progress;
        private readonly Button _cancel;
        private bool _completed;

        /// <summary>Raised when the user cancels the report before it is complete.</summary>
        public event EventHandler AskForCancel;

        /// <summary>Raised when the user closes the dialog of a complete report.</summary>
        public event EventHandler TaskCompleted;

        public ExceptionGenerateReportDialog()
        {
            _targetFolder = new Label { Name = "_targetFolder", Location = new Point(12, 12), Size = new Size(396, 32) };
            _sections = new ProgressBar { Name = "_sections", Location = new Point(12, 48), Size = new Size(396, 18) };
            _sectionLabel = new Label { Name = "_sectionLabel", Location = new Point(12, 72), Size = new Size(396, 18) };
            _progress = new ProgressBar { Name = "_progress", Location = new Point(12, 92), Size = new Size(396, 18), Maximum = 100 };
            _cancel = new Button { Name = "_cancel", Location = new Point(316, 122), Size = new Size(92, 26), Text = ExceptionReportResourceManager.LoadString("ExceptionReportCancel") };
            _cancel.Click += CancelClick;

            Text = ExceptionReportResourceManager.BuildTitle();
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 160);
            Controls.AddRange(new Control[] { _targetFolder, _sections, _sectionLabel, _progress, _cancel });
        }

        /// <summary>Names the folder the report is written to.</summary>
        public void SetTargetFolder(string folder)
        {
            OnDialogThread(delegate { _targetFolder.Text = folder; });
        }

        /// <summary>The number of sections of the report.</summary>
        public void SetBar1Properties(int sectionCount)
        {
            OnDialogThread(delegate
            {
                _sections.Maximum = Math.Max(sectionCount, 1);
                _sections.Value = 0;
            });
        }

        /// <summary>One more section is complete.</summary>
        public void IncreaseProgressBar1()
        {
            OnDialogThread(delegate { _sections.Value = Math.Min(_sections.Value + 1, _sections.Maximum); });
        }

        /// <summary>The part of the current section that is done, from 0 to 1.</summary>
        public void SetProgress(float part)
        {
            OnDialogThread(delegate { _progress.Value = Math.Max(0, Math.Min(100, (int)(part * 100))); });
        }

        /// <summary>Names the section being collected by its resource token.</summary>
        public void SetProgressBarLabel(string sectionToken)
        {
            OnDialogThread(delegate { _sectionLabel.Text = ExceptionReportResourceManager.LoadString(sectionToken) ?? sectionToken; });
        }

        /// <summary>The report is complete: the bars are full and the button closes the dialog.</summary>
        public void OnComplete()
        {
            OnDialogThread(delegate
            {
                _completed = true;
                _sections.Value = _sections.Maximum;
                _progress.Value = _progress.Maximum;
                _sectionLabel.Text = ExceptionReportResourceManager.LoadString("ExceptionReportComplete");
                _cancel.Text = ExceptionReportResourceManager.LoadString("ExceptionDisplayClose");
            });
        }

        private void CancelClick(object sender, EventArgs e)
        {
            if (_completed)
            {
                DialogResult = DialogResult.OK;
                if (TaskCompleted != null)
                {
                    TaskCompleted(this, EventArgs.Empty);
                }
                return;
            }
            if (AskForCancel != null)
            {
                AskForCancel(this, EventArgs.Empty);
            }
            DialogResult = DialogResult.Cancel;
        }

        private void OnDialogThread(MethodInvoker update)
        {
            if (IsDisposed)
            {
                return;
            }
            if (InvokeRequired)
            {
                BeginInvoke(update);
            }
            else
            {
                update();
            }
        }
    }
}
