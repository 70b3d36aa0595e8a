/*
 * Holds the current startup arguments and the list of invalid ones, and turns arguments or a user
 * role back into command-line text. A second interface lets callers alter how parsing proceeds.
 */
using System.Collections.Generic;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Infrastructure
{
    public interface ICommandLineArgsManager
    {
        CommandLineArgs CommandLineArgs { get; }

        List<string> InvalidArguments { get; }

        void SetCommandLineArgs(CommandLineArgs args);

        string BuildCommandLine(CommandLineArgs commandLineArgs);

        string ConvertToCommandLine(UserRoleEnum userRole);
    }

    public interface ICommandLineParsingCustomizable
    {
        void IgnoreParsingProjectFile();

        void SetEditingProjectTemplate();
    }
}
