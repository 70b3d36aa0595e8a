/*
 * Builds a desktop object pool in code with a command action, a toggle action, a toolbar and a
 * menubar, registers it with the running frame, and checks that clicking the generated bar items
 * runs the actions. The fact clears user data and hands the job to Desktop.Run. The job starts a
 * frame, pumps once the pool is registered so the bars exist, then searches every bar. The frame
 * is exited in finally, so it is closed even when an assertion fails.
 */
using Callalor.DDP.BarImplementation;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;
using DDP.EngineeringDesktop.Tests;
using DevComponents.DotNetBar;
using Xunit;

namespace DDP.FoundationLayer.Tests
{
    public class BarGuiTests
    {
        /// <summary>
        /// Searches depth-first by displayed text through nested sub-items and returns the first
        /// match, or null. Because it matches by text, the toolbar item and the menu item for "Run"
        /// look the same to it.
        /// </summary>
        private static BaseItem FindItem(SubItemsCollection items, string text)
        {
            foreach (BaseItem item in items)
            {
                if (item.Text == text)
                {
                    return item;
                }
                BaseItem found = FindItem(item.SubItems, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        [Fact]
        public void MenusAndToolbarsOfAPoolShowItsActionsAndAClickRunsThem()
        {
            Desktop.ForgetUserData();
            Desktop.Run(MenusAndToolbarsOfAPoolShowItsActionsAndAClickRunsThemJob);
        }

        private static void MenusAndToolbarsOfAPoolShowItsActionsAndAClickRunsThemJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
                pool.GUID = "{5B1F3D32-64D4-4E43-9C05-2D1C7B2F0A11}";
                CommandAction run = pool.NewCommandAction();
                run.Name = "Run";
                run.Text.ConstantText = "Run";
                int clicks = 0;
                // Both views of run raise this same delegate, so the count goes 1 after the
                // toolbar click and 2 after the menu click.
                run.Click += delegate { clicks++; };
                pool.Actions.Add(run);
                Toolbar toolbar = pool.NewToolbar();
                toolbar.Name = "Tools";
                pool.Toolbars.Add(toolbar);
                ActionViewItem view = pool.NewActionViewItem();
                view.Name = "RunView";
                view.ActionReference.SetByObject(run);
                toolbar.SubItems.Add(view);
                ToggleStateAction wrap = pool.NewToggleStateAction();
                wrap.Name = "Wrap";
                wrap.Text.ConstantText = "Wrap";
                pool.Actions.Add(wrap);
                ActionViewItem wrapView = pool.NewActionViewItem();
                wrapView.Name = "WrapView";
                wrapView.ActionReference.SetByObject(wrap);
                toolbar.SubItems.Add(wrapView);
                // A menu bar with a sub-list that offers the same command.
                Menubar menubar = pool.NewMenubar();
                menubar.Name = "Main";
                pool.Menubars.Add(menubar);
                ActionSubListItem subList = pool.NewActionSubListItem();
                subList.Name = "Commands";
                subList.Text.ConstantText = "Commands";
                menubar.SubItems.Add(subList);
                ActionViewItem menuView = pool.NewActionViewItem();
                menuView.Name = "RunMenuView";
                menuView.ActionReference.SetByObject(run);
                subList.SubItems.Add(menuView);

                ((IDesktopObjectPoolManager)ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID)).CreateDesktopObjectPool(pool);
                // Pumping processes pending messages so the bars built from the pool exist before
                // the search.
                Desktop.Pump();

                BaseItem button = null;
                BaseItem toggle = null;
                BaseItem tools = null;
                foreach (Bar bar in frame.DotNetBarManager.Bars)
                {
                    // The ?? operator keeps the first hit across bars. Either "Run" item may be
                    // found first, and both run the same action.
                    button = button ?? FindItem(bar.Items, "Run");
                    toggle = toggle ?? FindItem(bar.Items, "Wrap");
                    tools = tools ?? FindItem(bar.Items, "Commands");
                }
                Assert.NotNull(button);
                button.RaiseClick();
                Assert.Equal(1, clicks);
                toggle.RaiseClick();
                // The toggle's state reads true after one click.
                Assert.True(wrap.CurrentState);
                // Searching only under the Commands sub-list picks the menu's "Run" item, not the
                // toolbar's.
                FindItem(tools.SubItems, "Run").RaiseClick();
                Assert.Equal(2, clicks);

                // An item the user placed for the command shows it; one whose plain key names no
                // registered action stays hidden and has no icon.
                string key = CustomizedGroupItem.GetUniqueKeyForCustomizedItem(ActionImplKeyGenerator.GetKeyForDesktopObject(run));
                Assert.True(((IActionGroupItemImpl)new CustomizedGroupItem(key)).Visible);
                IActionGroupItemImpl unknown = new CustomizedGroupItem("Run");
                Assert.False(unknown.Visible);
                Assert.Null(unknown.Icon);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
