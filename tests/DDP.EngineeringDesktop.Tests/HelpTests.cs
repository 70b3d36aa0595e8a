/*
 * Points MONO_HELP_VIEWER at a throwaway shell script that writes the arguments it is given to a
 * second file. It then asks DisplayHelp.ShowHelp for the "Start" topic and checks that the viewer
 * received the desktop's help file path followed by "::/Start".
 */
using System;
using System.IO;
using System.Threading;
using Callalor.DDP.DDPUtils;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    public class HelpTests
    {
        [Fact]
        public void HelpOpensTheDesktopsHelpFileAtTheTopicOfTheKey()
        {
            Desktop.ForgetUserData();
            Desktop.Run(HelpOpensTheDesktopsHelpFileAtTheTopicOfTheKeyJob);
        }

        private static void HelpOpensTheDesktopsHelpFileAtTheTopicOfTheKeyJob()
        {
            // The help viewer of this system (Mono's MONO_HELP_VIEWER) writes down what it is asked to show.
            string viewer = Path.Combine(Path.GetTempPath(), "help-viewer-" + Guid.NewGuid().ToString("N"));
            string shown = viewer + ".shown";
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" > '" + shown + "'\n");
            // The script is made executable so it can be started as the viewer.
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                DisplayHelp.ShowHelp(frame, "Start");
                // The viewer runs as its own process, so the test polls for its output: at most 50
                // × 100 ms, or 5 seconds.
                for (int i = 0; i < 50 && !File.Exists(shown); i++)
                {
                    Thread.Sleep(100);
                }
                string helpFile = Path.Combine(Path.GetDirectoryName(typeof(ENGFrameWindow).Assembly.Location), "Config", "DDP.EngineeringDesktop.html");
                Assert.Equal(helpFile + "::/Start", File.ReadAllText(shown).Trim());
            }
            finally
            {
                Desktop.Exit(frame);
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", null);
                // The temporary files are deleted; File.Delete does not throw when a file is
                // missing, e.g. if the viewer never ran.
                File.Delete(viewer);
                File.Delete(shown);
            }
        }
    }
}
