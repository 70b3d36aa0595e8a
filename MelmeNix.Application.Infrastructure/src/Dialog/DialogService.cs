/*
 * Maps a view model to its window class through DialogViewModelAttribute, creates that window,
 * binds the view model as its data context and shows it modally. While the modal loop runs, the
 * window is recorded in a dictionary keyed by the view model. That lets Close end the dialog from
 * the view model side.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

namespace MelmeNix.Application.Infrastructure.Dialog
{
    /// <summary>
    /// Shows a view model's dialog window modally: the window class comes from the view model's
    /// DialogViewModelAttribute, the view model becomes its data context.
    /// </summary>
    [Export(typeof(IDialogService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DialogService : IDialogService
    {
        private readonly Dictionary<IDialogViewModel, Window> _openWindows = new Dictionary<IDialogViewModel, Window>();

        public bool? ShowDialog(IDialogViewModel viewModel)
        {
            // Inherited attributes count, so a view model gets its base class's dialog unless it
            // declares its own; the first match wins. A null viewModel fails right here.
            var attribute = viewModel.GetType().GetCustomAttributes(typeof(DialogViewModelAttribute), true)
                .OfType<DialogViewModelAttribute>().FirstOrDefault();
            if (attribute == null || attribute.DialogType == null)
            {
                throw new InvalidOperationException(viewModel.GetType().FullName + " names no dialog window.");
            }

            // Activator needs a public parameterless constructor on the window type.
            var window = (Window)Activator.CreateInstance(attribute.DialogType);
            window.DataContext = viewModel;
            window.Title = viewModel.Title;
            window.Topmost = viewModel.IsTopMost;
            Window owner = System.Windows.Application.Current != null ? System.Windows.Application.Current.MainWindow : null;
            // WPF refuses an owner window that has not been shown, hence the IsLoaded check. The
            // reference check covers a dialog that became MainWindow itself, which happens when it
            // is the first window the application creates.
            if (owner != null && !ReferenceEquals(owner, window) && owner.IsLoaded)
            {
                window.Owner = owner;
            }

            switch (viewModel.DialogPosition)
            {
                case DialogPosition.CenterOfOwner:
                    // Without an owner, centering on it falls back to the screen. Any other
                    // DialogPosition leaves the location the window class set.
                    window.WindowStartupLocation = window.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
                    break;
                case DialogPosition.CenterOfScreen:
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    break;
            }

            // Registered before ShowDialog blocks, so Close can find it during the modal loop. The
            // finally block removes it even when the window throws.
            _openWindows[viewModel] = window;
            try
            {
                window.ShowDialog();
                // The result comes from the view model's DialogResult, not the window's, so the
                // view model must set it before closing.
                return viewModel.DialogResult;
            }
            finally
            {
                _openWindows.Remove(viewModel);
            }
        }

        public void Close(IDialogViewModel viewModel)
        {
            Window window;
            if (viewModel != null && _openWindows.TryGetValue(viewModel, out window))
            {
                // Removed here as well, so the later Remove in ShowDialog's finally finds nothing,
                // which Dictionary.Remove tolerates. A null or unknown view model does nothing.
                _openWindows.Remove(viewModel);
                window.Close();
            }
        }
    }
}
