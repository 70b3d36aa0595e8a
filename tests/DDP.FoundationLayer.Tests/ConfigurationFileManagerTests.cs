/*
 * Checks that the frame's configuration file manager answers app settings and folder paths, and
 * that a copy of DDP.Config.xml in the user directory's Config folder is used in place of the one
 * in Config beside the binaries. The test clears user data and passes its job to Desktop.Run. The
 * job writes the user copy before Desktop.Start, so the frame finds it when it first reads its
 * configuration, and it calls Desktop.Exit in finally whether or not an assert fails.
 */
using System.IO;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using DDP.EngineeringDesktop.Tests;
using Xunit;

namespace DDP.FoundationLayer.Tests
{
    public class ConfigurationFileManagerTests
    {
        [Fact]
        public void TheDesktopReadsItsSettingsFromTheConfigFolderAndAUserCopyOfTheConfigurationWins()
        {
            Desktop.ForgetUserData();
            Desktop.Run(TheDesktopReadsItsSettingsFromTheConfigFolderAndAUserCopyOfTheConfigurationWinsJob);
        }

        private static void TheDesktopReadsItsSettingsFromTheConfigFolderAndAUserCopyOfTheConfigurationWinsJob()
        {
            // The binaries' folder comes from the assembly that holds ENGFrameWindow, so the
            // shipped Config folder is the one beside the code under test.
            string binDirectory = Path.GetDirectoryName(typeof(ENGFrameWindow).Assembly.Location);
            string configDirectory = Path.Combine(binDirectory, "Config");
            string userConfigDirectory = Path.Combine(Desktop.UserDirectory, "Config");
            Directory.CreateDirectory(userConfigDirectory);
            // The user copy differs from the shipped file only in its title text, so the title
            // asserted below shows which copy was read; if the shipped text is not exactly this,
            // Replace changes nothing and the title check fails.
            File.WriteAllText(Path.Combine(userConfigDirectory, "DDP.Config.xml"),
                File.ReadAllText(Path.Combine(configDirectory, "DDP.Config.xml")).Replace("<TitlebarText>DDP Engineering Desktop<", "<TitlebarText>Plant Desktop<"));

            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IConfigurationFileManager manager = frame.ConfigurationFileManager;
                Assert.Equal("DDP", manager.GetAppSetting("ddpApplicationDirectory"));
                // A key that is not in the settings yields null rather than an exception.
                Assert.Null(manager.GetAppSetting("missing"));
                Assert.Equal(configDirectory, manager.ConfigDirectoryPath);
                Assert.Equal(Desktop.UserDirectory, manager.UserDirectoryPath);
                // The name resolves to the user copy because it exists there; a name found in
                // neither folder yields null, as the next assert expects.
                Assert.Equal(Path.Combine(userConfigDirectory, "DDP.Config.xml"), manager.GetConfigurationFile("DDP.Config.xml"));
                Assert.Null(manager.GetConfigurationFile("DDP.Missing.xml"));

                Assert.Equal("Plant Desktop", frame.ConfigurationFileLoader.TitlebarText);
                Assert.False(frame.ConfigurationFileLoader.AskOnClose);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
