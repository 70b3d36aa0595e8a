namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    using MelmeNix.Application.Infrastructure.FileDialogExtension.Win32;

    /// <summary>
    /// One entry of a file dialog's type list: a display name and its pattern, e.g. "Text" and
    /// "*.txt".
    /// </summary>
    public class FileDialogFilter
    {
        public FileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            ExtensionList = extensionList;
        }

        public string DisplayName { get; private set; }

        public string ExtensionList { get; private set; }

        internal FilterSpec GetFilterSpec()
        {
            return new FilterSpec(DisplayName, ExtensionList);
        }
    }
}
