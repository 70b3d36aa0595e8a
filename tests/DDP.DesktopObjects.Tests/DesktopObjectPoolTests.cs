/*
 * Exercises desktop object pools through xUnit tests. Each pool is built with its own New factory
 * methods, filled into its named collections, made live with IDesktopObjectPoolInternal.Create and
 * torn down with Destroy(false). The round-trip test saves a fully built pool to XML, loads it
 * into a fresh pool and expects a second save to give the identical text, so a value that is
 * written but not read back shows up as a difference. Other tests track how references resolve,
 * and how they raise ReferenceValid and ReferenceInvalid, as their targets or friendly-name links
 * are added, removed or relinked; the rest cover loader and static-state edge cases.
 */
using System;
using System.Drawing;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.Localization;
using Xunit;
using Callalor.DDP.DesktopObjects.UserFriendlyNames;

namespace DDP.DesktopObjects.Tests
{
    public class DesktopObjectPoolTests
    {
        /// <summary>
        /// A static constructor runs once, before the class is first used, so every pool any test
        /// builds finds the cache already set up; Desktop and Path are assigned ahead of
        /// InitializeResourcesItemCache.
        /// </summary>
        static DesktopObjectPoolTests()
        {
            // The desktop frame sets up the resource cache before any pool is created.
            ResourceItemCache.Desktop = "DesktopObjectsTests";
            ResourceItemCache.Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "DesktopObjectsTests");
            GlobalResourceManager.InitializeResourcesItemCache();
        }

        /// <summary>
        /// Builds one object of each kind the round-trip test checks, each made by the pool's
        /// factory and added to its collection. References are set by object (resource, category,
        /// action, panel description) and, for the toolbar button, by GUID. The pool comes back
        /// without Create, so none of these references is resolved yet.
        /// </summary>
        private static DesktopObjectPool BuildPool()
        {
            DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
            pool.GenerateGuid();

            AssemblyResourceDescription resources = pool.NewAssemblyResourceDescription();
            resources.Name = "Texts";
            resources.Assembly = "Callalor.DDP.DesktopObjects";
            resources.BaseName = "Callalor.DDP.DesktopObjects.Resources.DesktopObjects";
            pool.ResourceDescriptions.Add(resources);

            ActionCategory category = pool.NewActionCategory();
            category.Name = "File";
            pool.ActionCategories.Add(category);

            CommandAction save = pool.NewCommandAction();
            save.Name = "Save";
            save.Text.ResourceDescription.SetByObject(resources);
            // After Create the test expects Text.Text to read back as exactly this token.
            save.Text.Token = "fallbackText";
            save.ActionCategory.SetByObject(category);
            // Read back after loading through GetCustomProperty, so custom properties must survive
            // SaveXml and LoadXml.
            save.SetCustomProperty("MenuEditor", "NoOverride");
            pool.Actions.Add(save);

            ToggleStateAction toggle = pool.NewToggleStateAction();
            toggle.Name = "Toggle";
            // Disabled, so the saved text carries Enabled as false and the second save must
            // reproduce it.
            toggle.Enabled = false;
            pool.Actions.Add(toggle);

            EnterTextAction find = pool.NewEnterTextAction();
            find.Name = "Find";
            find.Value = "needle";
            find.MaxLength = 40;
            pool.Actions.Add(find);

            DynamicSubListAction recent = pool.NewDynamicSubListAction();
            recent.Name = "Recent";
            pool.Actions.Add(recent);

            ActionGroup fileGroup = pool.NewActionGroup();
            fileGroup.Name = "FileGroup";
            ActionViewItem saveItem = pool.NewActionViewItem();
            saveItem.Name = "SaveItem";
            // The group item refers to the action by object, while the toolbar item below refers
            // to it by GUID; both forms end up in the saved XML.
            saveItem.ActionReference.SetByObject(save);
            fileGroup.SubItems.Add(saveItem);
            pool.ActionGroups.Add(fileGroup);

            Toolbar toolbar = pool.NewToolbar();
            toolbar.Name = "Standard";
            ActionViewItem toolbarItem = pool.NewActionViewItem();
            toolbarItem.Name = "SaveButton";
            toolbarItem.ActionReference.SetByGUID(save.GUID);
            toolbar.SubItems.Add(toolbarItem);
            pool.Toolbars.Add(toolbar);

            Menubar menubar = pool.NewMenubar();
            menubar.Name = "Main";
            pool.Menubars.Add(menubar);

            ContextMenu contextMenu = pool.NewContextMenu();
            contextMenu.Name = "Edit";
            pool.ContextMenus.Add(contextMenu);

            ToolWindow toolWindow = pool.NewToolWindow();
            toolWindow.Name = "Output";
            toolWindow.Size = new Size(200, 100);
            toolWindow.WindowState = ToolWindowState.Dockable;
            pool.ToolWindows.Add(toolWindow);

            DocumentWindow document = pool.NewDocumentWindow();
            document.Name = "Editor";
            document.KeepHostedControlAlive = true;
            // Checked after loading as Point(5, 7), so the location must survive the round trip.
            document.Location = new Point(5, 7);
            pool.DocumentWindows.Add(document);

            StatusbarTextPanelDescription stateText = pool.NewStatusbarTextPanelDescription();
            stateText.Name = "StateText";
            // This panel carries a Font; the test with a panel without one covers the other case.
            stateText.Font = new Font(FontFamily.GenericSansSerif, 8f);
            pool.StatusbarPanels.Add(stateText);

            Statusbar statusbar = pool.NewStatusbar();
            statusbar.Name = "Main";
            StatusbarPanel panel = pool.NewStatusbarPanel();
            panel.Name = "State";
            panel.Width = 120;
            // The panel refers to the text panel description defined above, which is added to the
            // pool before it.
            panel.Description.SetByObject(stateText);
            statusbar.Panels.Add(panel);
            pool.Statusbars.Add(statusbar);

            return pool;
        }

        [Fact]
        public void PoolBuiltThroughFactorySavesAndLoadsUnchanged()
        {
            DesktopObjectPool pool = BuildPool();
            IDesktopObjectPoolInternal poolInternal = pool;
            // Create comes before SaveXml, and the text assert below needs it, since Text.Text is
            // only checked on a created pool.
            poolInternal.Create();
            Assert.Equal("fallbackText", ((CommandAction)pool.Actions["Save"]).Text.Text);
            string saved = pool.SaveXml();
            // The original is destroyed before the copy is created; the copy holds objects with
            // the same GUIDs, read from the saved XML.
            poolInternal.Destroy(false);

            DesktopObjectPool loaded = DesktopObjectPool.NewDesktopObjectPool();
            loaded.LoadXml(saved);
            IDesktopObjectPoolInternal loadedInternal = loaded;
            loadedInternal.Create();
            try
            {
                // Whole strings are compared, so any field that is lost or lands elsewhere on load
                // makes the second save differ from the first.
                Assert.Equal(saved, loaded.SaveXml());
                Assert.Equal("needle", ((EnterTextAction)loaded.Actions["Find"]).Value);
                Assert.Equal("NoOverride", loaded.Actions["Save"].GetCustomProperty("MenuEditor"));
                // Assert.Same checks that the toolbar item's GUID reference resolves to the very
                // action object held in the loaded pool.
                Assert.Same(loaded.Actions["Save"],
                    ((ActionViewItem)loaded.Toolbars["Standard"].SubItems[0]).ActionReference.Reference);
                Assert.Equal(new Point(5, 7), loaded.DocumentWindows["Editor"].Location);
            }
            finally
            {
                // The finally block destroys the created pool even when an assert fails.
                loadedInternal.Destroy(false);
            }
        }

        [Fact]
        public void ReferencesFollowTheirTargetComingAndGoing()
        {
            DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
            pool.GenerateGuid();
            CommandAction save = pool.NewCommandAction();
            save.Name = "Save";
            pool.Actions.Add(save);
            // The GUID is kept so an action added later under it can stand in for the removed one.
            string saveGuid = save.GUID;

            Toolbar toolbar = pool.NewToolbar();
            toolbar.Name = "Standard";
            ActionViewItem byGuid = pool.NewActionViewItem();
            byGuid.Name = "ByGuid";
            byGuid.ActionReference.SetByGUID(saveGuid);
            toolbar.SubItems.Add(byGuid);
            ActionViewItem byName = pool.NewActionViewItem();
            byName.Name = "ByName";
            // The second reference goes by local name and type instead, so the test can compare
            // the two kinds of reference.
            byName.ActionReference.SetByLocalNameAndType("Save");
            toolbar.SubItems.Add(byName);
            pool.Toolbars.Add(toolbar);

            int valid = 0;
            int invalid = 0;
            // The counters are subscribed before Create, so the resolutions done by Create are
            // counted.
            byGuid.ActionReference.ReferenceValid += (sender, args) => valid++;
            byGuid.ActionReference.ReferenceInvalid += (sender, args) => invalid++;
            byName.ActionReference.ReferenceValid += (sender, args) => valid++;
            byName.ActionReference.ReferenceInvalid += (sender, args) => invalid++;

            IDesktopObjectPoolInternal poolInternal = pool;
            poolInternal.Create();
            try
            {
                Assert.Same(save, byGuid.ActionReference.Reference);
                Assert.Same(save, byName.ActionReference.Reference);
                // Create resolves both references, and each raises ReferenceValid once: 1 + 1 = 2.
                Assert.Equal(2, valid);

                pool.Actions.Remove("Save");
                // Removing the target invalidates both references, one event each, so invalid
                // becomes 2.
                Assert.Equal(2, invalid);

                CommandAction again = pool.NewCommandAction();
                again.Name = "Save";
                // The new action takes the old GUID; valid then goes from 2 to 3, not 4, and the
                // GUID reference now holds the new object.
                again.GUID = saveGuid;
                pool.Actions.Add(again);
                // Only the reference by GUID watches for the target to come back.
                Assert.Equal(3, valid);
                Assert.Same(again, byGuid.ActionReference.Reference);
            }
            finally
            {
                poolInternal.Destroy(false);
            }
        }

        /// <summary>
        /// A pool whose toolbar item refers to the action "Save" through the friendly name "Save action".
        /// </summary>
        private static DesktopObjectPool BuildPoolWithFriendlyNameReference(out CommandAction save, out UserFriendlyName friendlyName, out ActionViewItem byFriendlyName)
        {
            DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
            pool.GenerateGuid();
            save = pool.NewCommandAction();
            save.Name = "Save";
            pool.Actions.Add(save);
            friendlyName = pool.NewUserFriendlyName();
            friendlyName.Name = "SaveName";
            friendlyName.FriendlyName = "Save action";
            // LinkGUID ties the friendly name to the action; the reference below is set by the
            // FriendlyName text, not by the entry's Name "SaveName".
            friendlyName.LinkGUID = save.GUID;
            pool.UserFriendlyNames.Add(friendlyName);
            Toolbar toolbar = pool.NewToolbar();
            toolbar.Name = "Standard";
            byFriendlyName = pool.NewActionViewItem();
            byFriendlyName.Name = "ByFriendlyName";
            byFriendlyName.ActionReference.SetByUserFriendlyName("Save action");
            toolbar.SubItems.Add(byFriendlyName);
            pool.Toolbars.Add(toolbar);
            return pool;
        }

        [Fact]
        public void ReferenceByFriendlyNameSetAnewNoLongerFollowsTheEntry()
        {
            DesktopObjectPool pool = BuildPoolWithFriendlyNameReference(out CommandAction save, out UserFriendlyName friendlyName, out ActionViewItem byFriendlyName);

            IDesktopObjectPoolInternal poolInternal = pool;
            poolInternal.Create();
            try
            {
                Assert.Same(save, byFriendlyName.ActionReference.Reference);
                byFriendlyName.ActionReference.SetByGUID(save.GUID);
                int invalid = 0;
                // Subscribed only after SetByGUID, so the count covers nothing but the removal
                // below.
                byFriendlyName.ActionReference.ReferenceInvalid += (sender, args) => invalid++;

                // The entry is removed by its Name; the test expects no ReferenceInvalid and the
                // reference still on Save, because the reference was set anew by GUID.
                pool.UserFriendlyNames.Remove("SaveName");
                Assert.Equal(0, invalid);
                Assert.Same(save, byFriendlyName.ActionReference.Reference);
            }
            finally
            {
                poolInternal.Destroy(false);
            }
        }

        [Fact]
        public void ReferenceByFriendlyNameRelinkedIgnoresItsOldTarget()
        {
            DesktopObjectPool pool = BuildPoolWithFriendlyNameReference(out CommandAction save, out UserFriendlyName friendlyName, out ActionViewItem byFriendlyName);
            CommandAction open = pool.NewCommandAction();
            open.Name = "Open";
            // Open is in the pool before Create, so it exists when the link is moved to it.
            pool.Actions.Add(open);

            IDesktopObjectPoolInternal poolInternal = pool;
            poolInternal.Create();
            try
            {
                // Relinking the entry moves the resolved reference to Open at once, without any
                // call on the reference itself.
                friendlyName.LinkGUID = open.GUID;
                Assert.Same(open, byFriendlyName.ActionReference.Reference);
                int invalid = 0;
                byFriendlyName.ActionReference.ReferenceInvalid += (sender, args) => invalid++;

                // Save is no longer the target, so removing it must raise no ReferenceInvalid.
                pool.Actions.Remove("Save");
                Assert.Equal(0, invalid);
            }
            finally
            {
                poolInternal.Destroy(false);
            }
        }

        [Fact]
        public void MenuBarsCanBeHiddenAfterTheLastHandlerIsRemoved()
        {
            EventHandler handler = (sender, args) => { };
            // Adding and removing the only handler leaves the static event with no subscribers;
            // setting ShowMenuBars then must still take effect.
            Menubar.ShowMenuBarsChanged += handler;
            Menubar.ShowMenuBarsChanged -= handler;
            Menubar.ShowMenuBars = false;
            Assert.False(Menubar.ShowMenuBars);
            // ShowMenuBars is static and shared by all tests in the domain, so it is set back to
            // true.
            Menubar.ShowMenuBars = true;
        }

        [Fact]
        public void TextPanelWithoutFontLeavesTheNextPanel()
        {
            DesktopObjectPool loaded = DesktopObjectPool.NewDesktopObjectPool();
            // Panel A has no Font element and B has one. The test expects two panels and B's size
            // to be 12, so reading A's missing Font must not consume B's.
            loaded.LoadXml("<DesktopObjectPool><StatusbarPanelCollection Name=\"StatusbarPanels\">"
                + "<StatusbarTextPanelDescription Name=\"A\"></StatusbarTextPanelDescription>"
                + "<StatusbarTextPanelDescription Name=\"B\"><Font Size=\"12\" /></StatusbarTextPanelDescription>"
                + "</StatusbarPanelCollection></DesktopObjectPool>");
            Assert.Equal(2, loaded.StatusbarPanels.Count);
            Assert.Equal(12f, ((StatusbarTextPanelDescription)loaded.StatusbarPanels["B"]).Font.Size);
        }

        [Fact]
        public void FriendlyNameNotYetLinkedSavesAndLoads()
        {
            DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
            pool.GenerateGuid();
            // This friendly name never gets a LinkGUID, so its save and load run without a linked
            // target.
            UserFriendlyName friendlyName = pool.NewUserFriendlyName();
            friendlyName.Name = "Output";
            friendlyName.FriendlyName = "Output window";
            pool.UserFriendlyNames.Add(friendlyName);
            IDesktopObjectPoolInternal poolInternal = pool;
            poolInternal.Create();
            string saved = pool.SaveXml();
            poolInternal.Destroy(false);

            DesktopObjectPool loaded = DesktopObjectPool.NewDesktopObjectPool();
            // The loaded pool is never created; FriendlyName must come back from LoadXml alone,
            // read at position 0.
            loaded.LoadXml(saved);
            Assert.Equal("Output window", loaded.UserFriendlyNames[0].FriendlyName);
        }
    }
}
