/*
 * Round-trips typed parameters and a section's custom text through PersistenceFileManager, and
 * checks that a file in the older format is read in full. Each test works under its own temp
 * folder, named with a fresh GUID, and Dispose deletes that folder with everything in it. The
 * first test builds the file through the manager, flushes it and reads it back with a second
 * instance. The second test writes the XML by hand and reads it straight away.
 */
using System;
using System.IO;
using Callalor.DDP.ConfigurationManagement;
using Xunit;

namespace DDP.Services.Tests
{
    public class PersistenceFileManagerTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own folder and no
        /// files are shared between tests.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "DDPPersistence" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Directory.Delete throws when the folder does not exist, and a test can end before
            // anything has created it, so the folder is checked first.
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        [Fact]
        public void SectionsAndParametersAreWrittenAndReadBack()
        {
            const string section = "{6E0A4B2C-1D3F-4A5B-8C7D-9E0F1A2B3C4D}";
            string file = Path.Combine(_folder, "user.pmf");

            PersistenceFileManager manager = new PersistenceFileManager();
            manager.FileName = file;
            // Before the file exists, the manager is expected to report no data.
            Assert.False(manager.HasPersistenceData);
            manager.CreateConfigurationFolder();
            manager.CreateConfigurationFile("<?xml version=\"1.0\" encoding=\"utf-8\"?><Sections version=\"3.0\"></Sections>");
            // FileName is set a second time once the file has been written, and HasPersistenceData
            // is expected to be true from this point on.
            manager.FileName = file;
            Assert.True(manager.HasPersistenceData);

            manager.SaveParameterInfo(section, "Width", 640, Constants.ParameterDataType.typeInt);
            // The text holds <, > and &, and the read-back below must return it unchanged.
            manager.SaveParameterInfo(section, "Title", "Main <window> & more", Constants.ParameterDataType.typeString);
            manager.SaveParameterInfo(section, "Ratio", 1.5, Constants.ParameterDataType.typeDouble);
            manager.SetSectionCustomInfo(section, "<Layout Docked=\"true\" />");
            // Flush(true) is what puts the values on disk; the reloaded instance and the .bak
            // check below depend on it.
            manager.Flush(true);

            PersistenceFileManager reloaded = new PersistenceFileManager();
            reloaded.FileName = file;
            Assert.Contains(section, reloaded.SectionsGUIDs);
            Assert.Equal(640, reloaded.GetParameterInfo(section, "Width", Constants.ParameterDataType.typeInt));
            Assert.Equal("Main <window> & more", reloaded.GetParameterInfo(section, "Title", Constants.ParameterDataType.typeString));
            Assert.Equal(1.5, reloaded.GetParameterInfo(section, "Ratio", Constants.ParameterDataType.typeDouble));
            // The custom info is itself markup and must come back as the identical string.
            Assert.Equal("<Layout Docked=\"true\" />", reloaded.GetSectionCustomInfo(section));
            // The previous file is kept as the backup beside it.
            Assert.True(File.Exists(Path.ChangeExtension(file, "bak")));
        }

        [Fact]
        public void AnOldFileWithAnEmptyStringParameterIsReadWhole()
        {
            const string section = "{6E0A4B2C-1D3F-4A5B-8C7D-9E0F1A2B3C4D}";
            string file = Path.Combine(_folder, "user.pmf");
            Directory.CreateDirectory(_folder);
            // Writes a version 1.0 file whose Title parameter is an empty self-closed element. The
            // test expects Title to read as an empty string and the Width element after it to
            // still read as 640.
            File.WriteAllText(file, "<?xml version=\"1.0\" encoding=\"utf-8\"?><Sections version=\"1.0\"><Section id=\"" + section + "\">"
                + "<Parameters_F9E706C3-4215-43e5-9A63-A22A8F3E8F70>"
                + "<Parameter_8266329C-505B-449a-A27E-D18E67B1CA50 id=\"Title\" version=\"1.0\" dataType=\"string\"/>"
                + "<Parameter_8266329C-505B-449a-A27E-D18E67B1CA50 id=\"Width\" version=\"1.0\" dataType=\"int\">640</Parameter_8266329C-505B-449a-A27E-D18E67B1CA50>"
                + "</Parameters_F9E706C3-4215-43e5-9A63-A22A8F3E8F70></Section></Sections>");

            PersistenceFileManager manager = new PersistenceFileManager();
            manager.FileName = file;
            Assert.Equal(string.Empty, manager.GetParameterInfo(section, "Title", Constants.ParameterDataType.typeString));
            Assert.Equal(640, manager.GetParameterInfo(section, "Width", Constants.ParameterDataType.typeInt));
        }
    }
}
