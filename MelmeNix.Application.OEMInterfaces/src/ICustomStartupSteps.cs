/*
 * Startup hooks: parse custom command-line arguments from the raw list, and run a step after
 * startup that receives the standard CommandLineArgs.
 */
using System.Collections.Generic;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.OEMInterfaces
{
    public interface ICustomStartupSteps
    {
        IEnumerable<string> ParseCustomCommandLineArgs(IList<string> args);

        void CustomStepAfterStartup(CommandLineArgs standardArgs);
    }
}
