namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogs
{
    using System;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    /// <summary>
    /// A push button added to a file dialog (the help button, the image selection button).
    /// </summary>
    internal class FileDialogPushButton : FileDialogControl
    {
        public FileDialogPushButton(string text)
            : base(text)
        {
        }

        public event EventHandler Click = delegate { };

        internal void RaiseClickEvent()
        {
            if (Enabled)
            {
                Click(this, EventArgs.Empty);
            }
        }

        internal override void Attach(IFileDialogCustomize dialog)
        {
            dialog.AddPushButton(Id, Text);
            SyncUnmanagedProperties();
        }
    }
}
