/*
 * Opens and closes dialogs by their view models; ShowDialog returns a nullable bool.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IDialogService
    {
        void Close(IDialogViewModel viewModel);

        bool? ShowDialog(IDialogViewModel viewModel);
    }
}
