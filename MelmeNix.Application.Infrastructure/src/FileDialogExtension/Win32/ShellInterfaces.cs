/*
 * Declares the COM interfaces of the shell's item dialog, its shell items and its event sinks,
 * plus the option flags and helpers the dialogs use. Each interface lists its methods in native
 * order, because the runtime calls them by slot. Members without PreserveSig turn a failing
 * HRESULT into an exception. Only Show and the two int-returning event methods hand their code
 * back. ShellNativeMethods converts between paths and shell items: CreateItemFromPath builds the
 * start folder, and GetPath reads the chosen result.
 */
namespace MelmeNix.Application.Infrastructure.FileDialogExtension.Win32
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The shell's common item dialog (Windows SDK, shobjidl.h), in its vtable order.
    /// </summary>
    [ComImport]
    [Guid("42f85136-db7e-439c-85f1-e4075d135fc8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFileDialog
    {
        /// <summary>
        /// PreserveSig keeps the HRESULT, so a cancel can be told apart from a real failure without
        /// catching an exception.
        /// </summary>
        [PreserveSig]
        int Show([In] IntPtr parent);

        /// <summary>
        /// cFileTypes must match the array length; FileDialog passes specs.Length.
        /// </summary>
        void SetFileTypes([In] uint cFileTypes, [In, MarshalAs(UnmanagedType.LPArray)] FilterSpec[] rgFilterSpec);

        /// <summary>
        /// The index is one-based.
        /// </summary>
        void SetFileTypeIndex([In] uint iFileType);

        void GetFileTypeIndex(out uint piFileType);

        /// <summary>
        /// The returned cookie must be passed to Unadvise to stop the events.
        /// </summary>
        void Advise([In, MarshalAs(UnmanagedType.Interface)] IFileDialogEvents pfde, out uint pdwCookie);

        void Unadvise([In] uint dwCookie);

        void SetOptions([In] FileOpenOptions fos);

        void GetOptions(out FileOpenOptions pfos);

        void SetDefaultFolder([In, MarshalAs(UnmanagedType.Interface)] IShellItem psi);

        /// <summary>
        /// SetFolder sets the folder the dialog opens in, while SetDefaultFolder applies only when
        /// no folder is remembered.
        /// </summary>
        void SetFolder([In, MarshalAs(UnmanagedType.Interface)] IShellItem psi);

        void GetFolder([MarshalAs(UnmanagedType.Interface)] out IShellItem ppsi);

        void GetCurrentSelection([MarshalAs(UnmanagedType.Interface)] out IShellItem ppsi);

        void SetFileName([In, MarshalAs(UnmanagedType.LPWStr)] string pszName);

        void GetFileName([MarshalAs(UnmanagedType.LPWStr)] out string pszName);

        void SetTitle([In, MarshalAs(UnmanagedType.LPWStr)] string pszTitle);

        void SetOkButtonLabel([In, MarshalAs(UnmanagedType.LPWStr)] string pszText);

        void SetFileNameLabel([In, MarshalAs(UnmanagedType.LPWStr)] string pszLabel);

        /// <summary>
        /// Gives the chosen item only after Show has returned success.
        /// </summary>
        void GetResult([MarshalAs(UnmanagedType.Interface)] out IShellItem ppsi);

        void AddPlace([In, MarshalAs(UnmanagedType.Interface)] IShellItem psi, int fdap);

        void SetDefaultExtension([In, MarshalAs(UnmanagedType.LPWStr)] string pszDefaultExtension);

        void Close([MarshalAs(UnmanagedType.Error)] int hr);

        void SetClientGuid([In] ref Guid guid);

        void ClearClientData();

        void SetFilter([MarshalAs(UnmanagedType.Interface)] object pFilter);
    }

    /// <summary>
    /// A shell item: here a file or folder given by its file system path.
    /// </summary>
    [ComImport]
    [Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IShellItem
    {
        void BindToHandler([In] IntPtr pbc, [In] ref Guid bhid, [In] ref Guid riid, out IntPtr ppv);

        void GetParent([MarshalAs(UnmanagedType.Interface)] out IShellItem ppsi);

        /// <summary>
        /// The name comes back as a pointer the caller must free with the COM task allocator, which
        /// GetPath does.
        /// </summary>
        void GetDisplayName([In] uint sigdnName, out IntPtr ppszName);

        void GetAttributes([In] uint sfgaoMask, out uint psfgaoAttribs);

        void Compare([In, MarshalAs(UnmanagedType.Interface)] IShellItem psi, [In] uint hint, out int piOrder);
    }

    /// <summary>
    /// The dialog's events; the dialog asks the same object for IFileDialogControlEvents.
    /// </summary>
    [ComImport]
    [Guid("973510db-7d7f-452b-8975-74a85828d354")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFileDialogEvents
    {
        /// <summary>
        /// The int return is the sink's answer to the dialog, where 0 accepts the file.
        /// </summary>
        [PreserveSig]
        int OnFileOk([In, MarshalAs(UnmanagedType.Interface)] IFileDialog pfd);

        [PreserveSig]
        int OnFolderChanging([In, MarshalAs(UnmanagedType.Interface)] IFileDialog pfd, [In, MarshalAs(UnmanagedType.Interface)] IShellItem psiFolder);

        void OnFolderChange([In, MarshalAs(UnmanagedType.Interface)] IFileDialog pfd);

        void OnSelectionChange([In, MarshalAs(UnmanagedType.Interface)] IFileDialog pfd);

        void OnShareViolation([In, MarshalAs(UnmanagedType.Interface)] IFileDialog pfd, [In, MarshalAs(UnmanagedType.Interface)] IShellItem psi, out int pResponse);

        void OnTypeChange([In, MarshalAs(UnmanagedType.Interface)] IFileDialog pfd);

        void OnOverwrite([In, MarshalAs(UnmanagedType.Interface)] IFileDialog pfd, [In, MarshalAs(UnmanagedType.Interface)] IShellItem psi, out int pResponse);
    }

    /// <summary>
    /// The events of the controls added through IFileDialogCustomize.
    /// </summary>
    [ComImport]
    [Guid("36116642-D713-4b97-9B83-7484A9D00433")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IFileDialogControlEvents
    {
        void OnItemSelected([In, MarshalAs(UnmanagedType.Interface)] IFileDialogCustomize pfdc, [In] int dwIDCtl, [In] int dwIDItem);

        void OnButtonClicked([In, MarshalAs(UnmanagedType.Interface)] IFileDialogCustomize pfdc, [In] int dwIDCtl);

        void OnCheckButtonToggled([In, MarshalAs(UnmanagedType.Interface)] IFileDialogCustomize pfdc, [In] int dwIDCtl, [In] bool bChecked);

        void OnControlActivating([In, MarshalAs(UnmanagedType.Interface)] IFileDialogCustomize pfdc, [In] int dwIDCtl);
    }

    /// <summary>
    /// The FOS_ options of the common item dialog.
    /// </summary>
    [Flags]
    internal enum FileOpenOptions : uint
    {
        OverwritePrompt = 0x00000002,
        StrictFileTypes = 0x00000004,
        /// <summary>
        /// Stops the dialog from changing the process's current directory.
        /// </summary>
        NoChangeDirectory = 0x00000008,
        /// <summary>
        /// Limits choices to file system items, which GetPath relies on to read a path.
        /// </summary>
        ForceFileSystem = 0x00000040,
        PathMustExist = 0x00000800,
        FileMustExist = 0x00001000
    }

    /// <summary>
    /// The shell functions and class ids the file dialogs need.
    /// </summary>
    internal static class ShellNativeMethods
    {
        /// <summary>
        /// Display-name kind that GetPath passes to GetDisplayName to ask for the item's file
        /// system path.
        /// </summary>
        internal const uint FileSystemPathName = 0x80058000;

        /// <summary>
        /// Class id from which the open dialog is created when used as a DialogClassId.
        /// </summary>
        internal static readonly Guid FileOpenDialogClassId = new Guid("DC1C5A9C-E88A-4dde-A5A1-60F82A20AEF7");

        internal static readonly Guid FileSaveDialogClassId = new Guid("C0B4E2F3-BA21-4773-8DBA-335EC946EB8B");

        /// <summary>
        /// Same id as IShellItem's interface, passed as riid so the created object comes back as an
        /// IShellItem.
        /// </summary>
        internal static readonly Guid ShellItemInterfaceId = new Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe");

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, PreserveSig = false)]
        internal static extern void SHCreateItemFromParsingName([In, MarshalAs(UnmanagedType.LPWStr)] string pszPath, [In] IntPtr pbc, [In] ref Guid riid, [MarshalAs(UnmanagedType.Interface)] out IShellItem ppv);

        internal static IShellItem CreateItemFromPath(string path)
        {
            // Copied to a local because a static readonly field cannot be passed by ref outside
            // the static constructor.
            Guid interfaceId = ShellItemInterfaceId;
            IShellItem item;
            SHCreateItemFromParsingName(path, IntPtr.Zero, ref interfaceId, out item);
            return item;
        }

        internal static string GetPath(IShellItem item)
        {
            IntPtr name;
            item.GetDisplayName(FileSystemPathName, out name);
            try
            {
                // The native string is freed in finally, so it is released even if the conversion
                // throws.
                return Marshal.PtrToStringUni(name);
            }
            finally
            {
                Marshal.FreeCoTaskMem(name);
            }
        }
    }
}
