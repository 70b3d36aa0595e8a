/*
 * Collects the settings for a file dialog and presets its owner and two flags.
 */
using CommonServiceLocator;

namespace MelmeNix.Application.Infrastructure
{
    public class DialogParameters
    {
        /// <summary>
        /// Resolves IDesktopFrameManager through ServiceLocator.Current, so the locator must be
        /// configured and the manager registered before any instance is created; otherwise
        /// construction throws.
        /// </summary>
        public DialogParameters()
        {
            // Set the owner
            var desktopFrameManager = ServiceLocator.Current.GetInstance<IDesktopFrameManager>();
            Owner = desktopFrameManager.MainWindow;
            RestoreDirectory = true;
            OverwritePrompt = true;
        }

        public string FileName { get; set; }

        public string Title { get; set; }

        public string InitialDirectory { get; set; }

        public string Filter { get; set; }

        public string DefaultExt { get; set; }

        public string HelpTopic { get; set; }

        public bool ShowHelp { get; set; }

        public bool RestoreDirectory { get; set; }

        public bool OverwritePrompt { get; set; }

        public System.Windows.Forms.IWin32Window Owner { get; set; }

        public int FilterIndex { get; set; }
    }
}
