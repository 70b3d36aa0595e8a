/*
 * Checks how FdtBootstrapper builds its part catalogue and its regions. The first test puts empty
 * files in a fresh temp folder and checks two things: GetValidPartAssemblyPaths offers the
 * validator the program and the matching part assemblies, and it returns only what the validator
 * keeps. The second test composes a MEF container from a type catalogue and points the service
 * locator at it. It then gets the bootstrapper's behavior factory by reflection and attaches every
 * behavior to a Network region. Each test instance owns its folder until Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure.RegionSupport;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.WindowsManagement.Service.Launch;
using Microsoft.Practices.Prism.MefExtensions;
using Microsoft.Practices.Prism.Regions;
using Xunit;

namespace SensorStudio2.Start.Tests
{
    /// <summary>
    /// The bootstrapper's catalogue: the program and the part assemblies beside it, as far as the
    /// plug-ins validator the program hands in accepts them; the regions it sets up.
    /// </summary>
    [Collection("ServiceLocator")]
    public class FdtBootstrapperCatalogueTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form gives every test instance its own folder, so files from one test
        /// never show up in another.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "FdtBootstrapperCatalogueTests" + Guid.NewGuid().ToString("N"));

        public FdtBootstrapperCatalogueTests()
        {
            Directory.CreateDirectory(_directory);
        }

        public void Dispose()
        {
            // Passing true deletes the folder recursively, together with the files CreateFile put
            // there.
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void TheProgramAndThePartAssembliesPresentAreValidatedAndTheRejectedOnesLeftOut()
        {
            var program = CreateFile("SensorStudio2.Application.exe");
            var infrastructure = CreateFile("MelmeNix.Application.Infrastructure.dll");
            var commandLinePlugin = CreateFile("SensorStudio2.CmdLinePlugin.dll");
            CreateFile("Unrelated.dll");
            var validator = new RejectingValidator(commandLinePlugin);

            var paths = FdtBootstrapper.GetValidPartAssemblyPaths(_directory, program, validator).ToList();

            // Assert.Equal compares the sequences in order, so the validator must get the program
            // first, then the infrastructure, then the plug-in. Unrelated.dll must never reach it.
            Assert.Equal(new[] { program, infrastructure, commandLinePlugin }, validator.Validated);
            Assert.Equal(new[] { program, infrastructure }, paths);
        }

        [Fact]
        public void ARegionIsFilledWithTheViewsExportedToIt()
        {
            // MonitorView is exported to another region, so the Single check below shows that
            // views go only to the region their export names.
            var container = new CompositionContainer(new TypeCatalog(typeof(RegionBehaviorFactory), typeof(AutoPopulateExportedViewsBehavior), typeof(NetworkView), typeof(MonitorView)));
            // This replaces the process-wide locator provider. The ServiceLocator collection keeps
            // tests that set it from running at once.
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(container));
            // The method is non-public and per instance, so reflection calls it on a bootstrapper
            // built with null.
            var regionBehaviorFactory = (IRegionBehaviorFactory)typeof(FdtBootstrapper)
                .GetMethod("ConfigureDefaultRegionBehaviors", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(new FdtBootstrapper(null), null);
            var region = new SingleActiveRegion { Name = RegionNames.Network };

            // As a region adapter does with each new region.
            foreach (var key in regionBehaviorFactory)
            {
                region.Behaviors.Add(key, regionBehaviorFactory.CreateFromKey(key));
            }

            Assert.IsType<NetworkView>(Assert.Single(region.Views));
        }

        [ViewExport(RegionName = RegionNames.Network)]
        public sealed class NetworkView
        {
        }

        [ViewExport(RegionName = RegionNames.Monitor)]
        public sealed class MonitorView
        {
        }

        private string CreateFile(string name)
        {
            var path = Path.Combine(_directory, name);
            // Empty content is enough, since the fake validator only compares paths.
            File.WriteAllBytes(path, new byte[0]);
            return path;
        }

        private sealed class RejectingValidator : IPluginsValidator
        {
            private readonly string _rejected;

            public RejectingValidator(string rejected)
            {
                _rejected = rejected;
            }

            public List<string> Validated { get; private set; }

            public IEnumerable<string> Validate(IEnumerable<string> assembliesToValidate)
            {
                // The input is recorded before filtering, so the test can see every path that was
                // offered.
                Validated = assembliesToValidate.ToList();
                return Validated.Where(path => path != _rejected).ToList();
            }
        }
    }
}
