namespace MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogControls
{
    /// <summary>
    /// A dialog control with a selected index that the dialog reports changes of.
    /// </summary>
    internal interface IFileDialogIndexedControls
    {
        int SelectedIndex { get; set; }

        void RaiseSelectedIndexChangedEvent();
    }
}
