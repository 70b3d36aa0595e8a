using System;
using System.IO;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Xunit;

namespace DDP.FoundationLayer.Tests
{
    public class ConfigurationFileManagerTests
    {
        [Fact]
        public void AppSettingsAndDirectoriesComeFromTheSettingsFileBesideTheBinaries()
        {
            string binDirectory = Path.GetDirectoryName(typeof(DFLConfigurationFileManager).Assembly.Location);
            string configDirectory = Path.Combine(binDirectory, "Config");
            Directory.CreateDirectory(configDirectory);
            string userRoot = Path.Combine(binDirectory, "TestUser");
            File.WriteAllText(Path.Combine(configDirectory, "Test.AppSettings.xml"),
                "<AppSettings><AppSetting key=\"userDirectoryPath\" value=\"" + userRoot + "\"/>" +
                "<AppSetting key=\"ddpApplicationDirectory\" value=\"TestDDP\"/></AppSettings>");
            File.WriteAllText(Path.Combine(configDirectory, "Test.Shared.xml"), "<Shared/>");
            Directory.CreateDirectory(Path.Combine(userRoot, "Config"));
            File.WriteAllText(Path.Combine(userRoot, "Config", "Test.Shared.xml"), "<User/>");

            IConfigurationFileManager manager = new DFLConfigurationFileManager("Test.AppSettings.xml");

            Assert.Equal("TestDDP", manager.GetAppSetting("ddpApplicationDirectory"));
            Assert.Null(manager.GetAppSetting("missing"));
            Assert.Equal(configDirectory, manager.ConfigDirectoryPath);
            Assert.Equal(userRoot, manager.UserDirectoryPath);
            // A user copy of a configuration file wins over the shared one.
            Assert.Equal(Path.Combine(userRoot, "Config", "Test.Shared.xml"), manager.GetConfigurationFile("Test.Shared.xml"));
            Assert.Null(manager.GetConfigurationFile("Test.Missing.xml"));
        }

        [Fact]
        public void TheDesktopConfigurationFileGivesTheTitleAndTheCloseQuery()
        {
            string configDirectory = Path.Combine(Path.GetDirectoryName(typeof(DFLConfigurationFileManager).Assembly.Location), "Config");
            Directory.CreateDirectory(configDirectory);
            string configFile = Path.Combine(configDirectory, "DDP.Config.xml");
            File.WriteAllText(configFile,
                "<DDPConfiguration><Desktop><TitlebarText>Plant Desktop</TitlebarText><AskOnClose>1</AskOnClose></Desktop><FileSettings/></DDPConfiguration>");
            try
            {
                using (TestFrameWindow frame = new TestFrameWindow())
                {
                    Assert.Equal("Plant Desktop", frame.ConfigurationFileLoader.TitlebarText);
                    Assert.True(frame.ConfigurationFileLoader.AskOnClose);
                }
            }
            finally
            {
                File.Delete(configFile);
            }

            using (TestFrameWindow frame = new TestFrameWindow())
            {
                // Without the file the loader's defaults apply.
                Assert.False(frame.ConfigurationFileLoader.AskOnClose);
            }
        }
    }
}
