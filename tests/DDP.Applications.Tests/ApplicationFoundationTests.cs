/*
 * These tests check that plug-in applications build their desktop object pools through the
 * foundation's add helpers. The first test drives an application as a loader would: CreateActions
 * first, then Create, then Destroy. It checks the pool against the pool manager's created and
 * destroyed events, and checks the tokens and view items the helpers produced. The static
 * constructor sets up the resource item cache once, before either test runs. Each test registers
 * its thread under its own desktop name and unregisters it in a finally block.
 */
using System;
using System.Threading;
using Callalor.DDP.ApplicationBaseClasses;
using Callalor.DDP.DesktopFoundationLayer.DesktopObjectPoolManagerImplementation;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Services;
using Xunit;

namespace DDP.Applications.Tests
{
    /// <summary>A plug-in desktop application written as the designer methods write one.</summary>
    public class TrendApplication : ApplicationFoundation
    {
        /// <summary>
        /// Create copies this fixed GUID onto the pool; the first test checks it as pool.GUID.
        /// </summary>
        public const string PoolGuid = "{3B1E5C2A-9D47-4F08-A6C3-71E2D0B94F5E}";

        /// <summary>
        /// The test expects the resource base name "TrendRes" and a category description token
        /// "TrendDescription", which is the second argument followed by "Description".
        /// </summary>
        public TrendApplication() : base("TrendRes", "Trend")
        {
            // With default tokens on, the test expects tokens derived from each name: "Start" gets
            // the text token "Start" and the icon token "StartIcon". "TrendView" gets
            // "TrendViewTitle" and "TrendViewIcon".
            useDefaultTokens = true;
            fixedGUID = PoolGuid;
        }

        /// <summary>
        /// Exposes the protected pool field so the tests can assert on what the helpers added.
        /// </summary>
        public DesktopObjectPool Pool
        {
            get { return desktopObjectPool; }
        }

        /// <summary>
        /// CreateActions runs before Create, so "Start" already exists when DoCreate places it into
        /// the containers.
        /// </summary>
        protected override void DoCreateActions()
        {
            AddCommandAction("Start");
        }

        protected override void DoCreate(IDesktopApplicationCreateInfo createInfo)
        {
            AddToolbar("TrendBar");
            AddMenuDesc("TrendMenu");
            // Each placement gets its own view item named after the action and the container, here
            // "StartTrendBar" and "StartTrendMenu".
            AddItemToContainer("Start", "TrendBar");
            AddItemToContainer("Start", "TrendMenu");
            AddToolWindow("TrendView");
        }
    }

    /// <summary>A plug-in desktop application that shows a page beside it, named by a relative URI.</summary>
    public class HelpPageApplication : DesktopObjectPoolHelperFoundation
    {
        public HelpPageApplication() : base("HelpRes") { }

        public HostedURIDescription AddPage(string uri)
        {
            // AddPage is called on a fresh instance without CreateActions or Create, so the pool
            // is prepared here before the description is added.
            PrepareDesktopObjectPool();
            return AddURIDescription("HelpPage", uri);
        }
    }

    public class ApplicationFoundationTests
    {
        static ApplicationFoundationTests()
        {
            // The desktop frame sets up the resource cache before any application is loaded.
            ResourceItemCache.Desktop = "ApplicationsTests";
            ResourceItemCache.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ApplicationsTests");
            GlobalResourceManager.InitializeResourcesItemCache();
        }

        [Fact]
        public void PluginApplicationBuildsItsPoolWithTheAddHelpers()
        {
            Exception failure = null;
            // The body runs on a new thread and stores any exception, including an assertion
            // failure, in failure. The test thread then joins and rethrows it, because an
            // exception left on another thread would not fail the test.
            Thread desktop = new Thread(() =>
            {
                // The thread is registered before the pool manager is constructed, and the finally
                // block unregisters it however the body ends.
                MultiDesktopServiceInstancesManager.RegisterThreadId("applicationsDesktop");
                try
                {
                    // The frame's pool manager registers itself as the desktop object pool manager service.
                    DFLDesktopObjectPoolManager poolManager = new DFLDesktopObjectPoolManager();
                    DesktopObjectPool created = null;
                    DesktopObjectPool destroyed = null;
                    // The handlers capture the event pools so that Assert.Same can prove they are
                    // the application's own pool instance.
                    poolManager.DesktopObjectPoolCreated += (sender, args) => created = args.Created;
                    poolManager.DesktopObjectPoolDestroyed += (sender, args) => destroyed = args.Destroyed;

                    // As the desktop application loader initialises a loaded application.
                    TrendApplication application = new TrendApplication();
                    ((IDesktopApplication2)application).CreateActions();
                    ((IDesktopApplication)application).Create(null);

                    DesktopObjectPool pool = application.Pool;
                    Assert.Same(pool, created);
                    Assert.Equal(TrendApplication.PoolGuid, pool.GUID);

                    CommandAction start = (CommandAction)pool.Actions["Start"];
                    Assert.Equal("Start", start.Text.Token);
                    Assert.Equal("StartIcon", start.Icon.Token);
                    AssemblyResourceDescription resources = (AssemblyResourceDescription)start.Text.ResourceDescription.Reference;
                    Assert.Equal("TrendRes", resources.BaseName);
                    Assert.Equal("DDP.Applications.Tests", resources.Assembly);
                    Assert.Equal("TrendDescription", start.ActionCategory.Reference.Description.Token);

                    // The action is placed in both containers through its own view item.
                    foreach (ActionContainer container in new ActionContainer[] { pool.Toolbars["TrendBar"], pool.ActionGroups["TrendMenu"] })
                    {
                        // Assert.Single fails if the container holds zero items or more than one,
                        // and otherwise returns that one item.
                        ActionViewItem item = (ActionViewItem)Assert.Single(container.SubItems);
                        Assert.Equal("Start" + container.Name, item.Name);
                        Assert.Same(start, item.ActionReference.Reference);
                    }

                    ToolWindow view = pool.ToolWindows["TrendView"];
                    Assert.Equal("TrendViewTitle", view.Title.Token);
                    Assert.Equal("TrendViewIcon", view.Icon.Token);

                    ((IDesktopApplication)application).Destroy(null);
                    // Destroy raises the destroyed event with the same pool and clears the pool's
                    // owner.
                    Assert.Same(pool, destroyed);
                    Assert.Null(pool.OwnerObject);
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                finally
                {
                    MultiDesktopServiceInstancesManager.UnRegisterThreadId("applicationsDesktop");
                }
            });
            desktop.Start();
            desktop.Join();
            if (failure != null)
            {
                throw new Exception("Failed on the desktop thread", failure);
            }
        }

        [Fact]
        public void PluginApplicationAddsAPageByItsRelativeUri()
        {
            MultiDesktopServiceInstancesManager.RegisterThreadId("helpPageDesktop");
            try
            {
                HostedURIDescription page = new HelpPageApplication().AddPage("index.html");
                // Uri.OriginalString returns the text exactly as given, so the relative
                // "index.html" is kept as written.
                Assert.Equal("index.html", page.URI.OriginalString);
            }
            finally
            {
                MultiDesktopServiceInstancesManager.UnRegisterThreadId("helpPageDesktop");
            }
        }
    }
}
