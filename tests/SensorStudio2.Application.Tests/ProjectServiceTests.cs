/*
 * Checks the project service that RuntimeProjectTestsBase composes, with the program's
 * localisation service exported as well. The first two tests set a named-pipes manager whose
 * handler answers null to every call. They then open a project on a runtime that has no project
 * database, and expect false and the message box texts the base records. The third test raises the
 * opening event on a pool thread while ProjectServiceEvents holds a synchronization context whose
 * calls this test's thread runs. It checks that a handler's Cancel still reaches the raiser.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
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
        /// <summary>
        /// No extra parts are added; the only extra export is LocalizeService.Current, so the
        /// project service's message texts come from the program's resources.
        /// </summary>
        public ProjectServiceTests()
            : base(new Type[0], batch => batch.AddExportedValue<ILocalizeService>(LocalizeService.Current))
        {
        }

        [Fact]
        public void AnOpenTheRuntimeRefusesShowsTheProjectServicesMessageWithTheRuntimesErrorAndGivesFalse()
        {
            // The cast reaches the NamedPipesManager setter. The base exports null for
            // INamedPipesManager, so this InterfaceDouble takes its place and answers null to
            // every call.
            var projectService = (ProjectService)Container.GetExportedValue<IProjectService>();
            projectService.NamedPipesManager = new InterfaceDouble<INamedPipesManager>((name, args) => null).Instance;
            UserInformation[] competitiveUsers;

            // The environment here gives the runtime no project database.
            Assert.False(projectService.OpenProject("Project", DataAccessModeEnum.ReadWrite, out competitiveUsers, null));
            // ShownMessages gets the first argument of each message box call, so index 0 is the
            // first message the service showed.
            Assert.StartsWith("ProjectService_Open_Failed", ShownMessages[0]);
            Assert.Contains("The environment gives no project database.", ShownMessages[0]);
        }

        [Fact]
        public void AProjectWhoseOpenFailedIsNotTakenAsOpenWhenItIsOpenedAgain()
        {
            var projectService = (ProjectService)Container.GetExportedValue<IProjectService>();
            projectService.NamedPipesManager = new InterfaceDouble<INamedPipesManager>((name, args) => null).Instance;
            UserInformation[] competitiveUsers;

            // The same project is opened twice on one service; both calls must give false, so the
            // first failed open must not count as an open project.
            Assert.False(projectService.OpenProject("Project", DataAccessModeEnum.ReadWrite, out competitiveUsers, null));
            Assert.False(projectService.OpenProject("Project", DataAccessModeEnum.ReadWrite, out competitiveUsers, null));
        }

        [Fact]
        public void ACancelOfAnOpeningRaisedOnAnotherThreadReachesTheRaiser()
        {
            var desktop = new DesktopContext();
            var context = SynchronizationContext.Current;
            // ProjectServiceEvents is created while DesktopContext is current, so any context it
            // takes when it is built is this one. The previous context is put back at once, so no
            // other code in the test posts to it.
            SynchronizationContext.SetSynchronizationContext(desktop);
            var events = new ProjectServiceEvents();
            SynchronizationContext.SetSynchronizationContext(context);
            // The handler cancels every opening it sees.
            events.OpeningProject += (sender, args) => args.Cancel = true;
            var cancelEvent = new CancelEventArgs();

            // The raiser reads Cancel as soon as the call returns, as the project service does.
            var raiser = Task.Run(() => { events.OnOpening(this, cancelEvent); return cancelEvent.Cancel; });
            // The pump takes calls with a 10 ms timeout, so the loop checks again whether the
            // raiser has finished. A Send from the raiser blocks until this thread runs the call;
            // without this loop that Send would wait forever.
            while (!raiser.IsCompleted)
            {
                Action call;
                if (desktop.Calls.TryTake(out call, 10))
                {
                    call();
                }
            }

            // True only if the handler's Cancel was set on the same CancelEventArgs before
            // OnOpening returned on the raising thread.
            Assert.True(raiser.Result);
        }

        /// <summary>
        /// The desktop thread: this test's thread runs the calls handed to it.
        /// </summary>
        private class DesktopContext : SynchronizationContext
        {
            /// <summary>
            /// Calls are added from any thread and taken only by the test's pump loop.
            /// </summary>
            public readonly BlockingCollection<Action> Calls = new BlockingCollection<Action>();

            /// <summary>
            /// Post queues the callback and returns without waiting for it.
            /// </summary>
            public override void Post(SendOrPostCallback callback, object state)
            {
                Calls.Add(() => callback(state));
            }

            public override void Send(SendOrPostCallback callback, object state)
            {
                // Send queues the callback and blocks on this event until the pump has run it, so
                // the sender sees the callback's effects when Send returns.
                var done = new ManualResetEventSlim();
                Calls.Add(() => { callback(state); done.Set(); });
                done.Wait();
            }
        }
    }
}
