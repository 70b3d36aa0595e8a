using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml.Schema;
using Callalor.DDP.CoreServices;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Services;
using Xunit;

namespace DDP.Services.Tests
{
    /// <summary>A core service as a plug-in assembly holds one.</summary>
    public class RecordingCoreService : ICoreService
    {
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

        /// <summary>The application settings the desktop reads from its configuration files.</summary>
        private class AppSettings : IConfigurationFileManager
        {
            public readonly Dictionary<string, string> Settings = new Dictionary<string, string>();
            public XmlSchemaSet XmlSchemaSet { get { return null; } }
            public string ConfigDirectoryPath { get { return null; } }
            public string SchemaDirectoryPath { get { return null; } }
            public string BinPath { get { return null; } }
            public string UserConfigDirectoryPath { get { return null; } }
            public string UserDirectoryPath { get { return null; } }
            public string DesktopsDirectoryPath { get { return null; } }
            public string CurrentDesktopDirectoryPath { get { return null; } }
            public string LayoutDirectoryPath { get { return null; } }
            public string LayoutDirectory { get { return null; } }

            public string GetAppSetting(string key)
            {
                string value;
                return Settings.TryGetValue(key, out value) ? value : null;
            }

            public string GetConfigurationFile(string fileName) { return null; }

            public void CheckAndCreateValidDirectory(string fileName) { }
        }

        [Fact]
        public void CoreServiceIsLoadedFromItsAssemblyAndTypeSetting()
        {
            Exception failure = null;
            Thread desktop = new Thread(() =>
            {
                MultiDesktopServiceInstancesManager.RegisterThreadId("coreServicesDesktop");
                try
                {
                    AppSettings settings = new AppSettings();
                    settings.Settings[ServiceGuid] = "DDP.Services.Tests#DDP.Services.Tests.RecordingCoreService";
                    settings.Settings[BrokenGuid] = "DDP.Services.Tests#DDP.Services.Tests.NoSuchService#Extra";
                    ServiceManager.GetInstance().RegisterService(ConfigurationFileManagerService.GUID, settings);

                    RecordingCoreService service = CoreServiceManager.GetInstance().LoadCoreService(ServiceGuid) as RecordingCoreService;
                    Assert.NotNull(service);
                    Assert.True(service.Created);
                    // Loaded once: the manager hands out the same instance afterwards.
                    Assert.Same(service, CoreServiceManager.GetInstance().LoadCoreService(ServiceGuid));
                    Assert.Same(service, CoreServiceManager.GetInstance().GetCoreService(ServiceGuid));
                    // A setting that is not "assembly#type" loads nothing.
                    Assert.Null(CoreServiceManager.GetInstance().LoadCoreService(BrokenGuid));
                }
                catch (Exception ex)
                {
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
                throw new Exception("Failed on the desktop thread", failure);
            }
        }
    }
}
