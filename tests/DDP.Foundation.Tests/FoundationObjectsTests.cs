/*
 * ServiceManager and CommandManager keep separate entries for each desktop. The desktop is chosen
 * by the thread that MultiDesktopServiceInstancesManager registered under a desktop id.
 * RunAsDesktop runs each check on a new thread registered under a given id and passes any failure
 * back to the test thread.
 */
using System;
using System.Threading;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Commands;
using Callalor.DDP.FoundationObjects.Services;
using Xunit;

// The managers keep one instance set per desktop in static state, so these tests do not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DDP.Foundation.Tests
{
    public class FoundationObjectsTests
    {
        private const string ServiceGuid = "{5A0C7F43-2D6B-4E3A-9C1E-0B7F8D2A6C11}";
        private const string CommandGuid = "{0E2B9D4C-7A61-4F58-8B3D-5C9A1E6F2B70}";

        /// <summary>Runs the action on a new thread registered as the given desktop, as each desktop's main thread is.</summary>
        private static void RunAsDesktop(string desktopId, Action action)
        {
            // An exception on the worker thread would not fail the test, so it is caught here and
            // rethrown after Join, wrapped with the desktop id.
            Exception failure = null;
            Thread thread = new Thread(() =>
            {
                MultiDesktopServiceInstancesManager.RegisterThreadId(desktopId);
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    // The thread is unregistered even when the action fails.
                    MultiDesktopServiceInstancesManager.UnRegisterThreadId(desktopId);
                }
            });
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                throw new Exception("Failed on desktop " + desktopId, failure);
            }
        }

        [Fact]
        public void ServiceRegisteredByGuidIsFoundOnlyInItsDesktop()
        {
            object service = new object();
            RunAsDesktop("desktopA", () =>
            {
                ServiceManager.GetInstance().RegisterService(ServiceGuid, service);
                // Any written form of the GUID reaches the same entry.
                Assert.Same(service, ServiceManager.GetInstance().QueryService(new Guid(ServiceGuid).ToString("N")));
            });
            // A thread registered as desktopB sees none of desktopA's services.
            RunAsDesktop("desktopB", () => Assert.Null(ServiceManager.GetInstance().QueryService(ServiceGuid)));
        }

        [Fact]
        public void AServiceRegisteredAgainReplacesTheEarlierOne()
        {
            RunAsDesktop("desktopD", () =>
            {
                object service = new object();
                ServiceManager.GetInstance().RegisterService(ServiceGuid, new object());
                ServiceManager.GetInstance().RegisterService(ServiceGuid, service);
                // The second registration under the same GUID replaces the first, so the lookup
                // returns the later object.
                Assert.Same(service, ServiceManager.GetInstance().QueryService(ServiceGuid));
            });
        }

        [Fact]
        public void RegisteredCommandRunsOnlyWhileEnabled()
        {
            RunAsDesktop("desktopC", () =>
            {
                object received = null;
                CommandManager manager = CommandManager.GetInstance();
                manager.RegisterCommand(CommandGuid, (sender, args) => { received = args.Data; return true; }, true);

                // Looked up by the lowercase GUID, which still finds the command registered in
                // upper case.
                Command command = manager.QueryCommand(CommandGuid.ToLowerInvariant());
                // While enabled, ExecuteCommand returns true and the handler receives the payload
                // as args.Data.
                Assert.True(command.ExecuteCommand("payload"));
                Assert.Equal("payload", received);

                command.State = false;
                received = null;
                // With State set to false, ExecuteCommand returns false and the handler does not
                // run, so received stays null.
                Assert.False(command.ExecuteCommand("again"));
                Assert.Null(received);
            });
        }
    }
}
