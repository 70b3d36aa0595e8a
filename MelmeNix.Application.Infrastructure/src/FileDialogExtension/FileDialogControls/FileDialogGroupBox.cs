/*
 * A group box control that holds other file dialog controls and emits them as one visual group
 * when it is attached to the dialog.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    using System.Collections.ObjectModel;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    public class FileDialogGroupBox : FileDialogProminentControl
    {
        private Collection<FileDialogControl> _items;

        public Collection<FileDialogControl> Items
        {
            get { return _items; }
        }

        public FileDialogGroupBox()
            : base(string.Empty)
        {
            Initialize();
        }

        public FileDialogGroupBox(string text)
            : base(text)
        {
            Initialize();
        }

        public FileDialogGroupBox(string name, string text)
            : base(name, text)
        {
            Initialize();
        }

        /// <summary>
        /// This is the only place Items is created, so every constructor must call Initialize, or
        /// Items would be null.
        /// </summary>
        private void Initialize()
        {
            _items = new Collection<FileDialogControl>();
        }

        internal override void Attach(IFileDialogCustomize dialog)
        {
            // Children appear inside the group only when they are attached between
            // StartVisualGroup and EndVisualGroup. Each child is given this box's HostingDialog
            // before its own Attach runs.
            dialog.StartVisualGroup(Id, Text);
            foreach (FileDialogControl item in _items)
            {
                item.HostingDialog = HostingDialog;
                item.Attach(dialog);
            }            
            dialog.EndVisualGroup();
            
            // Prominence is applied after the group is closed, using the group's own Id.
            if (IsProminent)
            {
                dialog.MakeProminent(Id);
            }

            SyncUnmanagedProperties();
        }
    }
}
