/*
 * Checks that DtmInstaller.InstallSetup reports an installation only when the runtime frame's DTM
 * catalogue meets a DTM it did not know before. The test writes a shell script that copies a DTM
 * assembly into a DTM folder. It builds a runtime frame whose configuration points its DTM folder
 * and catalogue file into a temporary folder, and it hands that frame's catalogue to the installer
 * through RuntimeCatalogueService. The first run copies the assembly and counts as installed.
 * After the catalogue is updated, a second run adds nothing new and must return false.
 */
using System;
using System.Diagnostics;
using System.IO;
using MelmeNix.Application;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using Xunit;

namespace SensorStudio2.Foundation.Tests
{
    public class DtmInstallerTests : IDisposable
    {
        /// <summary>
        /// Unique per test instance. CreateDirectory below creates it together with the DTMs
        /// folder, and Dispose removes it with all of its contents.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "DtmInstaller-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SetupCountsAsInstalledOnlyWhenTheRuntimeCatalogueSeesANewDtm()
        {
            string dtms = Directory.CreateDirectory(Path.Combine(_folder, "DTMs")).FullName;
            string setup = Path.Combine(_folder, "setup.sh");
            // cp -n never overwrites an existing file, so the second run of the script leaves the
            // DTM folder as the first run left it. The single quotes keep a path containing spaces
            // in one argument.
            File.WriteAllText(setup, "#!/bin/sh\ncp -n '" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DtmSetup", "StandInDtms.dll") + "' '" + dtms + "'\n");
            // The script must be executable before the installer gets it, and WaitForExit makes
            // sure chmod has finished.
            Process.Start("chmod", "+x " + setup).WaitForExit();
            IRuntimeFrame frame = new RuntimeFrameReflectionFactory().CreateRuntimeFrame("<configuration><appSettings><directorypaths><add key=\"DTMs\" value=\"" + dtms
                + "\"/><add key=\"DTMCatalog\" value=\"" + Path.Combine(_folder, "DtmCatalog.xml") + "\"/></directorypaths></appSettings></configuration>");
            try
            {
                IDTMCatalog catalogue = frame.GetDTMCatalog(DataAccessModeEnum.Normal, null);
                // The message box is only shown for a missing setup, and needs WPF.
                var installer = new DtmInstaller(new RuntimeCatalogueService(catalogue), null, LocalizeService.Current);

                Assert.True(installer.InstallSetup(setup));
                // Updating the catalogue takes in the DTM copied by the first run, so the second
                // run finds nothing new.
                catalogue.Update();
                Assert.False(installer.InstallSetup(setup));
            }
            finally
            {
                // Runs in finally, so the frame is released even when an assertion fails.
                frame.DisposeRequest(true);
            }
        }

        /// <summary>
        /// Hands the runtime frame's catalogue on, as the application's catalogue service (078) does.
        /// </summary>
        private sealed class RuntimeCatalogueService : IDtmCatalogueService
        {
            /// <summary>
            /// Only Catalogue and Dispose work, and Dispose disposes the wrapped catalogue. Every
            /// other member throws NotSupportedException, so an installer that used one would fail
            /// the test.
            /// </summary>
            public RuntimeCatalogueService(IDTMCatalog catalogue) { Catalogue = catalogue; }
            public IDTMCatalog Catalogue { get; }
            public bool Changed => throw new NotSupportedException();
            public DataAccessModeEnum AccessMode { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public CatalogueServiceEvents Events => throw new NotSupportedException();
            public string Xml => throw new NotSupportedException();
            public void Update() => throw new NotSupportedException();
            public void WaitForCatalogUpdating() => throw new NotSupportedException();
            public void Cancel() => throw new NotSupportedException();
            public void Dispose() => Catalogue.Dispose();
            public IDtmVendorEntry[] QueryForDtmVendor(string filterExpression, string sort) => throw new NotSupportedException();
            public IDeviceVendorEntry[] QueryForDeviceVendor(string filterExpression, string sort) => throw new NotSupportedException();
            public IDeviceClassificationEntry[] QueryForDeviceClassification(string filterExpression, string sort) => throw new NotSupportedException();
            public IProtocolEntry[] QueryForProtocol(string filterExpression, string sort) => throw new NotSupportedException();
            public IDtmInfoEntry[] QueryForDtmInfo(string filterExpression, string sort) => throw new NotSupportedException();
            public IDeviceTypeInfoEntry[] QueryForDeviceType(string filterExpression, string sort) => throw new NotSupportedException();
            public IDeviceTypeInfoEntry[] QueryForDeviceTypeRequiringProtocol(Fdt.BusCategory requiredProtocol) => throw new NotSupportedException();
            public IDeviceTypeInfoEntry[] QueryForDeviceTypeSupportingProtocol(Fdt.BusCategory supportedProtocol) => throw new NotSupportedException();
            public IDtmTypeEntry[] QueryForDtmType(string filterExpression, string sort) => throw new NotSupportedException();
        }
    }
}
