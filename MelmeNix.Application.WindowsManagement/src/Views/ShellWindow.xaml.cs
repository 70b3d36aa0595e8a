using System.Windows;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.WindowsManagement.ViewModel;

namespace MelmeNix.Application.WindowsManagement.Views
{
    /// <summary>
    /// The application's main window: it holds the start view and the main view, one shown at a
    /// time.
    /// </summary>
    public partial class ShellWindow : Window
    {
        public ShellWindow()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var shellViewModel = DataContext as ShellViewModel;
            if (shellViewModel != null)
            {
                ViewCommands.Run(shellViewModel.WindowLoadedCommand, sender, e);
            }
        }
    }
}
