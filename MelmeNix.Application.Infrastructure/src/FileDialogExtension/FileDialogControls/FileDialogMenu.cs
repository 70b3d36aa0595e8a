namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    using System.Collections.ObjectModel;
    using System.Windows.Markup;

    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    /// <summary>
    /// Menu model. Is rendered in dialog as a dropdown list button.
    /// </summary>
    [ContentProperty("Items")]
    public class FileDialogMenu : FileDialogProminentControl
    {
        /// <summary>
        /// Gets the menu items.
        /// </summary>
        /// <value>The menu items.</value>
        public Collection<FileDialogMenuItem> Items
        {
            get { return _items; }
        }

        private readonly Collection<FileDialogMenuItem> _items = new Collection<FileDialogMenuItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialogMenu"/> class.
        /// </summary>
        public FileDialogMenu()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialogMenu"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public FileDialogMenu(string text)
            : base(text)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FileDialogMenu"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="text">The text.</param>
        public FileDialogMenu(string name, string text)
            : base(name, text)
        {
        }

        /// <summary>
        /// Attaches the control to customized dialog.
        /// </summary>
        /// <param name="dialog">The customized dialog.</param>
        internal override void Attach(IFileDialogCustomize dialog)
        {
            // The menu has to exist before items can be added under its Id. Each item is
            // registered with its own Id, so item Ids must be distinct within the menu.
            dialog.AddMenu(Id, Text);
            foreach (FileDialogMenuItem item in _items)
            {
                dialog.AddControlItem(Id, item.Id, item.Text);
            }            
            // Made prominent only after all of its items are in place.
            if (IsProminent)
            {
                dialog.MakeProminent(Id);
            }

            // Called only once the menu exists in the dialog, so the properties it syncs have a
            // control to reach.
            SyncUnmanagedProperties();
        }
    }
}
