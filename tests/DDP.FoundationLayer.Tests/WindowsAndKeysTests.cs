/*
 * Tests keyboard shortcuts, the shortcuts option page, contexts and modal forms of the foundation
 * layer on started frames. CreatePoolWithShortcut builds and creates a pool under one fixed GUID
 * holding a Save command on Ctrl+S, and most tests start from it. The shortcut test runs two jobs
 * in a row after clearing user data once, so keys assigned in the first frame are expected to be
 * saved at exit and read back by the second. The page and modal-form tests act as the user inside
 * the running message loop, by reflection or by a timer, and read the results from the controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.DesktopFoundationLayer.KeyStrokeControl;
using Callalor.DDP.DesktopFoundationLayer.KeyStrokeManager;
using Callalor.DDP.OptionDialogService;
using System.Reflection;
using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices.ContextManager;
using Callalor.DDP.DesktopServices.DesktopObjectPoolManager;
using Callalor.DDP.DesktopServices.KeyStrokeManager;
using Callalor.DDP.DesktopServices.ModalFormManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.FoundationObjects.Services;
using DDP.EngineeringDesktop.Tests;
using Xunit;

namespace DDP.FoundationLayer.Tests
{
    public class WindowsAndKeysTests
    {
        /// <summary>
        /// Shared by CreatePoolWithShortcut and the context test; each frame creates a pool under
        /// it once, except the first shortcut job, which destroys it and creates it again.
        /// </summary>
        private const string PoolGuid = "{0C5E9A51-7C0B-4D8E-8B2A-3F4D2E6B9A10}";

        /// <summary>
        /// Both properties query ServiceManager on each access instead of keeping the service, so
        /// they return the service of the frame that is running at the time.
        /// </summary>
        private static IDesktopObjectPoolManager PoolManager
        {
            get { return (IDesktopObjectPoolManager)ServiceManager.GetInstance().QueryService(DesktopObjectPoolManagerService.GUID); }
        }

        /// <summary>
        /// Cast to the concrete DFLKeyStrokeManager because the tests call its lookup and reset
        /// methods.
        /// </summary>
        private static DFLKeyStrokeManager KeyStrokeManager
        {
            get { return (DFLKeyStrokeManager)ServiceManager.GetInstance().QueryService(KeyStrokeManagerService.GUID); }
        }

        /// <summary>
        /// Creates the pool at once and hands back both the pool and its Save action, so callers
        /// can change the action's keys or destroy the pool; the tests find the action by its key
        /// right after this returns.
        /// </summary>
        private static DesktopObjectPool CreatePoolWithShortcut(out CommandAction action)
        {
            DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
            pool.GUID = PoolGuid;
            action = pool.NewCommandAction();
            action.Name = "Save";
            // Ctrl+S is the default key: the tests assign other keys and expect a reset to bring
            // this one back.
            action.Key.Key = Keys.Control | Keys.S;
            pool.Actions.Add(action);
            PoolManager.CreateDesktopObjectPool(pool);
            return pool;
        }

        [Fact]
        public void ShortcutsKeepTheUsersKeysAcrossRegistrationAndRestartAndResetToTheDefaults()
        {
            // User data is cleared only before the first run, so what that frame saves on exit is
            // still there when the second one starts.
            Desktop.ForgetUserData();
            Desktop.Run(TheUserAssignsOtherKeysAndExits);
            Desktop.Run(RestartWithTheUsersKeysAndResetThem);
        }

        private static void TheUserAssignsOtherKeysAndExits()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                CommandAction save;
                DesktopObjectPool pool = CreatePoolWithShortcut(out save);
                DFLKeyStrokeManager keys = KeyStrokeManager;
                // FindKeyStrokeInfo takes a key and an earlier match, null to search from the
                // start; it returns null when no action holds the key, and passing an earlier
                // result finds a further holder of the same key.
                Assert.Same(save, keys.FindKeyStrokeInfo(Keys.Control | Keys.S, null).DesktopObject);

                // The user assigns other keys; the default stays known.
                save.Key.Key = Keys.F6;
                // The manager sees the change at once: F6 finds the action, Ctrl+S no longer does,
                // and the default-keys lookup still finds it under Ctrl+S.
                Assert.Same(save, keys.FindKeyStrokeInfo(Keys.F6, null).DesktopObject);
                Assert.Null(keys.FindKeyStrokeInfo(Keys.Control | Keys.S, null));
                Assert.Same(save, keys.FindKeyStrokeInfoDefaultKeys(Keys.Control | Keys.S, null).DesktopObject);

                // The application goes and comes back: its action gets the user's keys again.
                PoolManager.DestroyDesktopObjectPool(pool);
                // The helper sets Ctrl+S, yet the new Save action comes out with F6, so the user's
                // key outlived the destroyed pool.
                CreatePoolWithShortcut(out save);
                Assert.Equal(Keys.F6, save.Key.Key);

                // The capture's command, which registers during the start, gets other keys too.
                ((CommandAction)keys.FindKeyStrokeInfo(Keys.Control | Keys.Alt | Keys.C, null).DesktopObject).Key.Key = Keys.F8;
            }
            finally
            {
                // Exit is where the user's keys are expected to be saved for the restart to read.
                Desktop.Exit(frame);
            }
        }

        private static void RestartWithTheUsersKeysAndResetThem()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                // The keys saved at exit are read before the frame and the applications register
                // their actions, which take over their saved entries: each key stands once.
                DFLKeyStrokeManager keys = KeyStrokeManager;
                // F8 is the key the first run gave the Ctrl+Alt+C command, so finding an action
                // under it shows the key survived the restart.
                DFLKeyStrokeInfo capture = keys.FindKeyStrokeInfo(Keys.F8, null);
                Assert.NotNull(capture.DesktopObject);
                // Searching on from the first match finds no second holder, so the saved entry and
                // the registered action did not both stay listed.
                Assert.Null(keys.FindKeyStrokeInfo(Keys.F8, capture));
                // Ctrl+Alt+F belongs to an action registered during start that the first run left
                // alone; it too must be held by exactly one entry.
                DFLKeyStrokeInfo fullScreen = keys.FindKeyStrokeInfo(Keys.Control | Keys.Alt | Keys.F, null);
                Assert.NotNull(fullScreen.DesktopObject);
                Assert.Null(keys.FindKeyStrokeInfo(Keys.Control | Keys.Alt | Keys.F, fullScreen));
                CommandAction save;
                CreatePoolWithShortcut(out save);
                // Created again after the restart, Save is given F6 from the saved keys rather
                // than its default.
                Assert.Equal(Keys.F6, save.Key.Key);

                // The reset returns every action to its default key, both the pool's Save and the
                // command registered during start.
                keys.ResetKeysToDefaultState();
                Assert.Equal(Keys.Control | Keys.S, save.Key.Key);
                Assert.Equal(Keys.Control | Keys.Alt | Keys.C, ((CommandAction)capture.DesktopObject).Key.Key);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void AKeyPressedInTheFrameRunsTheActionOfItsShortcut()
        {
            Desktop.ForgetUserData();
            Desktop.Run(AKeyPressedInTheFrameRunsTheActionOfItsShortcutJob);
        }

        private static void AKeyPressedInTheFrameRunsTheActionOfItsShortcutJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                CommandAction save;
                CreatePoolWithShortcut(out save);
                // F6 is set after creation, so the press below must find the action by the user's
                // key and not by its default.
                save.Key.Key = Keys.F6;
                int runs = 0;
                save.Click += delegate { runs++; };
                // Each run of the action raises Click, which this counter records.
                Keyboard.Press(frame, "F6");
                Assert.Equal(1, runs);

                // A disabled action keeps its key but does not run.
                save.Enabled = false;
                Keyboard.Press(frame, "F6");
                Assert.Equal(1, runs);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void TheShortcutsPageGivesTheSelectedActionTheTypedKeysWhenSaved()
        {
            Desktop.ForgetUserData();
            Desktop.Run(TheShortcutsPageGivesTheSelectedActionTheTypedKeysWhenSavedJob);
        }

        private static void TheShortcutsPageGivesTheSelectedActionTheTypedKeysWhenSavedJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                CommandAction save;
                CreatePoolWithShortcut(out save);
                // The page sits in a shown form so its controls exist and have been laid out
                // before their positions are compared below.
                Form host = new Form();
                DFLKeyStrokeControl page = new DFLKeyStrokeControl();
                page.Dock = DockStyle.Fill;
                host.Controls.Add(page);
                host.Show();
                // Load, Save and IsDirty are reached through the IOptionControl interface the page
                // implements.
                IOptionControl option = page;
                option.Load();
                // Controls are found by name, searching nested children too; indexing the first
                // result throws if a name is not there.
                ListBox categories = (ListBox)page.Controls.Find("_categories", true)[0];
                DFLListBox actions = (DFLListBox)page.Controls.Find("_actions", true)[0];
                TextBox newShortcut = (TextBox)page.Controls.Find("_newShortcut", true)[0];
                Button assign = (Button)page.Controls.Find("_assignShortCut", true)[0];
                // Load already selects the first row of the first category, which may be another
                // action (the capture's Ctrl+Alt+C action shares the "-" category), so search on
                // until the save action itself is selected.
                bool found = false;
                for (int i = 0; i < categories.Items.Count && !found; i++)
                {
                    categories.SelectedIndex = i;
                    for (int j = 0; j < actions.Items.Count; j++)
                    {
                        // Each row's Tag holds its action, so the row is matched to Save by
                        // reference; selecting each category in turn fills the list that is
                        // scanned.
                        if (((DFLListBoxItem)actions.Items[j]).Tag == save)
                        {
                            actions.SelectedIndex = j;
                            found = true;
                        }
                    }
                }
                Assert.True(found);
                // The page takes its layout from its resources: the action list and the new-shortcut box lie apart.
                Rectangle actionArea = page.RectangleToClient(actions.RectangleToScreen(actions.ClientRectangle));
                // The rectangle's text is the failure message, so a failing run shows the size it
                // found.
                Assert.True(actionArea.Width > 100 && actionArea.Height > 100, actionArea.ToString());
                Assert.False(actionArea.IntersectsWith(page.RectangleToClient(newShortcut.RectangleToScreen(newShortcut.ClientRectangle))));

                // The user presses F7 in the new-shortcut box and assigns it.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(newShortcut, new object[] { new KeyEventArgs(Keys.F7) });
                Assert.True(assign.Enabled);
                assign.PerformClick();
                Assert.True(option.IsDirty);
                // Assigning only marks the page as changed; the action keeps Ctrl+S until Save.
                Assert.Equal(Keys.Control | Keys.S, save.Key.Key);

                option.Save();
                // Save gives the action F7 and clears the changed flag.
                Assert.Equal(Keys.F7, save.Key.Key);
                Assert.False(option.IsDirty);
                // The dialog loads the page again before each showing; the categories are not listed twice.
                int categoryCount = categories.Items.Count;
                option.Load();
                Assert.Equal(categoryCount, categories.Items.Count);
                host.Dispose();
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void ContextsRegisterWithTheContextManagerWhichSwitchesThem()
        {
            Desktop.ForgetUserData();
            Desktop.Run(ContextsRegisterWithTheContextManagerWhichSwitchesThemJob);
        }

        private static void ContextsRegisterWithTheContextManagerWhichSwitchesThemJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                DesktopObjectPool pool = DesktopObjectPool.NewDesktopObjectPool();
                pool.GUID = PoolGuid;
                // The context is enabled before the pool is created, so the first switch-off below
                // is a real change.
                Context context = pool.NewContext();
                context.Name = "Editing";
                context.GUID = "{7D0B7E55-2A5B-4F4A-9F0A-6C1B2D3E4F50}";
                context.Enabled = true;
                pool.Contexts.Add(context);
                Context created = null;
                IContextManager contexts = frame.ContextManager;
                // Records the context passed with ContextCreated, which is expected when the pool
                // is created.
                contexts.Events.ContextCreated += delegate(object sender, ContextCreatedEventArgs args) { created = args.Context; };
                int stateChanges = 0;
                // Counts state changes so the second switch-off can be shown to change nothing.
                context.ContextStateChanged += delegate { stateChanges++; };

                PoolManager.CreateDesktopObjectPool(pool);
                contexts.ActivateContext(context.GUID, false);
                // The first switch-off must raise at least one change; the second, on an already
                // disabled context, must leave the count where it is.
                int changesWhenSwitchedOff = stateChanges;
                contexts.ActivateContext(context.GUID, false);

                Assert.Same(context, created);
                Assert.False(context.Enabled);
                Assert.True(changesWhenSwitchedOff > 0);
                Assert.Equal(changesWhenSwitchedOff, stateChanges);
                // Passing true switches the context back on.
                contexts.ActivateContext(context.GUID, true);
                Assert.True(context.Enabled);
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }

        [Fact]
        public void ModalFormsShowTheirButtonsInTheRowOrColumnOfTheirStyle()
        {
            Desktop.ForgetUserData();
            Desktop.Run(ModalFormsShowTheirButtonsInTheRowOrColumnOfTheirStyleJob);
        }

        private static void ModalFormsShowTheirButtonsInTheRowOrColumnOfTheirStyleJob()
        {
            ENGFrameWindow frame = Desktop.Start();
            try
            {
                IModalFormManager modalForms = (IModalFormManager)ServiceManager.GetInstance().QueryService(ModalFormManagerService.GUID);
                // Both layout styles go through the same show-and-click steps; only the checks at
                // the end differ by style.
                foreach (ModalDialogLayoutStyle style in new[] { ModalDialogLayoutStyle.Bottom, ModalDialogLayoutStyle.Right })
                {
                    DFLModalForm form = new DFLModalForm();
                    form.ModalDialogButtons = ModalDialogButtons.OkCancel;
                    form.ModalDialogLayoutStyle = style;
                    Form shown = null;
                    Button ok = null;
                    Button cancel = null;
                    // The timer ticks through the message loop this thread keeps running while
                    // Show waits on the modal dialog, so a tick can find the dialog and click OK.
                    Timer timer = new Timer();
                    timer.Interval = 50;
                    timer.Tick += delegate
                    {
                        foreach (Form open in Application.OpenForms)
                        {
                            // The open form is a DFLModalDialogBase built around the DFLModalForm
                            // passed in, so it is found among the open forms rather than by
                            // reference.
                            if (open is DFLModalDialogBase)
                            {
                                // Stopped before the click so the dialog is handled once; the
                                // buttons are taken from its AcceptButton and CancelButton.
                                timer.Stop();
                                shown = open;
                                ok = (Button)open.AcceptButton;
                                cancel = (Button)open.CancelButton;
                                ok.PerformClick();
                                return;
                            }
                        }
                    };
                    timer.Start();

                    DialogResult result = modalForms.Show(form);
                    timer.Dispose();

                    // Clicking OK ends Show with DialogResult.OK.
                    Assert.Equal(DialogResult.OK, result);
                    Assert.Equal("OK", ok.Text);
                    Assert.Equal("Cancel", cancel.Text);
                    // Bottom gives a DFLModalDialogStyleA with the buttons side by side, OK left
                    // of Cancel; Right gives a DFLModalDialogStyleB with both buttons at the same
                    // left edge, stacked in one column.
                    if (style == ModalDialogLayoutStyle.Bottom)
                    {
                        Assert.IsType<DFLModalDialogStyleA>(shown);
                        Assert.Equal(ok.Top, cancel.Top);
                        Assert.True(ok.Left < cancel.Left);
                    }
                    else
                    {
                        Assert.IsType<DFLModalDialogStyleB>(shown);
                        Assert.Equal(ok.Left, cancel.Left);
                    }
                }
            }
            finally
            {
                Desktop.Exit(frame);
            }
        }
    }
}
