using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Input;
using CommonServiceLocator;
using MelmeNix.Application.AccountManagement.Services;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.ProjectManagement.Actions;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Microsoft.Practices.Prism.MefExtensions;
using Xunit;

namespace SensorStudio2.ProtocolsAndAccounts.Tests
{
    /// <summary>
    /// The backstage's New command, made as the shell's project commands make it (084's action from the action
    /// factory, wrapped in a command) when the shell window is made, before the start-up logs the user in; 056's
    /// account services as the application's container composes them. The other services the action takes are the
    /// host's and are not handed in.
    /// </summary>
    public class ProjectCommandRightsTests : IDisposable
    {
        private readonly CompositionContainer _container;

        public ProjectCommandRightsTests()
        {
            _container = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(UserAccountManager).Assembly),
                new TypeCatalog(typeof(CreateNewAction))));
            _container.ComposeExportedValue<ICommandLineArgsManager>(null);
            _container.ComposeExportedValue<IFdtProject>(null);
            _container.ComposeExportedValue<IApplicationSettings>(null);
            _container.ComposeExportedValue<IMessageBoxService>(null);
            _container.ComposeExportedValue<IDesktopFrameManager>(null);
            _container.ComposeExportedValue<IExceptionService>(null);
            _container.ComposeExportedValue<ILoggingService>(null);
            ServiceLocator.SetLocatorProvider(() => new MefServiceLocatorAdapter(_container));
        }

        public void Dispose()
        {
            _container.Dispose();
        }

        [Fact]
        public void NewMadeBeforeTheLoginFollowsTheSignedInUser()
        {
            ICommand newProject = new ActionWrapper<object>(ActionFactory.GetInstance().CreateAction(ActionFactory.CreateNew)).Command;
            Assert.False(newProject.CanExecute(null));

            // The login a default install gets (only the administrator enabled, Maintenance without a password).
            _container.GetExportedValue<IUserAccountServiceAdministration>().LogIn(
                new UserInformation { UserName = "Maintenance", UserRole = UserRoleEnum.Maintenance, OperationPhase = OperationPhaseEnum.Normal });

            Assert.True(newProject.CanExecute(null));
        }
    }
}
