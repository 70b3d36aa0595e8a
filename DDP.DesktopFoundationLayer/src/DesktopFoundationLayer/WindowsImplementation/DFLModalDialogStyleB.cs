/*
 * Lays out a modal dialog with its buttons stacked in a column at the top right, 40 pixels apart
 * and anchored top-right. Unlike the bottom-row style, the constructor sets the three slot
 * locations itself and maps dialogButtonA to C directly onto buttonA to C. GetMinimumSize derives
 * the size from two buttons picked among those in use, with user buttons taking precedence over
 * the standard ones.
 */
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Windows;

namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    /// <summary>
    /// Summary description for DFLModalDialogStyleB.
    /// </summary>
    public class DFLModalDialogStyleB : DFLModalDialogBase
    {
        #region [...] Fields

        #region [...] Private

        private Button buttonB;
        private Button buttonC;
        private Button buttonA;

        #endregion Private

        #endregion Fields


        #region [...] Methods

        #region [...] private

        #endregion [...] private

        #region [...] public

        #region [...] Constructors and Destructor

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonA = new System.Windows.Forms.Button();
            this.buttonB = new System.Windows.Forms.Button();
            this.buttonC = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // controlHost
            // 
            this.controlHost.Name = "controlHost";
            // 
            // buttonA
            // 
            this.buttonA.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonA.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonA.Location = new System.Drawing.Point(287, 9);
            this.buttonA.Name = "buttonA";
            this.buttonA.Size = new System.Drawing.Size(104, 24);
            this.buttonA.TabIndex = 10;
            // 
            // buttonB
            // 
            this.buttonB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonB.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonB.Location = new System.Drawing.Point(287, 49);
            this.buttonB.Name = "buttonB";
            this.buttonB.Size = new System.Drawing.Size(104, 24);
            this.buttonB.TabIndex = 11;
            // 
            // buttonC
            // 
            this.buttonC.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonC.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonC.Location = new System.Drawing.Point(287, 89);
            this.buttonC.Name = "buttonC";
            this.buttonC.Size = new System.Drawing.Size(104, 24);
            this.buttonC.TabIndex = 12;
            // 
            // DFLModalDialogStyleB
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(400, 266);
            this.Controls.Add(this.buttonC);
            this.Controls.Add(this.buttonB);
            this.Controls.Add(this.buttonA);
            this.Name = "DFLModalDialogStyleB";
            this.Text = "ModalDialogStyleB";
            this.Controls.SetChildIndex(this.buttonA, 0);
            this.Controls.SetChildIndex(this.buttonB, 0);
            this.Controls.SetChildIndex(this.buttonC, 0);
            this.ResumeLayout(false);

        }

        public DFLModalDialogStyleB()
        {
            InitializeComponent();

            ContainerSize = new System.Drawing.Size(269, 248);
            // The same points the designer gave buttonA, B and C, so a button moved into a slot
            // lands on a designer position.
            locationA = new System.Drawing.Point(287, 9);
            locationB = new System.Drawing.Point(287, 49);
            locationC = new System.Drawing.Point(287, 89);

            this.dialogButtonA = buttonA;
            this.dialogButtonB = buttonB;
            this.dialogButtonC = buttonC;
        }

        #endregion [...] Constructors and Destructor

        #region [...] Properties

        #endregion [...] Properties

        #region [...] Methods


        /// <summary>
        /// Calculates the form's minimum size.
        /// </summary>
        protected override System.Drawing.Size GetMinimumSize()
        {
            int minWidth = 0, minHeight = 0;
            Control lastButton = null, firstButton = null;

            // Checked A to C, so firstButton ends as the tagged button latest in that order, C
            // when all three are tagged.
            if (this.dialogButtonA.Tag != null)
            {
                firstButton = buttonA;
            }
            if (this.dialogButtonB.Tag != null)
            {
                firstButton = buttonB;
            }
            if (this.dialogButtonC.Tag != null)
            {
                firstButton = buttonC;
            }

            // last Button will contain the last visible button
            if (this.dialogButtonC.Tag != null)
            {
                // These checks run C to A, so lastButton ends as the tagged button earliest in
                // that order, A when all three are tagged.
                lastButton = buttonC;
            }
            if (this.dialogButtonB.Tag != null)
            {
                lastButton = buttonB;
            }
            if (this.dialogButtonA.Tag != null)
            {
                lastButton = buttonA;
            }
            // User buttons replace both picks: lastButton is the final list entry and firstButton
            // index 0, the most recently added, because entries are inserted at the front.
            if (((DFLModalForm)modalForm).UserButtons.Count > 0)
            {
                DFLButton button =
                    ((DFLModalForm)modalForm).UserButtons[
                        ((DFLModalForm)modalForm).UserButtons.Count - 1];
                lastButton = button.GetButton;
                button = ((DFLModalForm)modalForm).UserButtons[0];
                firstButton = button.GetButton;
            }

            // Width mirrors lastButton's right gap on both sides: client width 400 and right edge
            // 391 give 2 × 9 + 104 = 122. Height is firstButton's bottom plus twice lastButton's
            // top: with C at bottom 113 and A at top 9, 2 × 9 + 113 = 131. Both stay 0 when no
            // button is in use.
            if (lastButton != null && firstButton != null)
            {
                // calculate the inner width
                minWidth = 2 * (this.ClientSize.Width - lastButton.Right) + lastButton.Width;

                // calculate the inner height
                minHeight = 2 * lastButton.Top + firstButton.Bottom;
            }

            return new System.Drawing.Size(minWidth, minHeight);
        }


        #endregion [...] Methods

        #region [...] Event-Handlers

        #endregion [...] Event-Handlers

        #endregion [...] Events
        #endregion Methods
    }
}
