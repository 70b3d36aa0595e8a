/*
 * Tests of the options dialog. Each Fact clears user data and runs one or more jobs through
 * Desktop.Run. Each job starts the frame, hands a handler to AboutBoxTests.WhenShown, fires the
 * option command, pumps messages, asserts on what the handler captured, and exits the frame in a
 * finally. The handler is registered before the command fires, and its results go into locals
 * whose starting values would fail the later asserts. That way a handler that never ran cannot
 * pass as a success.
 */
using System.Windows.Forms;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FrameProperties;
using Callalor.DDP.OptionDialogManager;
using Callalor.DDP.OptionDialogService;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    public class OptionDialogTests
    {
        [Fact]
        public void AChangeOnTheFramePageAppliesWhenOkIsPressedAndIsKeptAtTheNextStart()
        {
            // User data is cleared once, before both runs and not between them, so the second run
            // starts from whatever the first one left behind.
            Desktop.ForgetUserData();
            Desktop.Run(AChangeOnTheFramePageAppliesWhenOkIsPressedJob);
            Desktop.Run(TheNextStartKeepsTheChangeJob);
        }

        private static void TheNextStartKeepsTheChangeJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                Assert.Empty(Desktop.Reports);
                // This reads back the setting that the first job unchecked and accepted with OK.
                // It is true at a fresh start, as the first job asserts.
                Assert.False(((IDesktopFrameManager)frame.DesktopFrameManager).ShowMenuBarsAndTitleBar);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        private static void AChangeOnTheFramePageAppliesWhenOkIsPressedJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IDesktopFrameManager frameManager = frame.DesktopFrameManager;
                // This is the precondition: the menu bar starts shown, so the false asserted after
                // OK proves that the change was applied.
                Assert.True(frameManager.ShowMenuBarsAndTitleBar);
                System.Drawing.Point location = frame.Location;
                int width = frame.Width;
                // This stays null if the handler never runs, which makes the Equal on the page
                // names below fail.
                string pages = null;
                AboutBoxTests.WhenShown<OptionDialogForm>(delegate(OptionDialogForm dialog)
                {
                    TreeView tree = (TreeView)dialog.Controls["OptionTree"];
                    // This joins the first two tree levels: root 0 with its first two children,
                    // then root 1 with its first child, giving
                    // "Environment:General,Shortcuts;Perspectives:General". It throws if a level
                    // has fewer nodes than that.
                    pages = tree.Nodes[0].Text + ":" + tree.Nodes[0].Nodes[0].Text + "," + tree.Nodes[0].Nodes[1].Text
                        + ";" + tree.Nodes[1].Text + ":" + tree.Nodes[1].Nodes[0].Text;
                    // The dialog opens on the frame page, as IWOptions.xml names it.
                    Control page = dialog.Controls["PageHost"].Controls[0];
                    // Find searches the page's nested controls, and indexing [0] throws if no
                    // control of that name exists.
                    CheckBox menuBarVisible = (CheckBox)page.Controls.Find("menuBarVisible", true)[0];
                    Assert.True(menuBarVisible.Checked);
                    // No other control of its group covers the tool-tip checkbox.
                    CheckBox showToolTips = (CheckBox)page.Controls.Find("showToolTips", true)[0];
                    foreach (Control sibling in showToolTips.Parent.Controls)
                    {
                        // The checkbox itself and hidden siblings are skipped, and sibling.Name is
                        // the failure message, so it names the control that overlaps.
                        Assert.True(sibling == showToolTips || !sibling.Visible || !sibling.Bounds.IntersectsWith(showToolTips.Bounds), sibling.Name);
                    }
                    // The change is made while the handler runs and is then accepted with OK, so
                    // the asserts after the pump see the applied value.
                    menuBarVisible.Checked = false;
                    ((Button)dialog.Controls["OkButton"]).PerformClick();
                });
                ((CommandActionImpl)Desktop.FindAction(OptionDialogManagerService.ActionGUID)).FireClickEvent();
                // The pump lets pending messages run before the frame's state is checked.
                Desktop.Pump();

                // The page names captured inside the dialog are checked only here, after it has
                // closed.
                Assert.Equal("Environment:General,Shortcuts;Perspectives:General", pages);
                Assert.False(frameManager.ShowMenuBarsAndTitleBar);
                // The frame stays where and as wide as it was (its border goes with the title bar).
                Assert.Equal(location, frame.Location);
                Assert.Equal(width, frame.Width);
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void TheFramePageLoadsAndSavesWhenNoPersistenceServiceIsAvailable()
        {
            Desktop.ForgetUserData();
            Desktop.Run(TheFramePageLoadsAndSavesWhenNoPersistenceServiceIsAvailableJob);
        }

        private static void TheFramePageLoadsAndSavesWhenNoPersistenceServiceIsAvailableJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                // The persistence service is removed after the start, so the page below has to
                // load and save without it. The test passes if neither call throws.
                ServiceManager.GetInstance().UnRegisterService(PersistenceManagerService.GUID);
                // A new page is created directly, without any dialog.
                IOptionControl page = new ENGFrameProperties();
                page.Load();
                page.Save();
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void EnterAfterTypingANewShortcutAssignsIt()
        {
            Desktop.ForgetUserData();
            Desktop.Run(EnterAfterTypingANewShortcutAssignsItJob);
        }

        private static void EnterAfterTypingANewShortcutAssignsItJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                string current = null;
                AboutBoxTests.WhenShown<OptionDialogForm>(delegate(OptionDialogForm dialog)
                {
                    TreeView tree = (TreeView)dialog.Controls["OptionTree"];
                    // Nodes[0].Nodes[1] is the second page under the first root, which the first
                    // test names "Shortcuts".
                    tree.SelectedNode = tree.Nodes[0].Nodes[1];
                    Control page = dialog.Controls["PageHost"].Controls[0];
                    // The new-shortcut box takes the focus, so the key presses go to it.
                    dialog.ActiveControl = page.Controls.Find("_newShortcut", true)[0];
                    // The keys go down in order and come up in reverse, which is Ctrl+Alt+B.
                    Keyboard.Press(dialog, "Control_L", "Alt_L", "b");
                    // Enter presses the dialog's accept button.
                    if (dialog.AcceptButton == page.Controls.Find("_assignShortCut", true)[0])
                    {
                        // This runs only if the assign button is the accept button. Otherwise
                        // current stays null and the Equal below fails.
                        dialog.AcceptButton.PerformClick();
                        current = page.Controls.Find("_currentShortCut", true)[0].Text;
                    }
                });
                ((CommandActionImpl)Desktop.FindAction(OptionDialogManagerService.ActionGUID)).FireClickEvent();
                Desktop.Pump();
                // This is the text of the current-shortcut control after assigning.
                Assert.Equal("Ctrl+Alt+B", current);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void CancelLeavesTheSettingsAsTheyWere()
        {
            Desktop.ForgetUserData();
            Desktop.Run(CancelLeavesTheSettingsAsTheyWereJob);
        }

        /// <summary>
        /// This finds the checkbox on the page shown first in PageHost, searching nested controls.
        /// It throws if the checkbox is missing.
        /// </summary>
        private static CheckBox MenuBarVisible(OptionDialogForm dialog)
        {
            return (CheckBox)dialog.Controls["PageHost"].Controls[0].Controls.Find("menuBarVisible", true)[0];
        }

        private static void CancelLeavesTheSettingsAsTheyWereJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                CommandActionImpl openOptions = (CommandActionImpl)Desktop.FindAction(OptionDialogManagerService.ActionGUID);
                // Both flags start opposite to the values asserted later, so a handler that never
                // ran fails the test.
                bool applyBeforeChange = true;
                bool applyAfterChange = false;
                AboutBoxTests.WhenShown<OptionDialogForm>(delegate(OptionDialogForm dialog)
                {
                    // Apply is read before and after the checkbox changes. It is expected to be
                    // disabled at first and enabled by the change.
                    applyBeforeChange = dialog.Controls["ApplyButton"].Enabled;
                    MenuBarVisible(dialog).Checked = false;
                    applyAfterChange = dialog.Controls["ApplyButton"].Enabled;
                    ((Button)dialog.Controls["CancelButton"]).PerformClick();
                });
                openOptions.FireClickEvent();
                Desktop.Pump();
                Assert.False(applyBeforeChange);
                Assert.True(applyAfterChange);
                // After Cancel the frame's setting is still the one it started with.
                Assert.True(((IDesktopFrameManager)frame.DesktopFrameManager).ShowMenuBarsAndTitleBar);

                // Opened again, the page shows the settings again, not the cancelled change.
                bool shownAgain = false;
                AboutBoxTests.WhenShown<OptionDialogForm>(delegate(OptionDialogForm dialog)
                {
                    // This starts false, so the assert fails unless the reopened page shows the
                    // box checked.
                    shownAgain = MenuBarVisible(dialog).Checked;
                    ((Button)dialog.Controls["CancelButton"]).PerformClick();
                });
                openOptions.FireClickEvent();
                Desktop.Pump();
                Assert.True(shownAgain);
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
