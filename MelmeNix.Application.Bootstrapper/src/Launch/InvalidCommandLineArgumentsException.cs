using System;

namespace MelmeNix.Application.WindowsManagement.Service.Launch
{
    /// <summary>
    /// Raised when the standard command line arguments can't be parsed at all; the launcher then
    /// exits the process.
    /// </summary>
    [Serializable]
    public class InvalidCommandLineArgumentsException : Exception
    {
        public InvalidCommandLineArgumentsException(string message)
            : base(message)
        {
        }
    }
}
