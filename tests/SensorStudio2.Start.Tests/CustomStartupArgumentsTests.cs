/*
 * Checks which arguments the command-line plug-in's startup steps take. ParseCustomCommandLineArgs
 * returns the arguments it takes and calls the command line manager to skip the project file or to
 * edit a template. The constructor puts a recorder into a fresh MEF container under
 * ICommandLineParsingCustomizable and points the service locator at it, so each test counts only
 * the calls its own run makes.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using Microsoft.Practices.Prism.MefExtensions;
using SensorStudio2.CmdLinePlugin;
using Xunit;

namespace SensorStudio2.Start.Tests
{
    /// <summary>
    /// The command-line plug-in's switches: /F &lt;project&gt; with /TCI &lt;file&gt; is a TCI run and the
    /// frame must not open the project itself; /TCI alone edits a project template.
    /// </summary>
    [Collection("ServiceLocator")]
    public class CustomStartupArgumentsTests
    {
        /// <summary>
        /// New for each test, because xUnit creates a test class instance per test.
        /// </summary>
        private readonly ParsingCustomizationRecorder _parsing = new ParsingCustomizationRecorder();

        public CustomStartupArgumentsTests()
        {
            // As the bootstrapper does: the command line manager is in the container as ICommandLineParsingCustomizable.
            var container = new CompositionContainer();
            container.ComposeExportedValue<ICommandLineParsingCustomizable>(_parsing);
            // The ServiceLocator collection keeps other classes in it from setting the global
            // locator while these tests run.
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(container));
        }

        [Fact]
        public void ProjectAndTciFileAreTakenAndTheProjectIsNotOpenedByTheFrame()
        {
            var steps = new CustomStartupSteps(null, null, null);

            // -NoSplash is not one of its switches and is left out; /f and /TCI are each taken
            // together with the value that follows.
            var taken = steps.ParseCustomCommandLineArgs(new List<string> { "-NoSplash", "/f", "a.prj", "/TCI", "b.xml" });

            Assert.Equal(new[] { "/f", "a.prj", "/TCI", "b.xml" }, taken);
            Assert.Equal(1, _parsing.IgnoreParsingProjectFileCalls);
            Assert.Equal(0, _parsing.SetEditingProjectTemplateCalls);
        }

        [Fact]
        public void TciFileAloneEditsAProjectTemplate()
        {
            var steps = new CustomStartupSteps(null, null, null);

            // Lower-case /tci is matched as well.
            var taken = steps.ParseCustomCommandLineArgs(new List<string> { "/tci", "b.xml" });

            Assert.Equal(new[] { "/tci", "b.xml" }, taken);
            Assert.Equal(0, _parsing.IgnoreParsingProjectFileCalls);
            Assert.Equal(1, _parsing.SetEditingProjectTemplateCalls);
        }

        [Fact]
        public void ASwitchWithoutValueIsLeftToTheFrame()
        {
            var steps = new CustomStartupSteps(null, null, null);

            // /TCI comes last with no value after it, and b.xml is not a switch, so nothing is
            // taken and the manager is never called.
            var taken = steps.ParseCustomCommandLineArgs(new List<string> { "b.xml", "/TCI" });

            Assert.Empty(taken);
            Assert.Equal(0, _parsing.IgnoreParsingProjectFileCalls + _parsing.SetEditingProjectTemplateCalls);
        }

        private sealed class ParsingCustomizationRecorder : ICommandLineParsingCustomizable
        {
            public int IgnoreParsingProjectFileCalls { get; private set; }

            public int SetEditingProjectTemplateCalls { get; private set; }

            public void IgnoreParsingProjectFile()
            {
                IgnoreParsingProjectFileCalls++;
            }

            public void SetEditingProjectTemplate()
            {
                SetEditingProjectTemplateCalls++;
            }
        }
    }
}
