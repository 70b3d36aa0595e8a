/*
 * Drives the engineering desktop end to end. Each test method clears the User folder and hands a
 * static job to Desktop.Run, which runs it in a fresh application domain, so services, registries
 * and static state start anew each time. Jobs start the frame with Desktop.Start, reach the tool
 * and document window managers through ServiceManager, fire window-menu commands by finding their
 * actions by GUID, and end with Desktop.Exit, mostly in a finally block. The layout test runs two
 * jobs in turn and checks the saved layout files between them, so the second start reads what the
 * first exit wrote.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.DesktopApplicationManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopServices.ToolWindowManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;
using DevComponents.DotNetBar;
using Syncfusion.Windows.Forms.Tools;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    public class DesktopTests
    {
        // The window manager's commands, as the window menu offers them.
        private const string AutoHideGuid = "{24A719F6-9FE0-43bd-B6EC-396FF8F68F00}";
        private const string CascadeGuid = "{A9AEAF6F-0061-46dd-955B-1BE1922BAA3C}";
        private const string TileVerticallyGuid = "{AE75F660-A69E-4594-A6A9-1F32C71878D7}";
        private const string NewVerticalTabGroupGuid = "{C7EE5ECE-CB8B-42fe-B42C-8E090C551334}";

        /// <summary>
        /// The service is looked up on each use, so it comes from the ServiceManager of the job's
        /// own application domain.
        /// </summary>
        private static IToolWindowManager ToolWindowManager
        {
            get { return (IToolWindowManager)ServiceManager.GetInstance().QueryService(ToolWindowManagerService.GUID); }
        }

        private static IDocumentWindowManager DocumentWindowManager
        {
            get { return (IDocumentWindowManager)ServiceManager.GetInstance().QueryService(DocumentWindowManagerService.GUID); }
        }

        /// <summary>
        /// Searches the control tree depth first and returns the first TabHost it meets, or null
        /// when none is found.
        /// </summary>
        private static TabHost FindTabHost(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                // A child that is not a TabHost is searched in turn before the next sibling is
                // tried.
                TabHost tabHost = control as TabHost ?? FindTabHost(control);
                if (tabHost != null)
                {
                    return tabHost;
                }
            }
            return null;
        }

        /// <summary>Opening a menu of the menu bar sets the states of its entries.</summary>
        private static void OpenAndCloseTheMenu(ENGFrameWindow frame, string menu)
        {
            foreach (Bar bar in frame.DotNetBarManager.Bars)
            {
                foreach (BaseItem top in bar.Items)
                {
                    // Only a bar marked MenuBar is searched for the named top item; toolbar items
                    // with the same text are left alone.
                    if (bar.MenuBar && top.Text == menu)
                    {
                        top.Expanded = true;
                        top.Expanded = false;
                    }
                }
            }
        }

        /// <summary>
        /// Goes by the hosted control's Visible flag, not by the Window's own Visible property.
        /// </summary>
        private static bool ShowsOnScreen(Window window)
        {
            return ((Control)window.GetHostedControl()).Visible;
        }

        [Fact]
        public void TheDesktopStartsWithMenuBarToolbarStatusBarAndTheApplicationsOfTheLoadingSequence()
        {
            // This runs in the test's own domain before the job starts, so a layout saved by an
            // earlier run cannot change where windows start.
            Desktop.ForgetUserData();
            Desktop.Run(TheDesktopStartsWithMenuBarToolbarStatusBarAndTheApplicationsOfTheLoadingSequenceJob);
        }

        private static void TheDesktopStartsWithMenuBarToolbarStatusBarAndTheApplicationsOfTheLoadingSequenceJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                Assert.True(frame.Visible);
                Assert.True(frame.IsWindowFinalizationDone);
                Assert.False(frame.IsInStartUpSequence);

                IDesktopApplicationManager applications = (IDesktopApplicationManager)ServiceManager.GetInstance().QueryService(DesktopApplicationManagerService.GUID);
                Assert.True(applications.IsApplicationRunning("DDP.EngineeringDesktop.Tests", typeof(TestApplication).FullName));

                int menuBars = 0;
                int toolbars = 0;
                // Menu bars are counted whether shown or not; other bars count as toolbars only
                // when visible.
                foreach (Bar bar in frame.DotNetBarManager.Bars)
                {
                    if (bar.MenuBar)
                    {
                        menuBars++;
                    }
                    else if (bar.Visible)
                    {
                        toolbars++;
                    }
                }
                Assert.Equal(1, menuBars);
                Assert.True(toolbars > 0);

                StatusStrip statusStrip = (StatusStrip)frame.StatusBarContainer;
                Assert.True(statusStrip.Visible);
                // The status strip's first item must read "Ready" once start-up is over.
                Assert.Equal("Ready", statusStrip.Items[0].Text);

                // The application's tool windows are created and docked where it asked.
                Assert.True(TestApplication.Instance.Explorer.Docked);
                Assert.True(ShowsOnScreen(TestApplication.Instance.Explorer));
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void ToolWindowsDockFloatHideAndAutoHideAndDocumentsShowAsTabsCascadeAndTile()
        {
            Desktop.ForgetUserData();
            Desktop.Run(ToolWindowsDockFloatHideAndAutoHideAndDocumentsShowAsTabsCascadeAndTileJob);
        }

        private static void ToolWindowsDockFloatHideAndAutoHideAndDocumentsShowAsTabsCascadeAndTileJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                TestApplication application = TestApplication.Instance;
                ToolWindow explorer = application.Explorer;

                explorer.Hide();
                Assert.False(explorer.Visible);
                explorer.Show();
                Assert.True(explorer.Visible);

                explorer.Undock();
                Assert.False(explorer.Docked);
                // At the left edge: the right one holds the menu editor's property viewer, and a window
                // docked there joins it as a tab.
                ToolWindowManager.Dock(explorer, ToolWindowDockTargetType.Framewindow, WindowDockStyle.Left, null, new Size(200, 300));
                Assert.True(explorer.Docked);
                // A taller size leaves the width as the size the window docks with at its edge.
                explorer.Size = new Size(200, 400);
                // ControlHost is a non-public property, read by reflection; DockSize is looked up
                // on the host's runtime type.
                object host = explorer.GetType().GetProperty("ControlHost", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(explorer);
                Assert.Equal(200, (int)host.GetType().GetProperty("DockSize").GetValue(host));

                // Auto-hidden, it leaves the frame's edge but stays docked there.
                explorer.Activate();
                Desktop.Pump();
                Assert.True(ShowsOnScreen(explorer));
                ToggleStateActionImpl autoHide = (ToggleStateActionImpl)Desktop.FindAction(AutoHideGuid);
                // The toggle's state is set to true before the click is fired.
                autoHide.SetCurrentState(true);
                autoHide.FireClickEvent();
                Desktop.Pump();
                Assert.True(explorer.Docked);
                Assert.False(ShowsOnScreen(explorer));

                // Documents open as tabs of the document area (those the applications of the
                // shipped loading sequence opened are closed first).
                Desktop.CloseDocuments();
                application.Editor.Open();
                application.Notes.Open();
                Desktop.Pump();
                Assert.Equal(2, DocumentWindowManager.Documents.Count);
                TabHost tabs = FindTabHost(frame);
                Assert.Equal(2, tabs.MDITabPanel.TabPages.Count);

                // A new vertical tab group shows the active one beside the other.
                Form[] documents = frame.MdiChildren;
                Assert.Equal(2, documents.Length);
                documents[1].Activate();
                Desktop.Pump();
                // The Window menu is opened and closed first, so the new vertical tab group
                // command has its state set before it fires.
                OpenAndCloseTheMenu(frame, "Window");
                ((CommandActionImpl)Desktop.FindAction(NewVerticalTabGroupGuid)).FireClickEvent();
                Assert.Equal(documents[0].Top, documents[1].Top);
                // Side by side: the same top, with their left edges one document width apart.
                Assert.Equal(documents[0].Width, System.Math.Abs(documents[0].Left - documents[1].Left));

                // The window menu cascades and tiles them.
                ((CommandActionImpl)Desktop.FindAction(CascadeGuid)).FireClickEvent();
                Assert.NotEqual(documents[0].Location, documents[1].Location);
                ((CommandActionImpl)Desktop.FindAction(TileVerticallyGuid)).FireClickEvent();
                Assert.Equal(documents[0].Top, documents[1].Top);
                Assert.NotEqual(documents[0].Left, documents[1].Left);

                // Close returns true, and the Editor is then the only document left.
                Assert.True(application.Notes.Close());
                Desktop.Pump();
                Assert.Equal(1, DocumentWindowManager.Documents.Count);
                Assert.Same(application.Editor, DocumentWindowManager.Documents.GetAt(0));
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void TheLayoutIsSavedAtExitAndRestoredAtTheNextStart()
        {
            Desktop.ForgetUserData();
            Desktop.Run(ChangeTheLayoutAndExit);

            // Assert.Single searches every subfolder of User: each layout file must be written
            // exactly once by the first run.
            Assert.Single(Directory.GetFiles(Desktop.UserDirectory, "ToolWndLayoutInfoSF.xml", SearchOption.AllDirectories));
            Assert.Single(Directory.GetFiles(Desktop.UserDirectory, "DocWndLayoutInfoSF.xml", SearchOption.AllDirectories));

            // The User folder is not cleared between the two runs, so the second domain starts
            // from the layout saved by the first.
            Desktop.Run(StartWithTheChangedLayout);
        }

        private static void ChangeTheLayoutAndExit()
        {
            ENGFrameWindow frame = Desktop.Start();
            // The layout files checked after this job come from this run, since the User folder
            // was cleared before it.
            TestApplication.Instance.Explorer.Undock();
            TestApplication.Instance.Output.Hide();
            Desktop.Exit(frame);
        }

        private static void StartWithTheChangedLayout()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                // The Explorer must come back undocked but still visible, and the Output must come
                // back hidden.
                Assert.False(TestApplication.Instance.Explorer.Docked);
                Assert.True(TestApplication.Instance.Explorer.Visible);
                Assert.False(TestApplication.Instance.Output.Visible);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void ExitClosesTheApplicationsAndTheFrame()
        {
            Desktop.ForgetUserData();
            Desktop.Run(ExitClosesTheApplicationsAndTheFrameJob);
        }

        private static void ExitClosesTheApplicationsAndTheFrameJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            TestApplication application = TestApplication.Instance;
            // The frame manager is taken before Exit, so its state can still be read after
            // shutdown.
            IDesktopFrameManager frameManager = frame.DesktopFrameManager;

            Desktop.Exit(frame);

            Assert.True(application.Destroyed);
            // DesktopState is tested as a flag: the IsShuttingDown bit must be set, whatever other
            // bits are set with it.
            Assert.True((frameManager.DesktopState & DesktopState.IsShuttingDown) == DesktopState.IsShuttingDown);
            Assert.False(frame.Visible);
        }
    }
}
