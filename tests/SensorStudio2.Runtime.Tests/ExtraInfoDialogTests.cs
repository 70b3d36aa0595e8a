/*
 * Opens the FDT info dialog against three manifests written into the common application data FDT
 * folder, then reads the dialog's private versions table by reflection. It expects the FDT
 * assemblies first, then the assemblies of the protocol and transformer manifests that can be
 * loaded, with unloadable ones left out. The manifests, and the FDT folder if the test created it,
 * are removed in finally, even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using Fdt.Deployment;
using Fdt.Transformers;
using MelmeNix.Application.FdtInfo.ExtraInfo;
using MelmeNix.Runtime;
using Xunit;

// Mono's configuration system is not safe when two tests read a configuration section for the first time at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SensorStudio2.Runtime.Tests
{
    /// <summary>
    /// 081's FDT info dialog, shown under Xvfb.
    /// </summary>
    public class ExtraInfoDialogTests
    {
        [Fact]
        public void DialogListsTheFdtAssembliesThenThoseOfTheProtocolAndTransformerManifestsItCanLoad ()
        {
            // The folder as the dialog names it.
            string commonAppData = Environment.GetFolderPath (Environment.SpecialFolder.CommonApplicationData);
            string folder = Path.Combine (commonAppData, "FDT\\Protocols");
            string fdtFolder = Path.Combine (commonAppData, "FDT");
            // Recorded before creating anything, so cleanup only deletes the FDT folder tree when
            // this test made it.
            bool created = !Directory.Exists (fdtFolder);
            Directory.CreateDirectory (folder);
            // A unique prefix keeps these manifests apart from any others already in the folder.
            string name = "StandIn-" + Guid.NewGuid ().ToString ("N");
            var bin = new Uri (AppDomain.CurrentDomain.BaseDirectory);
            // The first manifest names RuntimeFrame at the version of IDTMCatalog's assembly, the
            // second names the interop assembly in the test's bin folder, and the third names an
            // assembly that does not exist.
            var files = new List<string>
            {
                Write (Path.Combine (folder, name + ".transformer.manifest"), new TransformerManifest { AssemblyInfo = new AssemblyInfo { Name = "RuntimeFrame", Version = typeof (IDTMCatalog).Assembly.GetName ().Version, PublicKeyToken = "null" } }),
                Write (Path.Combine (folder, name + ".protocol.manifest"), new ProtocolManifest { AssemblyInfo = new AssemblyInfo { Name = "MelmeNix.DtmInterop", Path = bin } }),
                Write (Path.Combine (folder, name + "-missing.protocol.manifest"), new ProtocolManifest { AssemblyInfo = new AssemblyInfo { Name = "NoSuchProtocol", Path = bin } })
            };

            try
            {
                using (var dialog = new ExtraInfoDialog ())
                {
                    // The table is a private field of the dialog, so renaming it breaks this
                    // lookup.
                    var table = (DataGridView) typeof (ExtraInfoDialog).GetField ("versionsTable", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (dialog);
                    var names = ((IEnumerable<InstalledAssemblyInfo>) table.DataSource).Select (info => info.Name).ToList ();

                    // The first three rows are expected to be Fdt, then the protocol manifest's
                    // assembly, then the transformer's; the missing assembly must not appear.
                    Assert.Equal (new [ ] { "Fdt", "Fdt", "Fdt" }, names.Take (3).ToArray ());
                    Assert.True (names.IndexOf ("MelmeNix.DtmInterop") > 2);
                    Assert.True (names.IndexOf ("RuntimeFrame") > names.IndexOf ("MelmeNix.DtmInterop"));
                    Assert.DoesNotContain ("NoSuchProtocol", names);
                }
            }
            finally
            {
                files.ForEach (File.Delete);
                if (created)
                {
                    Directory.Delete (fdtFolder, true);
                }
            }
        }

        /// <summary>
        /// Serializes the manifest with a DataContractSerializer for its static type and returns
        /// the path, so the call can sit inside the list of files to delete.
        /// </summary>
        private static string Write<T> (string file, T manifest)
        {
            using (var stream = File.Create (file))
            {
                new DataContractSerializer (typeof (T)).WriteObject (stream, manifest);
            }

            return file;
        }
    }
}
