using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MelmeNix.Application.Presentations.WizardBase
{
    /// <summary>
    /// One page of a <see cref="WizardFrame"/>. The frame shows the current page and calls its enter and
    /// leave hooks when the current page index changes.
    /// </summary>
    public class WizardPage : UserControl
    {
        private string _title = string.Empty;
        private string _description = string.Empty;

        /// <summary>
        /// Raised when the page has been left.
        /// </summary>
        public event PageLeavedEventHandler PageLeaved;

        /// <summary>
        /// Gets or sets the title the frame shows in its header while the page is current.
        /// </summary>
        [Category("Wizard")]
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                if (WizardFrame != null)
                {
                    WizardFrame.OnPageTitleChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the description the frame shows in its header while the page is current.
        /// </summary>
        [Category("Wizard")]
        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                if (WizardFrame != null)
                {
                    WizardFrame.OnPageDescriptionChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the frame that holds this page, or null before the page is added to one.
        /// </summary>
        [Browsable(false)]
        public WizardFrame WizardFrame
        {
            get
            {
                Control parent = Parent;
                while (parent != null && !(parent is WizardFrame))
                {
                    parent = parent.Parent;
                }

                return (WizardFrame)parent;
            }
        }

        /// <summary>
        /// Shows the page and runs its enter hook.
        /// </summary>
        public void DoPageEnter()
        {
            Visible = true;
            OnPageEnter();
        }

        /// <summary>
        /// Tells whether the page may be left forward.
        /// </summary>
        /// <returns>true when the page may be left.</returns>
        public bool DoPageLeaving()
        {
            return OnPageLeaving();
        }

        /// <summary>
        /// Hides the page and raises <see cref="PageLeaved"/>. The arguments are null when the wizard closes.
        /// </summary>
        /// <param name="sender">The frame.</param>
        /// <param name="e">The index the frame moves to.</param>
        public void DoPageLeaved(object sender, PageLeavedEventArgs e)
        {
            Visible = false;
            if (PageLeaved != null)
            {
                PageLeaved(sender, e);
            }
        }

        /// <summary>
        /// Called when the page has been entered.
        /// </summary>
        protected virtual void OnPageEnter()
        {
        }

        /// <summary>
        /// Called before the page is left forward.
        /// </summary>
        /// <returns>true when the page may be left.</returns>
        protected virtual bool OnPageLeaving()
        {
            return true;
        }
    }

    /// <summary>
    /// A page that does the wizard's work; Finish enters it directly.
    /// </summary>
    public class WorkingPage : WizardPage
    {
    }
}
