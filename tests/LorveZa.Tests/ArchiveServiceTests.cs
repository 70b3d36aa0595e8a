/*
 * Exercises ArchiveService on real files in a per-instance temp folder, which the constructor
 * creates and Dispose deletes. One test packs a package folder plus one extra file into a zip,
 * extracts it and checks the relative paths that ArchiveInfo reports. The other test builds a zip
 * by hand with an entry name that climbs out of the target folder, and expects extraction to
 * refuse it.
 */
using System;
using System.IO;
using System.IO.Compression;
using lorveZa.Archive;
using lorveZa.Model.Device;
using Xunit;

namespace LorveZa.Tests
{
    public class ArchiveServiceTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "lorveZaArchive" + Guid.NewGuid().ToString("N"));

        public ArchiveServiceTests()
        {
            Directory.CreateDirectory(_root);
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        [Fact]
        public void ArchivesAndExtractsPackageWithAdditionalFiles()
        {
            string packageFolder = Path.Combine(_root, "package");
            Directory.CreateDirectory(packageFolder);
            string setup = Path.Combine(packageFolder, "setup.exe");
            File.WriteAllText(setup, "setup");
            string notes = Path.Combine(_root, "notes.txt");
            File.WriteAllText(notes, "notes");
            string archive = Path.Combine(_root, "package.zip");
            IArchiveService service = new ArchiveService();

            // The notes file sits outside the package folder. The asserts expect it to be stored
            // as AdditionalFiles\notes.txt, and the setup path to equal the first entry of Files.
            ArchiveInfo info = service.ArchiveDevicePackage(archive, packageFolder, new System.Collections.Generic.List<FileInfo> { new FileInfo(notes) }, setup);
            string target = Path.Combine(_root, "out");
            service.ExtractDevicePackage(archive, target);

            Assert.Equal(info.Files[0], info.SetupExecutable);
            Assert.Equal("AdditionalFiles\\notes.txt", info.AdditionalFiles[0]);
            Assert.Equal("setup", File.ReadAllText(Path.Combine(target, info.SetupExecutable)));
            Assert.Equal("notes", File.ReadAllText(Path.Combine(target, info.AdditionalFiles[0])));
        }

        [Fact]
        public void RefusesEntryOutsideTargetFolder()
        {
            string archive = Path.Combine(_root, "evil.zip");
            using (ZipArchive zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            {
                // Extracted into _root/out, this entry name would resolve to _root/evil.txt.
                zip.CreateEntry("../evil.txt");
            }
            string target = Path.Combine(_root, "out");

            Assert.Throws<IOException>(() => new ArchiveService().ExtractDevicePackage(archive, target));
            // The exception alone is not enough: no file may exist where the entry pointed.
            Assert.False(File.Exists(Path.Combine(_root, "evil.txt")));
        }
    }
}
