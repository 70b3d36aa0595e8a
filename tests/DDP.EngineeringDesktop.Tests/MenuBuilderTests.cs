/*
 * Drives the running desktop end to end: each fact clears user data and hands a job to
 * Desktop.Run, and the job starts the frame window, acts through simulated key presses, editor
 * action clicks and pre-answered dialogs, asserts, then exits the frame in a finally block so a
 * failed assert still closes it. The jobs share files in the user's documents folder (the
 * Ctrl+Alt+C capture, the editor project and two loader files), deleted before and after use so no
 * run sees another's leftovers. Order matters throughout: the capture must exist before a project
 * adds it, and every dialog answer is queued before the click that opens that dialog.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Callalor.DDP.DDPMenuEditor;
using Callalor.DDP.DesktopServices.ActionsService;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.GlobalObjects;
using Callalor.DDP.OptionDialogManager;
using DevComponents.DotNetBar;
using Xunit;

namespace DDP.EngineeringDesktop.Tests
{
    /// <summary>
    /// The capture, the menu editor and the menu loader, loaded by the shipped loading sequence.
    /// </summary>
    public class MenuBuilderTests
    {
        /// <summary>
        /// GUID under which the menu editor's object pool is looked up in GlobalObjectManager; its
        /// actions, toolbars and tool windows are reached through that pool.
        /// </summary>
        private const string EditorPoolGuid = "{4FAEB938-C31A-4bdc-B0A5-1A40FCBC3107}";
        /// <summary>
        /// The user's documents folder, where the capture, the editor project and the per-user
        /// copies of the loader files are written.
        /// </summary>
        private static string Personal
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.Personal); }
        }

        [Fact]
        public void NoShortcutRunsWhileTheCustomizeDialogIsOpen()
        {
            Desktop.ForgetUserData();
            Desktop.Run(NoShortcutRunsWhileTheCustomizeDialogIsOpenJob);
        }

        private static void NoShortcutRunsWhileTheCustomizeDialogIsOpenJob()
        {
            // The frame is started inside the job, and Desktop.Exit in finally runs even when an
            // assert fails.
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                DesktopObjectPool editor = (DesktopObjectPool)GlobalObjectManager.GetInstance().Get(EditorPoolGuid);
                ToggleStateAction propertyViewer = (ToggleStateAction)editor.Actions["PropertyViewerToggleStateAction"];
                ((DotNetBarManager)frame.GuiBarManager).Customize();
                Desktop.Pump();
                // With the dialog open, Ctrl+Alt+P must not toggle the property viewer, so its
                // state stays true.
                Keyboard.Press(frame, "Control_L", "Alt_L", "p");
                Assert.True(propertyViewer.CurrentState);
                // Finds the customization form among the open forms and closes it; the loop stops
                // right after Close because closing removes the form from the collection being
                // enumerated.
                foreach (Form form in Application.OpenForms)
                {
                    if (form is frmCustomize)
                    {
                        form.Close();
                        break;
                    }
                }
                // With the dialog gone the same shortcut works again and turns the property viewer
                // off.
                Keyboard.Press(frame, "Control_L", "Alt_L", "p");
                Assert.False(propertyViewer.CurrentState);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void CtrlAltCWritesTheObjectPoolsOfEachRunningApplicationToItsAssemblysFile()
        {
            Desktop.ForgetUserData();
            Desktop.Run(CtrlAltCWritesTheObjectPoolsOfEachRunningApplicationToItsAssemblysFileJob);
        }

        private static void CtrlAltCWritesTheObjectPoolsOfEachRunningApplicationToItsAssemblysFileJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                // Deleting any earlier capture first means the Load below can only succeed on a
                // file this key press wrote.
                File.Delete(CaptureFile);
                Keyboard.Press(frame, "Control_L", "Alt_L", "c");

                XmlDocument capture = new XmlDocument();
                capture.Load(CaptureFile);
                // Picks the captured pool by its guid attribute; the pool's definition attribute
                // holds a whole XML document as text, which is parsed on its own next.
                XmlElement pool = (XmlElement)capture.SelectSingleNode("/Application/DesktopObjectPools/DesktopObjectPool[@guid='" + TestApplication.PoolGuid + "']");
                XmlDocument definition = new XmlDocument();
                definition.LoadXml(pool.GetAttribute("definition"));
                // The "//" step finds a CommandAction named Start at any depth below the pool
                // definition's root.
                Assert.NotNull(definition.SelectSingleNode("/DesktopObjectPool//CommandAction[@Name='Start']"));
                // Neither a failed dialog nor a desktop report may have been recorded during the
                // job.
                Assert.Empty(Dialogs.Failures);
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                File.Delete(CaptureFile);
                Desktop.Exit(frame);
            }
        }

        /// <summary>The desktop's Config folder, where the loader finds its files first.</summary>
        private static string ConfigFolder
        {
            get { return Path.Combine(Path.GetDirectoryName(typeof(ENGFrameWindow).Assembly.Location), "Config"); }
        }

        /// <summary>The entry of the menu bar's menu, as the bar implementation shows them.</summary>
        private static BaseItem MenuEntry(ENGFrameWindow frame, string menu, string entry)
        {
            // Only bars flagged as menu bars are searched; the top-level item and its direct
            // sub-item are matched by exact Text, so "About..." must include its dots, and deeper
            // items are never reached.
            foreach (Bar bar in frame.DotNetBarManager.Bars)
            {
                if (!bar.MenuBar)
                {
                    continue;
                }
                foreach (BaseItem top in bar.Items)
                {
                    if (top.Text != menu)
                    {
                        continue;
                    }
                    foreach (BaseItem item in top.SubItems)
                    {
                        if (item.Text == entry)
                        {
                            return item;
                        }
                    }
                }
            }
            // No menu bar holds that entry.
            return null;
        }

        [Fact]
        public void TheShippedMenuDefinitionOpensTheAboutBoxFromHelpAndTheOptionsDialogFromTools()
        {
            Desktop.ForgetUserData();
            Desktop.Run(TheShippedMenuDefinitionOpensTheAboutBoxFromHelpAndTheOptionsDialogFromToolsJob);
        }

        private static void TheShippedMenuDefinitionOpensTheAboutBoxFromHelpAndTheOptionsDialogFromToolsJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                bool aboutBoxShown = false;
                // The handler is registered before the click that shows the box, so the showing is
                // not missed.
                AboutBoxTests.WhenShown<DDPAboutBox>(delegate { aboutBoxShown = true; });
                MenuEntry(frame, "Help", "About...").RaiseClick();
                Desktop.Pump();
                Assert.True(aboutBoxShown);

                bool optionsShown = false;
                // The handler presses the dialog's CancelButton, so the options dialog closes
                // without being accepted and the job can go on.
                AboutBoxTests.WhenShown<OptionDialogForm>(delegate(OptionDialogForm dialog)
                {
                    optionsShown = true;
                    ((Button)dialog.Controls["CancelButton"]).PerformClick();
                });
                MenuEntry(frame, "Tools", "Options...").RaiseClick();
                Desktop.Pump();
                Assert.True(optionsShown);
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        private static string CaptureFile
        {
            get { return Path.Combine(Personal, "DDP.EngineeringDesktop.Tests.xml"); }
        }

        private static string ProjectFile
        {
            get { return Path.Combine(Personal, "MenuEditorTestProject.xml"); }
        }

        /// <summary>
        /// Clears every file the editor jobs may write in the documents folder; File.Delete does
        /// not throw for a file that is absent, so this runs both before and after a job.
        /// </summary>
        private static void DeleteFiles()
        {
            foreach (string file in new[] { CaptureFile, ProjectFile, Path.Combine(Personal, "DDPMenu_Overrides.xml"), Path.Combine(Personal, "DDPMenu_MenuDefinition.xml") })
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// The editor pool is fetched again on every click; the cast fails for an action that is
        /// not a CommandAction, and the pump after DoClick lets the action finish before the next
        /// step.
        /// </summary>
        private static void Click(string actionName)
        {
            DesktopObjectPool editor = (DesktopObjectPool)GlobalObjectManager.GetInstance().Get(EditorPoolGuid);
            ((CommandAction)editor.Actions[actionName]).DoClick();
            Desktop.Pump();
        }

        /// <summary>
        /// The pools of the running test application are captured (Ctrl+Alt+C); a new project gets
        /// the capture while the application keeps running.
        /// </summary>
        private static void NewProjectWithTheCaptureOfTheTestApplication(ENGFrameWindow frame)
        {
            // The capture is written first because AddCaptureAction reads it; the file dialog
            // answer is queued before the click that asks for the file.
            Keyboard.Press(frame, "Control_L", "Alt_L", "c");
            Click("NewProject");
            Dialogs.AnswerNextFileDialog(CaptureFile);
            Click("AddCaptureAction");
        }

        /// <summary>
        /// Depth-first search: a node's own Tag is checked before its children, and the first
        /// wrapper with that name wins; null when none matches.
        /// </summary>
        private static DDPActionWrapper FindActionWrapper(TreeNodeCollection nodes, string name)
        {
            foreach (TreeNode node in nodes)
            {
                DDPActionWrapper wrapper = node.Tag as DDPActionWrapper;
                if (wrapper != null && wrapper.Name == name)
                {
                    return wrapper;
                }
                wrapper = FindActionWrapper(node.Nodes, name);
                if (wrapper != null)
                {
                    return wrapper;
                }
            }
            return null;
        }

        /// <summary>
        /// Null while no project holds a Start command, for example right after CloseProject.
        /// </summary>
        private static DDPActionWrapper StartInTheEditor
        {
            get { return FindActionWrapper(DDPMenuEditorUIManager.GetInstance().MasterTreeView.Nodes, "Start"); }
        }

        /// <summary>The Start command is added to the menu bar with the editor's Add button; its entry comes back.</summary>
        private static TreeNode AddStartToTheMenuBar()
        {
            // Selects Start in the master tree and the menu bar root (the menu tree's first node),
            // then clicks addButton, found recursively among the menu tree parent's controls.
            DDPMenuEditorUIManager ui = DDPMenuEditorUIManager.GetInstance();
            TreeNode menubar = ui.MenuTreeView.Nodes[0];
            ui.MasterTreeView.SelectedNode = StartInTheEditor.Node;
            ui.MenuTreeView.SelectedNode = menubar;
            ((Button)ui.MenuTreeView.Parent.Controls.Find("addButton", true)[0]).PerformClick();
            // The new entry is taken to be the menu bar's last child.
            return menubar.Nodes[menubar.Nodes.Count - 1];
        }

        [Fact]
        public void TheMenuEditorKeepsItsProjectThroughSaveAsCloseAndLoadAndSwitchesItsViewsAndWindows()
        {
            Desktop.ForgetUserData();
            Desktop.Run(TheMenuEditorKeepsItsProjectThroughSaveAsCloseAndLoadAndSwitchesItsViewsAndWindowsJob);
        }

        private static void TheMenuEditorKeepsItsProjectThroughSaveAsCloseAndLoadAndSwitchesItsViewsAndWindowsJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                DeleteFiles();
                NewProjectWithTheCaptureOfTheTestApplication(frame);
                Assert.NotNull(StartInTheEditor);

                DDPMenuEditorUIManager ui = DDPMenuEditorUIManager.GetInstance();
                // SwitchViews swaps which tree ApplicationsTreeView refers to; two clicks bring
                // back the master tree.
                Click("SwitchViews");
                Assert.Same(ui.ActionsTreeView, ui.ApplicationsTreeView);
                Click("SwitchViews");
                Assert.Same(ui.MasterTreeView, ui.ApplicationsTreeView);

                // Ctrl+Alt+P hides and shows the property viewer, Ctrl+Alt+T the editor's toolbar.
                DesktopObjectPool editor = (DesktopObjectPool)GlobalObjectManager.GetInstance().Get(EditorPoolGuid);
                ToggleStateAction propertyViewer = (ToggleStateAction)editor.Actions["PropertyViewerToggleStateAction"];
                ToggleStateAction toolbar = (ToggleStateAction)editor.Actions["DDPMenuEditorToolbar"];
                // The first Ctrl+Alt+T turns the toolbar state off and hides MenuEditorToolbar;
                // the second shows it again.
                Keyboard.Press(frame, "Control_L", "Alt_L", "t");
                Assert.False(toolbar.CurrentState);
                Assert.False(editor.Toolbars["MenuEditorToolbar"].Visible);
                Keyboard.Press(frame, "Control_L", "Alt_L", "t");
                Assert.True(editor.Toolbars["MenuEditorToolbar"].Visible);
                // The control hosted in the property viewer tool window, whose Visible follows the
                // toggle state.
                Control propertyViewerControl = (Control)editor.ToolWindows["PropertyViewerToolWindow"].GetHostedControl();
                Assert.True(propertyViewerControl.Visible);
                Keyboard.Press(frame, "Control_L", "Alt_L", "p");
                Assert.False(propertyViewer.CurrentState);
                Assert.False(propertyViewerControl.Visible);
                Keyboard.Press(frame, "Control_L", "Alt_L", "p");
                Assert.True(propertyViewer.CurrentState);
                Assert.True(propertyViewerControl.Visible);

                // The confirmation is queued before the click whose dialog it answers.
                Dialogs.AcceptNext();
                Click("DisplayInvalidOverrides");

                // The Start command goes into the menu bar; its entry selected, Remove is offered.
                Button remove = (Button)ui.MenuTreeView.Parent.Controls.Find("removeButton", true)[0];
                // Selecting the newly added entry is what enables Remove.
                ui.MenuTreeView.SelectedNode = AddStartToTheMenuBar();
                Assert.True(remove.Enabled);

                // SaveProjectAs writes to ProjectFile; after CloseProject the Start command is
                // gone and Remove is disabled.
                Dialogs.AnswerNextFileDialog(ProjectFile);
                Click("SaveProjectAs");
                Click("CloseProject");
                Assert.Null(StartInTheEditor);
                // The closed project's entries leave no selection behind, nor does the load back.
                Assert.False(remove.Enabled);
                // Loading ProjectFile back restores Start, yet Remove stays disabled because no
                // menu entry is selected.
                Dialogs.AnswerNextFileDialog(ProjectFile);
                Click("LoadProject");
                Assert.NotNull(StartInTheEditor);
                Assert.False(remove.Enabled);
                Assert.Empty(Dialogs.Failures);
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                DeleteFiles();
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void AProjectHoldingAnApplicationWhoseTitleHasAnApostropheIsSavedAndLoadedBack()
        {
            Desktop.ForgetUserData();
            Desktop.Run(AProjectHoldingAnApplicationWhoseTitleHasAnApostropheIsSavedAndLoadedBackJob);
        }

        private static void AProjectHoldingAnApplicationWhoseTitleHasAnApostropheIsSavedAndLoadedBackJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                DeleteFiles();
                Keyboard.Press(frame, "Control_L", "Alt_L", "c");
                XmlDocument capture = new XmlDocument();
                capture.Load(CaptureFile);
                // Changes the capture's root Title to one with an apostrophe before the project is
                // built from the file.
                capture.DocumentElement.SetAttribute("Title", "Operator's Desktop");
                capture.Save(CaptureFile);
                Click("NewProject");
                Dialogs.AnswerNextFileDialog(CaptureFile);
                Click("AddCaptureAction");

                // The project is saved through the answered file dialog, closed and loaded back;
                // Start must be found again with no failures or reports.
                Dialogs.AnswerNextFileDialog(ProjectFile);
                Click("SaveProject");
                Click("CloseProject");
                Dialogs.AnswerNextFileDialog(ProjectFile);
                Click("LoadProject");
                Assert.NotNull(StartInTheEditor);
                Assert.Empty(Dialogs.Failures);
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                DeleteFiles();
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void AnEntryRenamedAndGivenAnIconInTheMenuEditorShowsSoAtTheNextStartThroughTheExportedLoaderFiles()
        {
            Desktop.ForgetUserData();
            // The export replaces the loader files shipped in the Config folder; they are put back afterwards.
            string[] shipped = { Path.Combine(ConfigFolder, "DDPMenu_Overrides.xml"), Path.Combine(ConfigFolder, "DDPMenu_MenuDefinition.xml") };
            // The shipped loader files are copied aside with a .shipped suffix, overwriting older
            // copies, and the finally block puts them back and deletes the copies even when a job
            // fails.
            foreach (string file in shipped)
            {
                File.Copy(file, file + ".shipped", true);
            }
            try
            {
                // Two separate runs: the first exports the loader files, the second starts the
                // desktop afresh and checks that the loader applied them.
                Desktop.Run(RenameTheStartEntryAndExportTheLoaderFiles);
                Desktop.Run(TheLoaderAppliesTheExportedFilesAtTheNextStart);
            }
            finally
            {
                DeleteFiles();
                foreach (string file in shipped)
                {
                    File.Copy(file + ".shipped", file, true);
                    File.Delete(file + ".shipped");
                }
            }
        }

        private static void RenameTheStartEntryAndExportTheLoaderFiles()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                DeleteFiles();
                NewProjectWithTheCaptureOfTheTestApplication(frame);
                DDPActionWrapper start = StartInTheEditor;

                // The resource item editor: a text typed in, an icon chosen from a file.
                Dialogs.AnswerNext(delegate(Form form)
                {
                    form.Controls.Find("constantText", true)[0].Text = "Begin";
                    ((Button)form.AcceptButton).PerformClick();
                });
                // EditValue gets no context or service provider, only the Start command's text as
                // the value to edit.
                new DDPResourceItemEditor().EditValue(null, null, start.Text);
                string icon = Path.Combine(Path.GetDirectoryName(typeof(ENGFrameWindow).Assembly.Location), "Config", "DDP.EngineeringDesktop.ico");
                // Inside the editor form the icon file dialog answer is queued first, then
                // constantImgSelector is pressed to open that dialog, then the form is accepted.
                Dialogs.AnswerNext(delegate(Form form)
                {
                    Dialogs.AnswerNextFileDialog(icon);
                    ((Button)form.Controls.Find("constantImgSelector", true)[0]).PerformClick();
                    ((Button)form.AcceptButton).PerformClick();
                });
                new DDPResourceItemEditor().EditValue(null, null, start.Icon);
                // Both the edited text and the chosen icon must now count as overrides.
                Assert.True(start.Text.Overridden);
                Assert.True(start.Icon.Overridden);
                AddStartToTheMenuBar();

                Dialogs.AnswerNextFileDialog(ProjectFile);
                Click("SaveProject");
                // Loaded back, the project keeps the changes the export saves again.
                Click("CloseProject");
                Dialogs.AnswerNextFileDialog(ProjectFile);
                Click("LoadProject");
                // The editor shows the loaded text, for the command and for its menu entry.
                Assert.Equal("Begin", StartInTheEditor.Node.Text);
                // The first entry under the menu bar, which is the Start entry added above, shows
                // the loaded text too.
                Assert.Equal("Begin", DDPMenuEditorUIManager.GetInstance().MenuTreeView.Nodes[0].Nodes[0].Text);
                // The export is pointed at a DDPMenu.xml path in the Config folder, the folder
                // whose shipped loader files were saved aside.
                Dialogs.AnswerNextFileDialog(Path.Combine(ConfigFolder, "DDPMenu.xml"));
                Click("ExportLoaderFiles");
                Assert.Empty(Dialogs.Failures);
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        private static void TheLoaderAppliesTheExportedFilesAtTheNextStart()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                // In the fresh run the test application's Start action must show the exported text
                // and carry an icon.
                Callalor.DDP.DesktopObjects.Actions.Action start = TestApplication.Instance.Pool.Actions["Start"];
                Assert.Equal("Begin", start.Text.Text);
                Assert.NotNull(start.Icon.Icon);
                Assert.Empty(Dialogs.Failures);
                Assert.Empty(Desktop.Reports);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
