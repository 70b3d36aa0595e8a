/*
 * Supplies a static command for a backstage back button that toggles the application menu. When
 * the window manager allows it, the command first switches to the start view. Services are
 * resolved through the service locator on each execution, not when the command is built.
 */
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using MelmeNix.Application.WindowsManagement;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class BackstageGobackButtonHandler
    {
        private static ICommand _toggleApplicationMenuCommand;

        public static ICommand ToggleApplicationMenuCommand
        {
            get
            {
                // The command is created on first access and then reused for every later caller.
                if (_toggleApplicationMenuCommand == null)
                {
                    _toggleApplicationMenuCommand = new DelegateCommand(ToggleApplicationMenu);
                }
                return _toggleApplicationMenuCommand;
            }
        }

        private static void ToggleApplicationMenu()
        {
            var windowsManagerService = ServiceLocator.Current.GetInstance<IWindowsManagerService>();
            var shellContentController = ServiceLocator.Current.GetInstance<IShellContentController>();

            // The start view is shown before the main view is hidden, and the menu toggle below
            // runs whether or not this branch is taken.
            if (windowsManagerService.CanGoToStartView)
            {
                shellContentController.ShowStartView();
                shellContentController.HideMainView();
            }
            windowsManagerService.DockSiteHelper.IsApplicationMenuOpen = !windowsManagerService.DockSiteHelper.IsApplicationMenuOpen;
        }
    }
}
