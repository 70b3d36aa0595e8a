using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    /// <summary>
    /// The form that shows a <see cref="ModalForm"/>: its hosted control in the container and
    /// its buttons in three standard slots (A, B, C) followed by the buttons the form adds.
    /// The styles place the slots and size the form.
    /// </summary>
    public class DFLModalDialogBase : Form
    {
        #region [...] Fields

        /// <summary>The standard buttons, by role.</summary>
        protected Button dialogButtonA;
        protected Button dialogButtonB;
        protected Button dialogButtonC;

        /// <summary>The positions of the three slots.</summary>
        protected Point locationA;
        protected Point locationB;
        protected Point locationC;

        /// <summary>The desktop object this dialog shows.</summary>
        protected ModalForm modalForm;

        /// <summary>Holds the hosted control of the modal form.</summary>
        protected DFLControlHost controlHost;

        private Size _containerSize;
        private readonly List<Button> _addedButtons = new List<Button>();

        #endregion Fields

        public DFLModalDialogBase()
        {
            controlHost = new DFLControlHost();
            controlHost.Location = new Point(9, 9);
            controlHost.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            controlHost.TabIndex = 0;
            Controls.Add(controlHost);
            ShowInTaskbar = false;
        }

        #region [...] Properties

        /// <summary>
        /// Gets or sets the size of the area that holds the hosted control.
        /// </summary>
        public Size ContainerSize
        {
            get { return _containerSize; }
            set
            {
                _containerSize = value;
                controlHost.Size = value;
            }
        }

        /// <summary>
        /// Gets the host of the modal form's control.
        /// </summary>
        public DFLControlHost ControlHost
        {
            get { return controlHost; }
        }

        #endregion Properties

        #region [...] Methods

        /// <summary>
        /// Sets the dialog up for the modal form: title, frame, hosted control and buttons.
        /// </summary>
        public void Configure(ModalForm form)
        {
            modalForm = form;

            Text = form.Title.Text;
            if (form.Icon.Icon != null)
            {
                Icon = form.Icon.Icon;
            }
            MaximizeBox = form.MaximiseBox;
            MinimizeBox = form.MinimiseBox;
            ControlBox = form.ControlBox;
            HelpButton = form.HelpButton;
            ShowInTaskbar = form.ShowInTaskBar;
            FormBorderStyle = form.Resizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedDialog;

            if (form.WindowHostedControl.Reference != null)
            {
                controlHost.CreateHostedControl(form.WindowHostedControl.Reference);
            }

            ConfigureButtons();
            AddFormButtons();

            Size minimumSize = GetMinimumSize();
            if (minimumSize != Size.Empty)
            {
                MinimumSize = SizeFromClientSize(minimumSize);
            }
            if (form.Size != Size.Empty)
            {
                Size = form.Size;
            }
            if (form.Location != Point.Empty)
            {
                StartPosition = FormStartPosition.Manual;
                Location = form.Location;
            }
        }

        /// <summary>
        /// Takes the hosted control and the added buttons off the dialog, so that they outlive it.
        /// </summary>
        public void RemoveUserControls()
        {
            controlHost.DetachContainedControl();
            foreach (Button button in _addedButtons)
            {
                Controls.Remove(button);
            }
            _addedButtons.Clear();
        }

        /// <summary>
        /// Destroys the hosted control.
        /// </summary>
        public void ReleaseResources()
        {
            controlHost.DestroyInnerControl();
        }

        /// <summary>
        /// Calculates the form's minimum client size; empty for no minimum.
        /// </summary>
        protected virtual Size GetMinimumSize()
        {
            return Size.Empty;
        }

        /// <summary>
        /// Gives the standard buttons the texts and results of the modal form's button set;
        /// buttons the set does not use are hidden and untagged. The slots are the button
        /// positions from left to right (top to bottom) unless the style has set them.
        /// </summary>
        protected virtual void ConfigureButtons()
        {
            if (locationA == Point.Empty && locationB == Point.Empty && locationC == Point.Empty)
            {
                List<Point> slots = new List<Point> { dialogButtonA.Location, dialogButtonB.Location, dialogButtonC.Location };
                slots.Sort(delegate(Point first, Point second)
                {
                    return first.X != second.X ? first.X.CompareTo(second.X) : first.Y.CompareTo(second.Y);
                });
                locationA = slots[0];
                locationB = slots[1];
                locationC = slots[2];
            }

            ButtonTypes?[] roles;
            switch (modalForm.ModalDialogButtons)
            {
                case ModalDialogButtons.Ok:
                    roles = new ButtonTypes?[] { ButtonTypes.Ok, null, null };
                    break;
                case ModalDialogButtons.OkCancel:
                    roles = new ButtonTypes?[] { ButtonTypes.Ok, ButtonTypes.Cancel, null };
                    break;
                case ModalDialogButtons.RetryCancel:
                    roles = new ButtonTypes?[] { ButtonTypes.Retry, ButtonTypes.Cancel, null };
                    break;
                case ModalDialogButtons.YesNo:
                    roles = new ButtonTypes?[] { ButtonTypes.Yes, ButtonTypes.No, null };
                    break;
                case ModalDialogButtons.YesNoCancel:
                    roles = new ButtonTypes?[] { ButtonTypes.Yes, ButtonTypes.No, ButtonTypes.Cancel };
                    break;
                case ModalDialogButtons.AbortRetryIgnore:
                    roles = new ButtonTypes?[] { ButtonTypes.Abort, ButtonTypes.Retry, ButtonTypes.Ignore };
                    break;
                default:
                    roles = new ButtonTypes?[] { null, null, null };
                    break;
            }

            Button[] buttons = { dialogButtonA, dialogButtonB, dialogButtonC };
            AcceptButton = null;
            CancelButton = null;
            for (int i = 0; i < buttons.Length; i++)
            {
                if (roles[i].HasValue)
                {
                    SetUpStandardButton(buttons[i], roles[i].Value);
                    buttons[i].Tag = roles[i].Value;
                    buttons[i].Visible = true;
                }
                else
                {
                    buttons[i].Tag = null;
                    buttons[i].Visible = false;
                }
            }
        }

        /// <summary>
        /// Places the buttons added to the modal form after the used slots, in the direction of
        /// the slots, and widens the dialog to hold them.
        /// </summary>
        private void AddFormButtons()
        {
            DFLModalForm dflModalForm = modalForm as DFLModalForm;
            if (dflModalForm == null || dflModalForm.UserButtons.Count == 0)
            {
                return;
            }

            Point step = new Point(locationB.X - locationA.X, locationB.Y - locationA.Y);
            Point next = locationA;
            foreach (Button button in new[] { dialogButtonA, dialogButtonB, dialogButtonC })
            {
                if (button.Visible)
                {
                    next = new Point(Math.Max(next.X, button.Left + step.X), Math.Max(next.Y, button.Top + step.Y));
                }
            }

            // The last entry is the first button added, so it comes first.
            for (int i = dflModalForm.UserButtons.Count - 1; i >= 0; i--)
            {
                DFLButton item = dflModalForm.UserButtons[i];
                Button button = item.GetButton;
                if (item.IsStandardButton)
                {
                    SetUpStandardButton(button, item.ButtonType);
                }
                else
                {
                    button.DialogResult = item.ButtonSettings.CloseAfterClick ? item.ButtonSettings.DialogResult : DialogResult.None;
                }
                button.Anchor = dialogButtonA.Anchor;
                button.Location = next;
                Controls.Add(button);
                button.BringToFront();
                _addedButtons.Add(button);
                next = new Point(next.X + step.X, next.Y + step.Y);
            }

            Size needed = new Size(next.X - step.X + dialogButtonA.Width + 9, next.Y - step.Y + dialogButtonA.Height + 9);
            ClientSize = new Size(Math.Max(ClientSize.Width, needed.Width), Math.Max(ClientSize.Height, needed.Height));
        }

        private void SetUpStandardButton(Button button, ButtonTypes buttonType)
        {
            switch (buttonType)
            {
                case ButtonTypes.Ok:
                    button.Text = "OK";
                    button.DialogResult = DialogResult.OK;
                    break;
                case ButtonTypes.Cancel:
                    button.Text = "Cancel";
                    button.DialogResult = DialogResult.Cancel;
                    break;
                case ButtonTypes.Yes:
                    button.Text = "Yes";
                    button.DialogResult = DialogResult.Yes;
                    break;
                case ButtonTypes.No:
                    button.Text = "No";
                    button.DialogResult = DialogResult.No;
                    break;
                case ButtonTypes.Retry:
                    button.Text = "Retry";
                    button.DialogResult = DialogResult.Retry;
                    break;
                case ButtonTypes.Abort:
                    button.Text = "Abort";
                    button.DialogResult = DialogResult.Abort;
                    break;
                case ButtonTypes.Ignore:
                    button.Text = "Ignore";
                    button.DialogResult = DialogResult.Ignore;
                    break;
                case ButtonTypes.Help:
                    button.Text = "Help";
                    button.DialogResult = DialogResult.None;
                    break;
            }
            if (AcceptButton == null && button.DialogResult != DialogResult.Cancel && button.DialogResult != DialogResult.None)
            {
                AcceptButton = button;
            }
            if (button.DialogResult == DialogResult.Cancel)
            {
                CancelButton = button;
            }
        }

        #endregion Methods
    }
}
