namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogs
{
    using System;
    using System.Collections.Generic;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls;
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    /// <summary>
    /// Lets the user pick the file to save to. A project template can get a display name and an
    /// image chosen in the same dialog.
    /// </summary>
    public class SaveFileDialog : FileDialog
    {
        private FileDialogTextBox _displayNameTextBox;
        private FileDialogGroupBox _imageSelectionGroup;
        private List<int> _imageFilterIndices;
        private FileDialogFilterCollection _imageFilters;
        private int _imageFilterIndex;

        /// <summary>
        /// The file name the dialog proposes.
        /// </summary>
        public string DefaultFileName { get; set; }

        /// <summary>
        /// The display name typed in the dialog, when CreateDisplayNameControls added its box.
        /// </summary>
        public string DisplayName
        {
            get { return _displayNameTextBox == null ? null : _displayNameTextBox.Text; }
        }

        /// <summary>
        /// The image chosen with the image selection button, else null.
        /// </summary>
        public string SelectedImageFilePath { get; private set; }

        /// <summary>
        /// Adds a group with a text box for the display name.
        /// </summary>
        public void CreateDisplayNameControls(string groupTitle)
        {
            _displayNameTextBox = new FileDialogTextBox();
            var group = new FileDialogGroupBox(groupTitle);
            group.Items.Add(_displayNameTextBox);
            AddControl(group);
        }

        /// <summary>
        /// Adds a group with a button that opens an image; the group shows only while one of the
        /// given type filters (one-based) is selected.
        /// </summary>
        public void CreateImageSelectionControls(string groupTitle, string buttonText, List<int> filterIndices, FileDialogFilterCollection imageFilters, int imageFilterIndex)
        {
            _imageFilterIndices = filterIndices;
            _imageFilters = imageFilters;
            _imageFilterIndex = imageFilterIndex;
            var button = new FileDialogPushButton(buttonText);
            button.Click += OnSelectImageClick;
            _imageSelectionGroup = new FileDialogGroupBox(groupTitle);
            _imageSelectionGroup.Items.Add(button);
            AddControl(_imageSelectionGroup);
        }

        internal override Guid DialogClassId
        {
            get { return ShellNativeMethods.FileSaveDialogClassId; }
        }

        internal override FileOpenOptions Options
        {
            get { return base.Options | FileOpenOptions.OverwritePrompt | FileOpenOptions.PathMustExist; }
        }

        internal override string InitialFileName
        {
            get { return string.IsNullOrEmpty(DefaultFileName) ? FileName : DefaultFileName; }
        }

        internal override void AttachSpecialControls(IFileDialogCustomize customize)
        {
            SelectedImageFilePath = null;
            OnTypeChanged(FilterIndex);
        }

        internal override void ReadResults(IFileDialogCustomize customize)
        {
            if (_displayNameTextBox != null)
            {
                _displayNameTextBox.SyncValue();
                _displayNameTextBox.Closed = true;
            }
        }

        internal override void OnTypeChanged(int filterIndex)
        {
            if (_imageSelectionGroup != null && _imageFilterIndices != null)
            {
                _imageSelectionGroup.Visible = _imageFilterIndices.Contains(filterIndex);
            }
        }

        private void OnSelectImageClick(object sender, EventArgs e)
        {
            using (var imageDialog = new OpenFileDialog { EnsureFileExists = true, FilterIndex = _imageFilterIndex })
            {
                foreach (FileDialogFilter filter in _imageFilters)
                {
                    imageDialog.Filters.Add(filter);
                }

                if (imageDialog.ShowDialog() == FileDialogResult.OK)
                {
                    SelectedImageFilePath = imageDialog.FileName;
                }
            }
        }
    }
}
