namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    using System;    
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Markup;

    using MelmeNix.Application.Infrastructure.FileDialogExtension.Exceptions;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Resources;

    /// <summary>
    /// File dialog's radio button list control.
    /// <seealso cref="FileDialogControl"/>
    /// <seealso cref="FileDialogRadioButtonListItem"/>
    /// </summary>
    [ContentProperty("Items")]
    public sealed class FileDialogRadioButtonList : FileDialogControl, IFileDialogIndexedControls
    {
        /// <summary>
        /// Gets the radio button list items.
        /// </summary>
        /// <value>The radio button list items.</value>
        public Collection<FileDialogRadioButtonListItem> Items
        {
            get { return _items; }
        }

        private readonly Collection<FileDialogRadioButtonListItem> _items = new Collection<FileDialogRadioButtonListItem>();

        /// <summary>
        /// -1 means no selection. Attach accepts it and selects nothing.
        /// </summary>
        private int _selectedIndex = -1;

        #region Events

        /// <summary>
        /// Occurs when selected index of the list is changed.
        /// </summary>
        public event EventHandler SelectedIndexChanged = delegate { };

        #endregion

        #region Constructors

        public FileDialogRadioButtonList()
        { }

        public FileDialogRadioButtonList(string name)
            : base(name, string.Empty)
        { }

        #endregion

        #region Props

        /// <summary>
        /// Gets or sets the index of the selected.
        /// </summary>
        /// <value>The index of the selected.</value>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes")]
        public int SelectedIndex
        {
            get { return _selectedIndex; }

            set
            {
                // Assigning the current value again does nothing, and no change is pushed to the
                // dialog.
                if (_selectedIndex == value) return;

                // If the dialog is not opened
                if (HostingDialog == null)
                {
                    // Before the dialog is shown, any value is stored unchecked. Attach validates
                    // it later and throws FileDialogException unless it is -1 or a valid index.
                    _selectedIndex = value;
                    return;
                }
                // While the dialog is shown, only 0 to Count-1 is accepted. In that state -1
                // cannot clear the selection and throws like any other out-of-range value.
                if (value >= 0 && value < _items.Count)
                {
                    _selectedIndex = value;
                    ApplyPropertyChange("SelectedIndex");
                }
                else
                {
                    throw new IndexOutOfRangeException(FileDialogExtensionMessages.RadioButtonListIndexOutOfBounds);
                }           
            }
        }

        #endregion

        /// <summary>
        /// Raises the <see cref="F:SelectedIndexChanged"/> event.
        /// </summary>
        void IFileDialogIndexedControls.RaiseSelectedIndexChangedEvent()
        {
            // A disabled list raises no SelectedIndexChanged. The event starts with an empty
            // handler, so it needs no null check.
            if (Enabled)
            {
                SelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Attaches the control to customized dialog.
        /// </summary>
        /// <param name="dialog">The customized dialog.</param>
        internal override void Attach(IFileDialogCustomize dialog)
        {
            dialog.AddRadioButtonList(Id);
            for (int i = 0; i < _items.Count; i++)
            {
                // Each item's id is its position, which is the numbering that
                // SetSelectedControlItem below expects for _selectedIndex.
                dialog.AddControlItem(Id, i, _items[i].Text);
            }

            if (_selectedIndex >= 0 && _selectedIndex < _items.Count)
            {
                dialog.SetSelectedControlItem(Id, _selectedIndex);
            }
            else if (_selectedIndex != -1)
            {
                throw new FileDialogException(FileDialogExtensionMessages.RadioButtonListIndexOutOfBounds);
            }

            SyncUnmanagedProperties();
        }
    }
}
