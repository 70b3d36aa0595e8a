/*
 * Checks that the core service manager loads a core service from an app setting whose value names
 * an assembly and a type joined by '#', calls its Create, and afterwards hands out that same
 * instance. The work runs on its own thread, registered with MultiDesktopServiceInstancesManager
 * under a name and unregistered in finally. Any exception there is caught and rethrown wrapped on
 * the test thread after Join, so xUnit reports it. The settings file is written into Config beside
 * the binaries before a DFLConfigurationFileManager is constructed for it, and the loads come
 * after that.
 */
using System;
using System.IO;
using System.Threading;
using Callalor.DDP.CoreServices;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Xunit;

namespace DDP.Services.Tests
{
    /// <summary>A core service as a plug-in assembly holds one.</summary>
    public class RecordingCoreService : ICoreService
    {
        /// <summary>
        /// Set by Create, so the test can tell that the manager created the service and not only
        /// constructed it.
        /// </summary>
        public bool Created;

        public void Create(CoreServiceCreateInfo info)
        {
            Created = true;
        }

        public void Destroy(CoreServiceDestroyInfo info)
        {
        }
    }

    public class CoreServiceManagerTests
    {
        private const string ServiceGuid = "{3F1B6C2A-9D47-4E85-B0A3-6C2E1F9D8B54}";
        private const string BrokenGuid = "{8C4D2E1F-7A36-4B95-A1C2-3D4E5F607182}";

        [Fact]
        public void CoreServiceIsLoadedFromItsAssemblyAndTypeSetting()
        {
            Exception failure = null;
            Thread desktop = new Thread(() =>
            {
                MultiDesktopServiceInstancesManager.RegisterThreadId("coreServicesDesktop");
                try
                {
                    // The frame's configuration file manager reads the settings file in Config beside the binaries.
                    string configDirectory = Path.Combine(Path.GetDirectoryName(typeof(DesktopObjectFactory).Assembly.Location), "Config");
                    Directory.CreateDirectory(configDirectory);
                    // Two entries: the first names RecordingCoreService as assembly#type; the
                    // second has three '#' parts and a type that does not exist, and the test
                    // expects it to load nothing.
                    File.WriteAllText(Path.Combine(configDirectory, "CoreServices.AppSettings.xml"), "<AppSettings>"
                        + "<AppSetting key=\"" + ServiceGuid + "\" value=\"DDP.Services.Tests#DDP.Services.Tests.RecordingCoreService\"/>"
                        + "<AppSetting key=\"" + BrokenGuid + "\" value=\"DDP.Services.Tests#DDP.Services.Tests.NoSuchService#Extra\"/></AppSettings>");
                    // The object is not kept; it is constructed so the settings file is read
                    // before the core service manager looks up the GUIDs.
                    new DFLConfigurationFileManager("CoreServices.AppSettings.xml");

                    // The as cast gives null if the loaded object is of another type, which the
                    // next assert then reports.
                    RecordingCoreService service = CoreServiceManager.GetInstance().LoadCoreService(ServiceGuid) as RecordingCoreService;
                    Assert.NotNull(service);
                    Assert.True(service.Created);
                    // Loaded once: the manager hands out the same instance afterwards.
                    Assert.Same(service, CoreServiceManager.GetInstance().LoadCoreService(ServiceGuid));
                    // GetCoreService returns the instance already loaded rather than creating one.
                    Assert.Same(service, CoreServiceManager.GetInstance().GetCoreService(ServiceGuid));
                    // A setting that is not "assembly#type" loads nothing.
                    Assert.Null(CoreServiceManager.GetInstance().LoadCoreService(BrokenGuid));
                }
                catch (Exception ex)
                {
                    // Kept for the test thread, since an assertion failing on this thread would
                    // not reach xUnit as a test failure.
                    failure = ex;
                }
                finally
                {
                    MultiDesktopServiceInstancesManager.UnRegisterThreadId("coreServicesDesktop");
                }
            });
            desktop.Start();
            desktop.Join();
            if (failure != null)
            {
                // The exception caught on the desktop thread travels along as the inner exception.
                throw new Exception("Failed on the desktop thread", failure);
            }
        }
    }
}
