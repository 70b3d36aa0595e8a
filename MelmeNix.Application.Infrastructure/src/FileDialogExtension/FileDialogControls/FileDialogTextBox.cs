namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    /// <summary>
    /// File dialog's text box.
    /// <seealso cref="FileDialogControl"/>
    /// </summary>
    public class FileDialogTextBox : FileDialogControl
    {
        /// <summary>
        /// Customized dialog instance to be accessed when synchronizing value
        /// between dialog closed event and accesing the <see cref="FileDialogControl.Text"/> property.
        /// </summary>
        private IFileDialogCustomize _customizedDialog;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialogTextBox"/> class.
        /// </summary>
        public FileDialogTextBox()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialogTextBox"/> class.
        /// </summary>
        /// <param name="text">The initial text.</param>
        public FileDialogTextBox(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialogTextBox"/> class.
        /// </summary>
        /// <param name="name">The control name.</param>
        /// <param name="text">The initial text.</param>
        public FileDialogTextBox(string name, string text)
            : base(name, text)
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="FileDialogTextBox"/> is closed.
        /// </summary>
        /// <value><c>true</c> if closed; otherwise, <c>false</c>.</value>
        internal bool Closed { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <remarks>
        /// After the dialog is closed, if we retrive a text box's text value from the custom control it does
        /// not contain the most up-to-date value (if value is updated inside the dialog). 
        /// Therefore we have to synchronize the value from custom control when
        /// dialog closes. The value is retrived only once to speed up consecutive Value property calls.
        /// </remarks>
        /// <value>The text.</value>
        public override string Text
        {
            get 
            {
                // While the dialog is open, every read pulls the live edit box text. Once Closed
                // is set, the last synced value is returned without touching the dialog.
                if (!Closed)
                {
                    SyncValue();
                }
                return base.Text;
            }

            set 
            {
                // Once attached, a write goes to the dialog's edit box as well as to the cached
                // value. Before attach, only the cache changes.
                if (_customizedDialog != null)
                {
                    _customizedDialog.SetEditBoxText(Id, value);
                }
                base.Text = value;
            }
        }

        /// <summary>
        /// Attaches the control to customized dialog.
        /// </summary>
        /// <param name="dialog">The customized dialog.</param>
        internal override void Attach(IFileDialogCustomize dialog)
        {
            dialog.AddEditBox(Id, Text);
            // Kept so that later Text reads and writes reach this edit box.
            _customizedDialog = dialog;
            SyncUnmanagedProperties();
            // Cleared on every attach, so a reused text box reads live text again instead of the
            // value cached from an earlier showing.
            Closed = false;
        }

        /// <summary>
        /// Synchronizes the value from the custom dialog control.
        /// </summary>
        internal void SyncValue()
        {
            // Without an attached dialog, the cached text stays as it is.
            if (_customizedDialog != null)
            {
                string searchText;                
                _customizedDialog.GetEditBoxText(Id, out searchText);  
                base.Text = searchText;
            }
        }
    }
}
