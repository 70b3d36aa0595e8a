namespace Callalor.DDP.OptionDialogService
{
    /// <summary>
    /// The option dialog service: shows the dialog with the option pages of the loaded applications.
    /// </summary>
    public interface IOptionDialogManager
    {
        /// <summary>Shows the option dialog modally.</summary>
        void ShowDialog();
    }
}
