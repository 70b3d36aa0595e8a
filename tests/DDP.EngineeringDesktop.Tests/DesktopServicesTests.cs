/*
 * These tests check desktop services loaded by the shipped loading sequence: action categories,
 * quick info and the tool-window menu. Each Fact clears user data and passes a private static job
 * to Desktop.Run, which runs it in a new application domain. Each job starts the frame, queries
 * services from ServiceManager by GUID, and exits the frame in finally. The tool-window menu's
 * actions and submenu are read from its pool, which GlobalObjectManager finds by a fixed GUID. The
 * menu tests use the registered tool windows of TestApplication.Instance.
 */
using System.Collections.Generic;
using System.Linq;
using Callalor.DDP.ActionCategoryService;
using Callalor.DDP.ActionQuickInfo;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.ToolWindowMenuService;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    /// <summary>
    /// The desktop's own services that the shipped loading sequence loads: action categories,
    /// quick info and the tool-window show/hide menu.
    /// </summary>
    public class DesktopServicesTests
    {
        /// <summary>
        /// GUIDs of two actions that FindAction looks up, and of the pool that holds the
        /// tool-window menu's actions and its SubListGroup.
        /// </summary>
        private const string ExitGuid = "{eddb63ea-5fd5-424d-8f70-cfa158738a42}";
        private const string CascadeGuid = "{A9AEAF6F-0061-46dd-955B-1BE1922BAA3C}";
        private const string ToolWindowMenuPoolGuid = "{8AB80C5B-ADBA-4473-983E-9448CA75BFE8}";

        [Fact]
        public void TheConfiguredActionCategoriesAreGivenToTheDesktopsActions()
        {
            Desktop.ForgetUserData();
            // Jobs must be static, because the runner in the new domain finds the method by name
            // and invokes it with no instance.
            Desktop.Run(TheConfiguredActionCategoriesAreGivenToTheDesktopsActionsJob);
        }

        private static void TheConfiguredActionCategoriesAreGivenToTheDesktopsActionsJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                // GUIDS here comes from the action category namespace; the GUIDs at 890 is a
                // different class from the tool-window menu namespace.
                IActionCategoryService categories = (IActionCategoryService)ServiceManager.GetInstance().QueryService(GUIDS.ServiceGUID);
                Assert.Equal(5, categories.ActionCategories.Length);
                ActionCategory file = categories.GetActionCategory("File");
                Assert.Equal("File", file.DisplayText.Text);
                Assert.Equal("File description", file.Description.Text);

                // FindAction resolves the GUID through a reference in a new pool. Assert.Same then
                // requires the very category object the service holds, not merely one with the
                // same name.
                Assert.Same(file, Desktop.FindAction(ExitGuid).ActionCategory.Reference);
                Assert.Same(categories.GetActionCategory("Window"), Desktop.FindAction(CascadeGuid).ActionCategory.Reference);
                // The tool-window menu's entries are viewing commands.
                Assert.Same(categories.GetActionCategory("View"), ToolWindowMenuAction("Test.Explorer").ActionCategory.Reference);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void QuickInfoOfAnActionReachesEverySubscriber()
        {
            Desktop.ForgetUserData();
            Desktop.Run(QuickInfoOfAnActionReachesEverySubscriberJob);
        }

        private static void QuickInfoOfAnActionReachesEverySubscriberJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                object service = ServiceManager.GetInstance().QueryService(ActionQuickInfoService.GUID);
                List<IQuickInfoMessage> received = new List<IQuickInfoMessage>();
                ((IActionQuickInfoManager)service).OnActionQuickInfo += received.Add;

                ((IActionQuickInfoService)service).FireActionQuickInfoEvent(new QuickInfoMessage("Save", "Saves the file", ActionDisplayType.Toolbar));
                ((IActionQuickInfoService)service).FireActionQuickInfoEvent(null);

                // Both firings arrive, including the one given null.
                Assert.Equal(2, received.Count);
                Assert.Equal("Saves the file", received[0].Description);
                Assert.Equal(ActionDisplayType.Toolbar, received[0].Type);
                // No quick info arrives as an empty one.
                Assert.Equal(string.Empty, received[1].ToolTip);
                // The null message also arrives with its type set to Unknown.
                Assert.Equal(ActionDisplayType.Unknown, received[1].Type);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void TheToolWindowMenuShowsAndHidesARegisteredToolWindow()
        {
            Desktop.ForgetUserData();
            Desktop.Run(TheToolWindowMenuShowsAndHidesARegisteredToolWindowJob);
        }

        private static void TheToolWindowMenuShowsAndHidesARegisteredToolWindowJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                TestApplication application = TestApplication.Instance;
                // The entry is a toggle whose text is the window's title and which starts ticked
                // while the window is visible.
                ToggleStateActionImpl entry = (ToggleStateActionImpl)ToolWindowMenuAction("Test.Explorer");
                Assert.Equal(application.Explorer.Title.Text, entry.Text.Text);
                Assert.True(entry.CurrentState);

                // The user unticks the entry: the window goes; ticks it: the window comes back.
                entry.SetCurrentState(false);
                // The state is set as a user's click would set it, then the click is fired. Pump
                // lets the desktop handle its messages before Visible is checked.
                entry.FireClickEvent();
                Desktop.Pump();
                Assert.False(application.Explorer.Visible);
                entry.SetCurrentState(true);
                entry.FireClickEvent();
                Desktop.Pump();
                Assert.True(application.Explorer.Visible);

                // Hidden another way, the window's entry is unticked.
                application.Explorer.Hide();
                Desktop.Pump();
                // Hiding the window directly also updates the menu entry's state once messages are
                // pumped.
                Assert.False(entry.CurrentState);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void TheOtherWindowsSubmenuIsSortedByIdWithASeparatorBetweenGroupsAndRefusesAnIdTwice()
        {
            Desktop.ForgetUserData();
            Desktop.Run(TheOtherWindowsSubmenuIsSortedByIdWithASeparatorBetweenGroupsAndRefusesAnIdTwiceJob);
        }

        private static void TheOtherWindowsSubmenuIsSortedByIdWithASeparatorBetweenGroupsAndRefusesAnIdTwiceJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IToolWindowMenuService menu = (IToolWindowMenuService)ServiceManager.GetInstance().QueryService(GUIDs.ToolWindowServiceGUID);
                DesktopObjectPool pool = (DesktopObjectPool)GlobalObjectManager.GetInstance().Get(ToolWindowMenuPoolGuid);
                ActionGroup submenu = (ActionGroup)pool.ActionGroups["SubListGroup"];

                menu.RegisterToolWindow(TestApplication.Instance.Output, "Log.Output");
                // Log.Output sorts before Test.Explorer, and the two ids fall into different
                // groups. So the second item carries the separator (BeginGroup) and the first one
                // never does.
                Assert.Equal(new[] { "Log.Output", "Test.Explorer" }, Enumerable.Range(0, submenu.SubItems.Count).Select(i => submenu.SubItems[i].Name).ToArray());
                Assert.False(((ActionViewItem)submenu.SubItems[0]).BeginGroup);
                Assert.True(((ActionViewItem)submenu.SubItems[1]).BeginGroup);

                // A second window under an id that is already registered is refused.
                Assert.Throws<DuplicateNameException>(() => menu.RegisterToolWindow(TestApplication.Instance.WindowList, "Log.Output"));

                menu.UnRegisterToolWindow("Log.Output");
                Assert.Equal(1, submenu.SubItems.Count);
                // Once Log.Output is unregistered, Test.Explorer is first, and its separator is
                // cleared so the submenu does not begin with one.
                Assert.False(((ActionViewItem)submenu.SubItems[0]).BeginGroup);

                // The bars take the change a moment later (ActionsGUICreator's delay), before the user exits.
                System.Threading.Thread.Sleep(100);
                Desktop.Pump();
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        /// <summary>
        /// Action here is the desktop action type from Callalor.DDP.DesktopObjects.Actions, since
        /// the file has no using System. The menu's actions are indexed by the tool-window id they
        /// were registered under.
        /// </summary>
        private static Action ToolWindowMenuAction(string id)
        {
            DesktopObjectPool pool = (DesktopObjectPool)GlobalObjectManager.GetInstance().Get(ToolWindowMenuPoolGuid);
            return (Action)pool.Actions[id];
        }
    }
}
