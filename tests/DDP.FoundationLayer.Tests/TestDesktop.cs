using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DotNetBarImplementation.GUI;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopFoundationLayer.ContextManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager;
using Callalor.DDP.DesktopFoundationLayer.ModalFormManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.ThreadSafeEventManagerImplementation;
using Callalor.DDP.DesktopServices.ContextManager;
using Callalor.DDP.DesktopServices.KeyStrokeManager;
using Callalor.DDP.DesktopServices.ModalFormManager;
using Callalor.DDP.DesktopServices.ThreadSafeEventManager;
using Callalor.DDP.DesktopFoundationLayer.DesktopApplicationManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;
using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;

namespace DDP.FoundationLayer.Tests
{
    /// <summary>
    /// A frame window that creates the foundation layer's managers the way a desktop
    /// implementation's frame does in its CreateManagers, and ends its start-up once shown.
    /// </summary>
    internal class TestFrameWindow : DFLFrameWindow
    {
        /// <summary>The desktop object pools created since the frame was made, by GUID.</summary>
        public readonly Dictionary<string, DesktopObjectPool> Pools = new Dictionary<string, DesktopObjectPool>();

        private readonly Container _components = new Container();

        public TestFrameWindow()
        {
            DesktopObjectFactory.Instance = new TestFactory();
            CreateManagers();
        }

        public DFLDesktopFrameManager FrameManager
        {
            get { return desktopFrameManager; }
        }

        public DFLDesktopApplicationManager ApplicationManager
        {
            get { return desktopApplicationManager; }
        }

        public BarGUIManager BarManager
        {
            get { return (BarGUIManager)_barManager; }
        }

        public DFLKeyStrokeManager KeyStrokeManager
        {
            get { return keyStrokeManager; }
        }

        public DFLThreadSafeEventManager ThreadSafeEventManager
        {
            get { return threadSafeEventManager; }
        }

        public DFLContextManager ContextManager
        {
            get { return contextManager; }
        }

        public DFLModalFormManager ModalFormManager
        {
            get { return modalFormManager; }
        }

        public DFLPersistenceManager PersistenceManager
        {
            get { return persistenceManager; }
        }

        protected override void CreateManagers()
        {
            if (configFileManager == null)
            {
                configFileManager = new DFLConfigurationFileManager(string.Empty);
            }
            desktopObjectPoolManager = new DFLDesktopObjectPoolManager();
            desktopObjectPoolManager.DesktopObjectPoolCreated += delegate(object sender, DesktopObjectPoolCreatedEventArgs args)
            {
                Pools[args.Created.GUID] = args.Created;
            };
            desktopFrameManager = new DFLDesktopFrameManager(this);
            persistenceManager = new DFLPersistenceManager(desktopFrameManager);
            configurationFileLoader = new DFLDesktopConfigurationFileLoader(persistenceManager, null, null, "DDP.Config.xml", false, null);
            desktopApplicationManager = new DFLDesktopApplicationManager();
            keyStrokeManager = new DFLKeyStrokeManager(keyboardHook, this);
            modalFormManager = new DFLModalFormManager();
            threadSafeEventManager = new DFLThreadSafeEventManager(dflWindowsMessenger);
            contextManager = new DFLContextManager();
            BarGUIManager barManager = new BarGUIManager(_components, "Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", typeof(DFLFrameWindow).Assembly.GetName(), true);
            barManager.ParentForm = this;
            _barManager = barManager;
            // As the desktop implementation's frame manager does when it starts.
            ResourceItemCache.Desktop = "FoundationLayerTests";
            ResourceItemCache.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "FoundationLayerTests");
            GlobalResourceManager.InitializeResourcesItemCache();
            desktopFrameManager.Initialize();
        }

        /// <summary>
        /// Destroys the pools the test created, so that the next frame can create them again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The bars are not rebuilt while the pools go.
            Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer.StructuredLayerRoot.GetInstance().HandleChanges = false;
            foreach (DesktopObjectPool pool in Pools.Values)
            {
                if (pool.State == DesktopObjectState.Created)
                {
                    ((IDesktopObjectPoolManager)desktopObjectPoolManager).DestroyDesktopObjectPool(pool);
                }
            }
            Pools.Clear();
            // The next test's frame registers its own managers.
            foreach (string guid in new[] { DesktopObjectPoolManagerService.GUID, DesktopFrameManagerService.GUID, PersistenceManagerService.GUID, DesktopApplicationManagerService.GUID,
                KeyStrokeManagerService.GUID, ModalFormManagerService.GUID, ThreadSafeEventManagerService.GUID, ContextManagerService.GUID })
            {
                ServiceManager.GetInstance().UnRegisterService(guid);
            }
            base.Dispose(disposing);
        }

        protected override void StartUpSequence()
        {
            startingUp = false;
        }
    }
}
