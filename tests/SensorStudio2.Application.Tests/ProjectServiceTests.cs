using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using SensorStudio2.Scanning.Tests;
using Xunit;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// The project service (078) on the runtime, with the program's localisation service and resources.
    /// </summary>
    public class ProjectServiceTests : RuntimeProjectTestsBase
    {
        public ProjectServiceTests()
            : base(new Type[0], batch => batch.AddExportedValue<ILocalizeService>(LocalizeService.Current))
        {
        }

        [Fact]
        public void AnOpenTheRuntimeRefusesShowsTheProjectServicesMessageWithTheRuntimesErrorAndGivesFalse()
        {
            var projectService = (ProjectService)Container.GetExportedValue<IProjectService>();
            projectService.NamedPipesManager = new InterfaceDouble<INamedPipesManager>((name, args) => null).Instance;
            UserInformation[] competitiveUsers;

            // The environment here gives the runtime no project database.
            Assert.False(projectService.OpenProject("Project", DataAccessModeEnum.ReadWrite, out competitiveUsers, null));
            Assert.StartsWith("ProjectService_Open_Failed", ShownMessages[0]);
            Assert.Contains("The environment gives no project database.", ShownMessages[0]);
        }
    }
}
