/*
 * Parses a command line into a file name and a shutdown flag.
 */
namespace MelmeNix.Application.Services
{
    public interface IProjectManagementCommandLineParser
    {
        string FileName { get; }

        bool ToShutdown { get; }

        void Parse(string commandLine);
    }
}
