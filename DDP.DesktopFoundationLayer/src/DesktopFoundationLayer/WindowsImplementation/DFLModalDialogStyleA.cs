/*
 * Lays out a modal dialog with its buttons in one row along the bottom, all anchored bottom-right.
 * The constructor reads the gap and button width from the designer-placed left button and maps the
 * base class's dialog buttons in reverse, so dialogButtonA is the rightmost designer button.
 * ConfigureButtons then moves the buttons in use to the slot locations for the chosen button set,
 * and GetMinimumSize sizes the row from the count of tagged buttons plus user buttons.
 */
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    /// <summary>
    /// Modal dialog with its buttons in a row at the bottom.
    /// </summary>
    public class DFLModalDialogStyleA : DFLModalDialogBase
    {
        #region [...] Fields

        #region [...] Private

        private System.ComponentModel.Container components;
        /// <summary>
        /// Set to the left button's x offset, 9 with the designer values, and used as the gap at
        /// each end of the row and between buttons.
        /// </summary>
        private readonly int margin = 0;
        private System.Windows.Forms.Button buttonB;
        private System.Windows.Forms.Button buttonC;
        private System.Windows.Forms.Button buttonA;
        /// <summary>
        /// Set to the designer button width, 104.
        /// </summary>
        private readonly int buttonWidth = 0;

        #endregion Private

        #endregion Fields


        #region [...] Ctors and Dtor

        /// <summary>
        /// <see cref="DFLModalDialogStyleA"/>
        /// </summary>
        public DFLModalDialogStyleA()
        {
            InitializeComponent();

            ContainerSize = new System.Drawing.Size(330, 218);

            // Must follow InitializeComponent, since the buttons only exist after it.
            margin = this.buttonA.Left;
            buttonWidth = this.buttonA.Width;

            // Reversed mapping: dialogButtonA is the rightmost button at x 235 and dialogButtonC
            // the leftmost at x 9.
            dialogButtonA = buttonC;
            dialogButtonB = buttonB;
            dialogButtonC = buttonA;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True for managed code disposal</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion Ctors and Dtor

        #region [...] Properties

        #endregion Properties


        #region [...] Methods

        #region [...] Public

        #endregion Public

        #region [...] Protected

        /// <summary>
        /// Calculates the form's minimum size.
        /// </summary>
        protected override System.Drawing.Size GetMinimumSize()
        {
            int minWidth = 0, minHeight = 0, numOfButtons = 0;

            // Only buttons whose Tag is set count toward the row width.
            if (this.dialogButtonA.Tag != null)
            {
                numOfButtons++;
            }
            if (this.dialogButtonB.Tag != null)
            {
                numOfButtons++;
            }
            if (this.dialogButtonC.Tag != null)
            {
                numOfButtons++;
            }

            // The cast requires this dialog to be configured by a DFLModalForm; its user buttons
            // share the same row.
            numOfButtons += ((DFLModalForm)modalForm).UserButtons.Count;

            if (numOfButtons > 0)
            {
                // calculate the inner width
                minWidth = (numOfButtons - 1 + 2) * margin;
                // With three buttons, margin 9 and width 104: (3 - 1 + 2) × 9 = 36 for four gaps,
                // plus 3 × 104 = 312, giving 348, the designer client width.
                minWidth += numOfButtons * buttonWidth;

                // calculate the inner height
                minHeight = 2 * (this.ClientSize.Height - this.dialogButtonA.Bottom) + this.dialogButtonA.Height;
            }

            // Height is the button height plus twice its gap to the bottom edge: with client
            // height 269 and button bottom 260, 2 × 9 + 24 = 42. With no buttons at all both
            // values stay 0.
            return new System.Drawing.Size(minWidth, minHeight);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// The dialog will be displayed on the middle of the screen.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonC = new System.Windows.Forms.Button();
            this.buttonB = new System.Windows.Forms.Button();
            this.buttonA = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // controlHost
            // 
            this.controlHost.Name = "controlHost";
            // 
            // buttonC
            // 
            this.buttonC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonC.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonC.Location = new System.Drawing.Point(235, 236);
            this.buttonC.Name = "buttonC";
            this.buttonC.Size = new System.Drawing.Size(104, 24);
            this.buttonC.TabIndex = 7;
            // 
            // buttonB
            // 
            this.buttonB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonB.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonB.Location = new System.Drawing.Point(122, 236);
            this.buttonB.Name = "buttonB";
            this.buttonB.Size = new System.Drawing.Size(104, 24);
            this.buttonB.TabIndex = 8;
            // 
            // buttonA
            // 
            this.buttonA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonA.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonA.Location = new System.Drawing.Point(9, 236);
            this.buttonA.Name = "buttonA";
            this.buttonA.Size = new System.Drawing.Size(104, 24);
            this.buttonA.TabIndex = 9;
            // 
            // DFLModalDialogStyleA
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(348, 269);
            this.Controls.Add(this.buttonA);
            this.Controls.Add(this.buttonB);
            this.Controls.Add(this.buttonC);
            this.Name = "DFLModalDialogStyleA";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ModalDialogStyleA";
            this.Controls.SetChildIndex(this.buttonC, 0);
            this.Controls.SetChildIndex(this.buttonB, 0);
            this.Controls.SetChildIndex(this.buttonA, 0);
            this.ResumeLayout(false);

        }
        
        #endregion Protected

        #region [...] Private

        /// <summary>
        /// Places the buttons of the button set in the dialog's bottom row.
        /// </summary>
        protected override void ConfigureButtons()
        {
            // The base runs first; these checks only reposition buttons. Each compares the same
            // value with a different set, so at most one applies: Ok uses locationC alone, the
            // two-button sets locationC and locationB, and YesNoCancel and user-defined sets all
            // three slots.
            base.ConfigureButtons();
            if (modalForm.ModalDialogButtons == ModalDialogButtons.UserDefined)
            {
                dialogButtonC.Location = locationC;
                dialogButtonB.Location = locationB;
                dialogButtonA.Location = locationA;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.Ok)
            {
                dialogButtonA.Location = locationC;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.OkCancel)
            {
                dialogButtonB.Location = locationC;
                dialogButtonA.Location = locationB;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.YesNo)
            {
                dialogButtonB.Location = locationC;
                dialogButtonA.Location = locationB;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.RetryCancel)
            {
                dialogButtonB.Location = locationC;
                dialogButtonA.Location = locationB;
            }

            if (modalForm.ModalDialogButtons == ModalDialogButtons.YesNoCancel)
            {
                dialogButtonC.Location = locationC;
                dialogButtonB.Location = locationB;
                dialogButtonA.Location = locationA;
            }

        }


        #endregion Private

        #endregion Methods
    }
}
