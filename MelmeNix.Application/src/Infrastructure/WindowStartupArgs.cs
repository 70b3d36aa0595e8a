using System;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Hands the parsed command line to the handlers of the desktop's start events.
    /// </summary>
    public class WindowStartupArgs : EventArgs
    {
        public WindowStartupArgs(CommandLineArgs commandLineArgs)
        {
            CommandLineArgs = commandLineArgs;
        }

        public CommandLineArgs CommandLineArgs { get; private set; }
    }
}
