namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    using System;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    /// <summary>
    /// File dialog's menu item.
    /// <seealso cref="FileDialogMenu"/>
    /// </summary>
    public class FileDialogMenuItem : FileDialogControl
    {
        #region Events

        /// <summary>
        /// Occurs when menu item is clicked.
        /// </summary>
        public event EventHandler Click = (delegate { });

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialogMenuItem"/> class.
        /// </summary>
        public FileDialogMenuItem()
            : base(string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialogMenuItem"/> class.
        /// </summary>
        /// <param name="text">The menu item text.</param>
        public FileDialogMenuItem(string text)
            : base(text)
        {
        }

        #endregion

        /// <summary>
        /// Raises the <see cref="E:Click"/> event.
        /// </summary>
        internal void RaiseClickEvent()
        {
            // A click on a disabled item is dropped, so handlers never run while Enabled is false.
            if (Enabled)
            {
                // Click starts with an empty handler, so it is never null here. Items do nothing
                // in their own Attach; FileDialogMenu adds them through AddControlItem.
                Click(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Attaches the control to customized dialog.
        /// </summary>
        /// <param name="dialog">The customized dialog.</param>
        internal override void Attach(IFileDialogCustomize dialog)
        {
        }
    }
}
