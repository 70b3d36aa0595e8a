/*
 * Holds the parsed startup options as plain settable properties with no validation of their own;
 * ICommandLineArgsManager stores one and can build a command line from it. Unset members keep
 * language defaults: false flags, null strings, WindowState.Normal and a zero WindowSize.
 */
using System.Windows;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Infrastructure
{
    public class CommandLineArgs
    {
        public bool IsShowSplashScreen { get; set; }

        public string ProjectFileToBeOpened { get; set; }

        public string XmlFileToBeImported { get; set; }

        public bool New { get; set; }

        public UserRoleEnum UserRole { get; set; }

        public string UserRoleText { get; set; }

        public bool IsUserRoleValid { get; set; }

        public string Password { get; set; }

        public bool IsFromOldProcess { get; set; }

        public WindowState WindowState { get; set; }

        public Size WindowSize { get; set; }

        public double WindowStartupLeft { get; set; }

        public double WindowStartupTop { get; set; }

        public bool ShowHelp { get; set; }

        public bool IsEditingProjectTemplate { get; set; }
    }
}
