/*
 * Wraps the shell's common item dialog as a base for the open and save dialogs. ShowDialog creates
 * a new native dialog from the subclass's class id and passes it the type filters, title, default
 * extension, start folder and file name. It then attaches the added controls and the subclass's
 * extra controls, and registers a DialogEvents sink for the length of the modal Show call. Events
 * come back through that sink to OnTypeChanged and to the controls, which are found by id,
 * including inside group boxes. On OK the chosen path, filter index and control results are read
 * back, then the sink is removed and the controls lose their hosting dialog.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogs
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows.Interop;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    /// <summary>
    /// Base of the open and save dialogs: the shell's common item dialog with the type filters,
    /// the start folder and the added controls.
    /// </summary>
    public abstract class FileDialog : IDisposable
    {
        /// <summary>
        /// Show's return code that is reported as FileDialogResult.Cancel instead of being thrown
        /// as an error.
        /// </summary>
        private const int Cancelled = unchecked((int)0x800704C7);

        private readonly List<FileDialogControl> _controls = new List<FileDialogControl>();
        private readonly FileDialogFilterCollection _filters = new FileDialogFilterCollection();
        /// <summary>
        /// Native dialog of the latest ShowDialog call; it is kept after that call returns until
        /// Dispose or the next ShowDialog releases it.
        /// </summary>
        private IFileDialog _nativeDialog;

        public string Title { get; set; }

        public FileDialogFilterCollection Filters
        {
            get { return _filters; }
        }

        /// <summary>
        /// One-based index of the selected type filter, as in the filter string.
        /// </summary>
        public int FilterIndex { get; set; }

        public string DefaultExt { get; set; }

        public bool RestoreDirectory { get; set; }

        public string InitialDirectory { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// Adds a button to the dialog that calls the handler when clicked.
        /// </summary>
        public void AddHelpButton(string text, EventHandler clickHandler)
        {
            var button = new FileDialogPushButton(text);
            // The click reaches the handler through DialogEvents.OnButtonClicked, which finds this
            // button again by its id.
            button.Click += clickHandler;
            AddControl(button);
        }

        public FileDialogResult ShowDialog()
        {
            return ShowDialog(IntPtr.Zero);
        }

        public FileDialogResult ShowDialog(System.Windows.Window owner)
        {
            // A null owner shows the dialog unowned, the same as the parameterless overload.
            return ShowDialog(owner == null ? IntPtr.Zero : new WindowInteropHelper(owner).Handle);
        }

        public void Dispose()
        {
            // Releases the native dialog now instead of waiting for the runtime; ShowDialog also
            // calls this first, to drop the dialog left from the previous run.
            if (_nativeDialog != null)
            {
                Marshal.ReleaseComObject(_nativeDialog);
                _nativeDialog = null;
            }
        }

        internal abstract Guid DialogClassId { get; }

        internal virtual FileOpenOptions Options
        {
            // ForceFileSystem is always set, and RestoreDirectory adds NoChangeDirectory;
            // subclasses override this to add their own flags.
            get { return FileOpenOptions.ForceFileSystem | (RestoreDirectory ? FileOpenOptions.NoChangeDirectory : 0); }
        }

        internal IEnumerable<FileDialogControl> Controls
        {
            get { return _controls; }
        }

        protected void AddControl(FileDialogControl control)
        {
            _controls.Add(control);
        }

        /// <summary>
        /// Called once the dialog's own controls are attached; adds what the kind of dialog needs.
        /// </summary>
        internal virtual void AttachSpecialControls(IFileDialogCustomize customize)
        {
        }

        /// <summary>
        /// Called after the user pressed OK, while the dialog's controls can still be read.
        /// </summary>
        internal virtual void ReadResults(IFileDialogCustomize customize)
        {
        }

        /// <summary>
        /// Called when the user picks another type filter (one-based index).
        /// </summary>
        internal virtual void OnTypeChanged(int filterIndex)
        {
        }

        /// <summary>
        /// Name put into the dialog's name box; subclasses may override it, and only its last path
        /// part is passed to the dialog.
        /// </summary>
        internal virtual string InitialFileName
        {
            get { return FileName; }
        }

        private FileDialogResult ShowDialog(IntPtr owner)
        {
            // Dropping the dialog from an earlier call means every call starts from a new native
            // object, so no settings carry over between runs.
            Dispose();
            _nativeDialog = (IFileDialog)Activator.CreateInstance(Type.GetTypeFromCLSID(DialogClassId));
            // Options is read here, so RestoreDirectory and any subclass settings must be set
            // before ShowDialog.
            _nativeDialog.SetOptions(Options);

            if (_filters.Count > 0)
            {
                FilterSpec[] specs = _filters.GetAllFilterSpecs();
                _nativeDialog.SetFileTypes((uint)specs.Length, specs);
                // FilterIndex is one-based, and a value outside 1..count is ignored so the dialog
                // keeps its own choice; with three filters, 0 or 4 changes nothing.
                if (FilterIndex > 0 && FilterIndex <= specs.Length)
                {
                    _nativeDialog.SetFileTypeIndex((uint)FilterIndex);
                }
            }

            if (!string.IsNullOrEmpty(Title))
            {
                _nativeDialog.SetTitle(Title);
            }

            if (!string.IsNullOrEmpty(DefaultExt))
            {
                // The dialog takes the extension without a dot, so ".txt" and "txt" both arrive as
                // "txt".
                _nativeDialog.SetDefaultExtension(DefaultExt.TrimStart('.'));
            }

            // A start folder that does not exist is skipped without an error, and the dialog opens
            // wherever it would by default.
            if (!string.IsNullOrEmpty(InitialDirectory) && Directory.Exists(InitialDirectory))
            {
                _nativeDialog.SetFolder(ShellNativeMethods.CreateItemFromPath(InitialDirectory));
            }

            if (!string.IsNullOrEmpty(InitialFileName))
            {
                // Only the file part is passed: "C:\data\log.txt" puts "log.txt" in the name box,
                // and the folder comes only from InitialDirectory.
                _nativeDialog.SetFileName(Path.GetFileName(InitialFileName));
            }

            var customize = (IFileDialogCustomize)_nativeDialog;
            foreach (FileDialogControl control in _controls)
            {
                // Each control gets its hosting dialog before Attach so it can reach the dialog
                // while it is shown; the finally block clears it again.
                control.HostingDialog = customize;
                control.Attach(customize);
            }

            // The subclass's controls are added after the caller's own controls.
            AttachSpecialControls(customize);

            var events = new DialogEvents(this);
            uint cookie;
            // The sink is registered for this run only; the cookie is what Unadvise needs in the
            // finally block.
            _nativeDialog.Advise(events, out cookie);
            try
            {
                int result = _nativeDialog.Show(owner);
                // Cancel is checked before ThrowExceptionForHR, which would otherwise throw for
                // this failure code.
                if (result == Cancelled)
                {
                    return FileDialogResult.Cancel;
                }

                // Any other failing code throws here; the finally block still unregisters the sink
                // and clears the controls' hosting dialog.
                Marshal.ThrowExceptionForHR(result);

                IShellItem item;
                _nativeDialog.GetResult(out item);
                // FileName and FilterIndex change only on OK; after a cancel both keep the values
                // the caller set.
                FileName = ShellNativeMethods.GetPath(item);
                uint typeIndex;
                _nativeDialog.GetFileTypeIndex(out typeIndex);
                FilterIndex = (int)typeIndex;
                // Runs while the native dialog is still alive, so subclasses can read the state of
                // their controls through customize.
                ReadResults(customize);
                return FileDialogResult.OK;
            }
            finally
            {
                _nativeDialog.Unadvise(cookie);
                foreach (FileDialogControl control in _controls)
                {
                    control.HostingDialog = null;
                }
            }
        }

        /// <summary>
        /// Looks a control up by id in the top-level list and inside group boxes, returning the
        /// first match in list order; an unknown id gives null.
        /// </summary>
        private FileDialogControl FindControl(int id)
        {
            return _controls.Select(control => FindControl(control, id)).FirstOrDefault(found => found != null);
        }

        private static FileDialogControl FindControl(FileDialogControl control, int id)
        {
            if (control.Id == id)
            {
                return control;
            }

            var groupBox = control as FileDialogGroupBox;
            // Group boxes are searched recursively, so nested groups are found; any other control
            // whose id differs gives null.
            return groupBox == null ? null : groupBox.Items.Select(item => FindControl(item, id)).FirstOrDefault(found => found != null);
        }

        /// <summary>
        /// Receives the dialog's events and hands them to the dialog and its controls.
        /// </summary>
        private sealed class DialogEvents : IFileDialogEvents, IFileDialogControlEvents
        {
            /// <summary>
            /// Used to reach OnTypeChanged and FindControl; this sink lives only for one Show call.
            /// </summary>
            private readonly FileDialog _owner;

            public DialogEvents(FileDialog owner)
            {
                _owner = owner;
            }

            public int OnFileOk(IFileDialog pfd)
            {
                // Returning 0 lets the dialog accept the chosen file without any extra check here.
                return 0;
            }

            public int OnFolderChanging(IFileDialog pfd, IShellItem psiFolder)
            {
                return 0;
            }

            public void OnFolderChange(IFileDialog pfd)
            {
            }

            public void OnSelectionChange(IFileDialog pfd)
            {
            }

            /// <summary>
            /// A response of 0 leaves the share violation to the dialog's default handling;
            /// OnOverwrite does the same.
            /// </summary>
            public void OnShareViolation(IFileDialog pfd, IShellItem psi, out int pResponse)
            {
                pResponse = 0;
            }

            public void OnTypeChange(IFileDialog pfd)
            {
                uint typeIndex;
                // The dialog's index is one-based, like FilterIndex.
                pfd.GetFileTypeIndex(out typeIndex);
                _owner.OnTypeChanged((int)typeIndex);
            }

            public void OnOverwrite(IFileDialog pfd, IShellItem psi, out int pResponse)
            {
                pResponse = 0;
            }

            public void OnItemSelected(IFileDialogCustomize pfdc, int dwIDCtl, int dwIDItem)
            {
                FileDialogControl control = _owner.FindControl(dwIDCtl);
                // For a menu, dwIDItem is a menu item id; an unknown item id is ignored, and menu
                // handling ends here either way.
                var menu = control as FileDialogMenu;
                if (menu != null)
                {
                    FileDialogMenuItem item = menu.Items.FirstOrDefault(menuItem => menuItem.Id == dwIDItem);
                    if (item != null)
                    {
                        item.RaiseClickEvent();
                    }

                    return;
                }

                // For indexed controls, the item id sent by the dialog is stored as SelectedIndex
                // before the change event is raised.
                var indexed = control as IFileDialogIndexedControls;
                if (indexed != null)
                {
                    indexed.SelectedIndex = dwIDItem;
                    indexed.RaiseSelectedIndexChangedEvent();
                }
            }

            public void OnButtonClicked(IFileDialogCustomize pfdc, int dwIDCtl)
            {
                // Only push buttons respond; a click on an unknown id or on another kind of
                // control is ignored.
                var button = _owner.FindControl(dwIDCtl) as FileDialogPushButton;
                if (button != null)
                {
                    button.RaiseClickEvent();
                }
            }

            public void OnCheckButtonToggled(IFileDialogCustomize pfdc, int dwIDCtl, bool bChecked)
            {
            }

            public void OnControlActivating(IFileDialogCustomize pfdc, int dwIDCtl)
            {
            }
        }
    }
}
