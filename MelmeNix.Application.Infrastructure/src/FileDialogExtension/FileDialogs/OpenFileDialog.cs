namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogs
{
    using System;
    using System.Threading;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    /// <summary>
    /// Lets the user pick a file to open; the open button can offer opening read-only.
    /// </summary>
    public class OpenFileDialog : FileDialog
    {
        private static int _nextDropDownId = 900;
        private readonly int _openDropDownId = Interlocked.Increment(ref _nextDropDownId);
        private string _openText;
        private string _openReadOnlyText;

        public bool EnsureFileExists { get; set; }

        /// <summary>
        /// True when the user chose the read-only entry of the open button.
        /// </summary>
        public bool OpenAsReadOnly { get; private set; }

        /// <summary>
        /// Gives the open button a drop-down with the two entries.
        /// </summary>
        public void EnableOpenReadOnlyDropDown(string openText, string openReadOnlyText)
        {
            _openText = openText;
            _openReadOnlyText = openReadOnlyText;
        }

        internal override Guid DialogClassId
        {
            get { return ShellNativeMethods.FileOpenDialogClassId; }
        }

        internal override FileOpenOptions Options
        {
            get { return base.Options | (EnsureFileExists ? FileOpenOptions.FileMustExist | FileOpenOptions.PathMustExist : 0); }
        }

        internal override void AttachSpecialControls(IFileDialogCustomize customize)
        {
            OpenAsReadOnly = false;
            if (_openReadOnlyText == null)
            {
                return;
            }

            customize.EnableOpenDropDown(_openDropDownId);
            customize.AddControlItem(_openDropDownId, 0, _openText);
            customize.AddControlItem(_openDropDownId, 1, _openReadOnlyText);
        }

        internal override void ReadResults(IFileDialogCustomize customize)
        {
            if (_openReadOnlyText == null)
            {
                return;
            }

            int selectedItem;
            customize.GetSelectedControlItem(_openDropDownId, out selectedItem);
            OpenAsReadOnly = selectedItem == 1;
        }
    }
}
