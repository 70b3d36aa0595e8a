using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.WindowsManagement.Service.Launch;
using Xunit;

namespace SensorStudio2.Start.Tests
{
    /// <summary>
    /// The bootstrapper's catalogue: the program and the part assemblies beside it, as far as the
    /// plug-ins validator the program hands in accepts them.
    /// </summary>
    public class FdtBootstrapperCatalogueTests : IDisposable
    {
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "FdtBootstrapperCatalogueTests" + Guid.NewGuid().ToString("N"));

        public FdtBootstrapperCatalogueTests()
        {
            Directory.CreateDirectory(_directory);
        }

        public void Dispose()
        {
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

            Assert.Equal(new[] { program, infrastructure, commandLinePlugin }, validator.Validated);
            Assert.Equal(new[] { program, infrastructure }, paths);
        }

        private string CreateFile(string name)
        {
            var path = Path.Combine(_directory, name);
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
                Validated = assembliesToValidate.ToList();
                return Validated.Where(path => path != _rejected).ToList();
            }
        }
    }
}
