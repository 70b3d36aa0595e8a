using System.Windows.Forms;
using Callalor.DDP.ApplicationBaseClasses;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.ToolWindowMenuService;

namespace DDP.EngineeringDesktop.Tests
{
    /// <summary>
    /// The desktop application of the tests, named in Config\DDP.LoadingSequenceForTests.xml: a
    /// toolbar and a menu with one command, a status bar, two tool windows and two document windows,
    /// each hosting a text box, and a tool window with the window-list control; the explorer is shown and hidden from the tool-window menu.
    /// </summary>
    public class TestApplication : ApplicationFoundation
    {
        public const string PoolGuid = "{6D2A9E41-0B7C-4F35-8E16-2C9B4A7D53F0}";

        /// <summary>The fixed GUID of the Start command, by which the menu loader's overrides find it.</summary>
        public const string StartGuid = "{3B8F0E27-6C41-4D9A-A5E2-7F19C0D84B36}";

        /// <summary>The instance the desktop created last.</summary>
        public static TestApplication Instance;

        public TestApplication() : base("TestRes", "Test")
        {
            useDefaultTokens = true;
            fixedGUID = PoolGuid;
            Instance = this;
        }

        public DesktopObjectPool Pool
        {
            get { return desktopObjectPool; }
        }

        public ToolWindow Explorer { get; private set; }

        public ToolWindow Output { get; private set; }

        public ToolWindow WindowList { get; private set; }

        public DocumentWindow Editor { get; private set; }

        public DocumentWindow Notes { get; private set; }

        /// <summary>Set when the desktop has destroyed the application.</summary>
        public bool Destroyed { get; private set; }

        protected override void DoCreateActions()
        {
            AddCommandAction("Start").GUID = StartGuid;
        }

        protected override void DoCreate(IDesktopApplicationCreateInfo createInfo)
        {
            AddToolbar("TestBar");
            AddMenuDesc("TestMenu");
            AddItemToContainer("Start", "TestBar");
            AddItemToContainer("Start", "TestMenu");

            AddHostedUserControlDescription("TextBox", typeof(TextBox).Assembly.FullName, typeof(TextBox).FullName);
            Explorer = AddToolWindow("Explorer", ToolWindowDefaultPosition.TopLeft, true);
            Output = AddToolWindow("Output", ToolWindowDefaultPosition.BottomLeft, true);
            Editor = AddDocumentWindow("Editor");
            Notes = AddDocumentWindow("Notes");
            SetHostedControl("Explorer", "TextBox");
            SetHostedControl("Output", "TextBox");
            SetHostedControl("Editor", "TextBox");
            SetHostedControl("Notes", "TextBox");

            // The document windows as a row of buttons, in a tool window of their own.
            AddHostedUserControlDescription("WindowListControl", "Callalor.DDP.WindowListControlLibrary", "Callalor.DDP.WindowListControlLibrary.WindowListControl");
            WindowList = AddToolWindow("WindowList", ToolWindowDefaultPosition.BottomLeft, true);
            SetHostedControl("WindowList", "WindowListControl");

            // The explorer's show/hide entry goes to the tool-window menu.
            IToolWindowMenuService toolWindowMenu = (IToolWindowMenuService)ServiceManager.GetInstance().QueryService(GUIDs.ToolWindowServiceGUID);
            toolWindowMenu.RegisterToolWindow(Explorer, "Test.Explorer");

            Statusbar statusbar = AddStatusbar("TestStatus");
            statusbar.Panels.Add(AddStatusbarTextPanel("Ready", "Ready", true, BorderStyle.None, StatusbarPanelAutoSize.None, 100));
        }

        protected override void DoDestroy(IDesktopApplicationDestroyInfo destroyInfo)
        {
            Destroyed = true;
        }
    }
}
