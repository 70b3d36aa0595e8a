/*
 * Shows the about dialog: the main component's product lines, legal statement and icon in the
 * header, and one entry per component in a read-only text box. The manager passed in must already
 * hold its components, because the constructor fills both areas once and nothing refreshes them
 * later. Setting ShowFileInfoButton or ShowSystemInfoButton reveals two extra buttons, and each
 * opens a message box. The file button lists every component's file, version, date and associated
 * files. The system button shows the operating system, the runtime version and the machine name.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Callalor.DDP.AboutBoxManager;

// The namespace is the one AboutBoxManager.cs names for the dialog in its using lines.
namespace Callalor.DDP.DesktopServices.ActionsService
{
    /// <summary>
    /// The about box: the main component's product information and the list of the components
    /// named by the DDP.About*.xml files.
    /// </summary>
    public class DDPAboutBox : Form
    {
        /// <summary>
        /// Source of MainComponent and Components, read by both fill steps and by the file info
        /// button.
        /// </summary>
        private readonly Callalor.DDP.AboutBoxManager.AboutBoxManager _manager;
        private readonly PictureBox _iconPictureBox;
        private readonly Label _productLabel;
        private readonly TextBox _componentsTextBox;
        private readonly Button _okButton;
        private readonly Button _fileInfoButton;
        private readonly Button _systemInfoButton;

        /// <summary>
        /// Builds the dialog from the components the manager has read.
        /// </summary>
        public DDPAboutBox(Callalor.DDP.AboutBoxManager.AboutBoxManager manager)
        {
            // The manager is stored before FillProductInformation and FillComponents run at the
            // end of the constructor, because both of them read it.
            _manager = manager;

            Text = Callalor.DDP.AboutBoxManager.AboutBoxManager.LoadString("AboutBoxTitle");
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(520, 400);

            _iconPictureBox = new PictureBox();
            _iconPictureBox.Location = new Point(12, 12);
            _iconPictureBox.Size = new Size(48, 48);

            _productLabel = new Label();
            _productLabel.Name = "ProductLabel";
            _productLabel.Location = new Point(72, 12);
            _productLabel.Size = new Size(436, 96);

            _componentsTextBox = new TextBox();
            _componentsTextBox.Name = "ComponentsTextBox";
            _componentsTextBox.Multiline = true;
            _componentsTextBox.ReadOnly = true;
            _componentsTextBox.ScrollBars = ScrollBars.Both;
            _componentsTextBox.WordWrap = false;
            _componentsTextBox.Location = new Point(12, 116);
            _componentsTextBox.Size = new Size(496, 236);

            _okButton = new Button();
            _okButton.Text = Callalor.DDP.AboutBoxManager.AboutBoxManager.LoadString("OkButton");
            // Setting DialogResult lets this button close a modal dialog without a click handler.
            _okButton.DialogResult = DialogResult.OK;
            _okButton.Location = new Point(433, 364);

            _fileInfoButton = new Button();
            _fileInfoButton.Text = Callalor.DDP.AboutBoxManager.AboutBoxManager.LoadString("FileInfoButton");
            _fileInfoButton.Location = new Point(12, 364);
            _fileInfoButton.Size = new Size(120, 23);
            // Hidden by default; a caller shows it through ShowFileInfoButton after construction.
            _fileInfoButton.Visible = false;
            _fileInfoButton.Click += FileInfoButtonClick;

            _systemInfoButton = new Button();
            _systemInfoButton.Text = Callalor.DDP.AboutBoxManager.AboutBoxManager.LoadString("SystemInfoButton");
            _systemInfoButton.Location = new Point(140, 364);
            _systemInfoButton.Size = new Size(120, 23);
            // Hidden by default; a caller shows it through ShowSystemInfoButton.
            _systemInfoButton.Visible = false;
            _systemInfoButton.Click += SystemInfoButtonClick;

            Controls.AddRange(new Control[] { _iconPictureBox, _productLabel, _componentsTextBox, _okButton, _fileInfoButton, _systemInfoButton });
            // OK is both the accept and the cancel button, so Enter and Esc each close the dialog
            // with DialogResult.OK.
            AcceptButton = _okButton;
            CancelButton = _okButton;

            // Runs last, once every control exists, so the fill methods can set the label, picture
            // box and text box.
            FillProductInformation();
            FillComponents();
        }

        /// <summary>
        /// Shows the button that lists the files of the components.
        /// </summary>
        public bool ShowFileInfoButton
        {
            get { return _fileInfoButton.Visible; }
            set { _fileInfoButton.Visible = value; }
        }

        /// <summary>
        /// Shows the button that tells about the system the desktop runs on.
        /// </summary>
        public bool ShowSystemInfoButton
        {
            get { return _systemInfoButton.Visible; }
            set { _systemInfoButton.Visible = value; }
        }

        private void FillProductInformation()
        {
            DDPAssemblyComponentInfo mainComponent = _manager.MainComponent;
            // With no main component the label stays empty and the picture box shows no image.
            if (mainComponent == null)
            {
                return;
            }

            StringBuilder text = new StringBuilder();
            for (int index = 0; index < 4; index++)
            {
                string info = mainComponent.GetAboutBoxInfo(index);
                if (!string.IsNullOrEmpty(info))
                {
                    text.AppendLine(info);
                }
            }
            if (!string.IsNullOrEmpty(mainComponent.LegalStatement))
            {
                text.AppendLine(mainComponent.LegalStatement);
            }
            _productLabel.Text = text.ToString();
            _iconPictureBox.Image = mainComponent.Icon;
        }

        /// <summary>
        /// Each valid component adds its formatted info, passing false to GetFormattedInfo. An
        /// invalid one adds a single line made of its file in brackets followed by the localized
        /// ComponentNotFound text.
        /// </summary>
        private void FillComponents()
        {
            StringBuilder text = new StringBuilder();
            foreach (DDPAssemblyComponentInfo component in _manager.Components)
            {
                if (component.IsValid)
                {
                    text.Append(component.GetFormattedInfo(false));
                }
                else
                {
                    // "\r\n" is written by hand so this line ends like the others in the multiline
                    // text box.
                    text.Append("[" + component.File + "] " + Callalor.DDP.AboutBoxManager.AboutBoxManager.LoadString("ComponentNotFound") + "\r\n");
                }
            }
            _componentsTextBox.Text = text.ToString();
        }

        private void FileInfoButtonClick(object sender, EventArgs args)
        {
            StringBuilder text = new StringBuilder();
            foreach (DDPAssemblyComponentInfo component in _manager.Components)
            {
                // Lists every component, valid or not, with two spaces between file, version and
                // date; its associated files follow, indented by four spaces.
                text.AppendLine(component.File + "  " + component.Version + "  " + component.Date);
                foreach (string file in component.GetAssociatedFiles())
                {
                    text.AppendLine("    " + file);
                }
            }
            // The button's own localized text is used as the caption of the message box.
            MessageBox.Show(this, text.ToString(), _fileInfoButton.Text);
        }

        private void SystemInfoButtonClick(object sender, EventArgs args)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(Environment.OSVersion.VersionString);
            text.AppendLine("CLR " + Environment.Version);
            text.AppendLine(Environment.MachineName);
            MessageBox.Show(this, text.ToString(), _systemInfoButton.Text);
        }
    }
}
