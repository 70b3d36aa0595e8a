/*
 * Lets the user view and reassign keyboard shortcuts for the customizable actions held by the
 * keystroke manager service, shown as an options page. Load builds a table from category name to
 * actions out of the manager's keystroke table, records each action's original key and fills the
 * categories list. Picking a category fills the actions list, and picking an action shows its
 * description and current key. A key typed into the new-shortcut box is captured on KeyDown,
 * checked by ToolStripManager and against a reserved-shortcut XML file, and held in that box's Tag
 * until Assign. Assign checks for conflicts and records the key in a dictionary of pending
 * changes, which Save writes onto the actions and persists through the manager. The manager is
 * disabled from construction until Dispose, and a language change marks the lists stale so they
 * are rebuilt the next time visibility changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Samples;
using Callalor.DDP.DesktopFoundationLayer.OptionPages;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.KeyStrokeManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.OptionDialogService;

namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeControl
{
    /// <summary>
    /// Implements the <see cref="IOptionControl"/> and <see cref="IOptionControl2"/> interfaces
    /// for assigning key combinations (KeyStrokes) to commands.
    /// </summary>
    public class DFLKeyStrokeControl : UserControl, IOptionControl2, IOptionControl
    {
        #region IOptionControl2 events

        /// <summary>
        /// Triggered when <see cref="IOptionControl.IsDirty"/> changes.
        /// </summary>
        public event EventHandler dirtyChanged = null;

        /// <summary>
        /// Triggered when <see cref="IOptionControl2.DefaultButton"/> changes.
        /// </summary>
        public event EventHandler defaultButtonChanged = null;

        #endregion

        /// <summary>
        ///  Assigned but modified keystrokes.
        ///  The stored Keyvalues are the modified (not the orginal) ones!
        /// </summary>
        private readonly Dictionary<Callalor.DDP.DesktopObjects.Actions.Action, Keys> _changedActions = new Dictionary<Callalor.DDP.DesktopObjects.Actions.Action, Keys>();

        /// <summary>
        /// The action whose details are shown and that Assign or Remove acts on. It follows the
        /// actions list selection, but the selection handlers briefly point it back at the previous
        /// action when a pending key is assigned on leaving that action.
        /// </summary>
        private Callalor.DDP.DesktopObjects.Actions.Action _currentAction;

        /// <summary>
        /// Assigned but unmodified.
        /// </summary>
        private readonly Dictionary<Callalor.DDP.DesktopObjects.Actions.Action, Keys> _origActions = new Dictionary<Callalor.DDP.DesktopObjects.Actions.Action, Keys>();

        /// <summary>
        /// used for prompting, if a modified shortcut was canceled
        /// </summary>
        private int _prevActionIndex = -1;

        /// <summary>
        /// Holds the action-to-keystroke table that PopulateActionsTable and AssignCurrentShortCut
        /// enumerate and that Save persists through SaveKeyInfo.
        /// </summary>
        private readonly IKeyStrokeManager _keystrokeManager;

        /// <summary>
        /// Maps a category display name to its customizable actions. PopulateActionsTable only
        /// appends, so every caller clears this table first, otherwise actions would be listed
        /// twice.
        /// </summary>
        private readonly Dictionary<string, List<Callalor.DDP.DesktopObjects.Actions.Action>> _categoryTable;

        private Microsoft.Samples.LocalizationFilter _localizationFilter1;

        private readonly System.ComponentModel.Container _components = null;

        /// <summary>
        /// for prompting, if canceled
        /// </summary>
        private int _currentCategoryIndex = -1;

        /// <summary>
        /// needed for ReloadData after the language has been changed.
        /// </summary>
        private bool _languageHasChanged;

        /// <summary>
        /// for KeyConverter
        /// </summary>
        private KeysConverter _keysConverter;

        /// <summary>
        /// The Text To Display in the Clear StrokeField
        /// </summary>
        private System.Windows.Forms.TextBox _newShortcut;

        private Button _removeShortCut;

        /// <summary>
        /// Its Enabled state also means "a typed key is waiting to be assigned": IsDirty,
        /// DefaultButton, Save and both selection handlers read it for that purpose.
        /// </summary>
        private Button _assignShortCut;

        /// <summary>
        /// Contains the Categories of all available Actions.
        /// </summary>
        private ListBox _categories;

        /// <summary>
        /// The TextBox shall display the Description of the selected Action.
        /// </summary>
        private TextBox _lblDescription;

        /// <summary>
        /// Read-only box showing the action's effective key. Its Tag always holds that key as a
        /// Keys value, because Tag is cast to Keys in several places, and its TextChanged handler
        /// decides whether Remove is enabled.
        /// </summary>
        private TextBox _currentShortCut;

        /// <summary>
        /// A ListBoxControl that contains all possible commands with a KeyStroke
        /// </summary>
        private DFLListBox _actions;

        /// <summary>
        /// System shortcuts read from the shortcuts configuration file.
        /// </summary>
        private XmlDocument _xmlShortcuts;

        private SplitContainer _splitContainer;
        private Label _labelCategories;
        private Label _labelDescription;
        private Label _labelActions;
        private Label _labelShortcut;
        private Label _labelNewShortcut;
        private Button _overviewButton;

        /// <summary>
        /// Created lazily by the first call to IsSystemShortcut or DisplayMessageBox and then
        /// reused. It supplies the localized reserved-shortcut texts and the message box title and
        /// default text.
        /// </summary>
        private System.Resources.ResourceManager _resourcesManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="DFLKeyStrokeControl"/> class.
        /// </summary>
        public DFLKeyStrokeControl()
        {
            // Must run first, because the lines below attach handlers to controls that
            // InitializeComponent creates.
            InitializeComponent();

            // Turns Keys values into display text in ConvertToString and parses key text in
            // GetShortcutToken.
            _keysConverter = TypeDescriptor.GetConverter(typeof(Keys)) as KeysConverter;
            // Marks F1 help requests from the input box as handled, so pressing F1 there opens no
            // help.
            _newShortcut.HelpRequested += new HelpEventHandler(NewShortcut_HelpRequested);

            _categoryTable = new Dictionary<string, List<Callalor.DDP.DesktopObjects.Actions.Action>>();
            // There is no null check: the next line needs the query to return an
            // IKeyStrokeManager, or construction throws.
            _keystrokeManager = ServiceManager.GetInstance().QueryService(KeyStrokeManagerService.GUID) as IKeyStrokeManager;
            // Switched off here and switched back on in Dispose, so these two calls bracket the
            // control's lifetime.
            _keystrokeManager.Enabled = false;

            _categories.SelectedIndexChanged += CategoriesSelectedIndexChangedEventHandler;
            _actions.SelectedIndexChanged += SelectedIndexChangedEventHandler;

            // KeyDown captures the whole key combination, and KeyPress swallows the typed
            // character, so the input box only ever shows text that the code sets.
            _newShortcut.KeyDown += NewShortCutKeyDownEventHandler;
            _newShortcut.KeyPress += NewShortCutKeyPressEventHandler;
            _currentShortCut.TextChanged += CurrentShortCutTextChanged;
            // Leaving the control with a typed but unassigned key raises DirtyChanged, because
            // IsDirty counts that key.
            Leave += DflKeyStrokeControlLeave;

            // The designer leaves Assign enabled, so this call really disables it and raises
            // DefaultButtonChanged once.
            ChangeAssignShortCutButton(false);

            // The categories list is filled by Load, so it is usually empty at this point. Setting
            // SelectedIndex to 0 on an empty list would throw.
            if (_categories.Items.Count > 0)
            {
                _categories.SelectedIndex = 0;
            }
        }

        #region windows generated

        /// <summary>
        /// Required designer method. Do not use the code editor to modify this method.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DFLKeyStrokeControl));
            _splitContainer = new SplitContainer();
            _labelCategories = new Label();
            _categories = new ListBox();
            _labelActions = new Label();
            _actions = new DFLListBox();
            _newShortcut = new TextBox();
            _removeShortCut = new Button();
            _assignShortCut = new Button();
            _localizationFilter1 = new LocalizationFilter();
            _lblDescription = new TextBox();
            _currentShortCut = new TextBox();
            _labelDescription = new Label();
            _labelShortcut = new Label();
            _labelNewShortcut = new Label();
            _overviewButton = new Button();
            _splitContainer.Panel1.SuspendLayout();
            _splitContainer.Panel2.SuspendLayout();
            _splitContainer.SuspendLayout();
            SuspendLayout();
            // 
            // _splitContainer
            // 
            _splitContainer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            resources.ApplyResources(_splitContainer, "_splitContainer");
            _splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            _splitContainer.Panel1.Controls.Add(_labelCategories);
            _splitContainer.Panel1.Controls.Add(_categories);
            // 
            // _splitContainer.Panel2
            // 
            _splitContainer.Panel2.Controls.Add(_labelActions);
            _splitContainer.Panel2.Controls.Add(_actions);
            _splitContainer.SplitterDistance = 150;
            _splitContainer.SplitterWidth = 1;
            _splitContainer.TabIndex = 3;
            // 
            // _labelCategories
            // 
            _labelCategories.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _labelCategories.AutoSize = true;
            resources.ApplyResources(_labelCategories, "_labelCategories");
            _labelCategories.Margin = new Padding(3);
            _labelCategories.Name = "_labelCategories";
            _labelCategories.TabIndex = 19;
            // 
            // _categories
            // 
            _categories.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _categories.HorizontalScrollbar = true;
            _categories.IntegralHeight = false;
            resources.ApplyResources(_categories, "_categories");
            _categories.Name = "_categories";
            _categories.Sorted = true;
            _categories.TabIndex = 5;
            // 
            // _labelActions
            // 
            _labelActions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _labelActions.AutoSize = true;
            resources.ApplyResources(_labelActions, "_labelActions");
            _labelActions.Margin = new Padding(3);
            _labelActions.Name = "_labelActions";
            _labelActions.TabIndex = 7;
            // 
            // _actions
            // 
            _actions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _actions.BackColor = SystemColors.Control;
            _actions.DrawMode = DrawMode.OwnerDrawFixed;
            _actions.FormattingEnabled = true;
            _actions.HorizontalScrollbar = true;
            _actions.IntegralHeight = false;
            _actions.ItemHeight = 23;
            resources.ApplyResources(_actions, "_actions");
            _actions.Name = "_actions";
            _actions.TabIndex = 6;
            // 
            // _newShortcut
            // 
            _newShortcut.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            resources.ApplyResources(_newShortcut, "_newShortcut");
            _newShortcut.Name = "_newShortcut";
            _newShortcut.TabIndex = 7;
            // 
            // _removeShortCut
            // 
            _removeShortCut.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _removeShortCut.Enabled = false;
            _removeShortCut.FlatStyle = FlatStyle.System;
            resources.ApplyResources(_removeShortCut, "_removeShortCut");
            _removeShortCut.Name = "_removeShortCut";
            _removeShortCut.TabIndex = 8;
            _removeShortCut.Click += RemoveShortCutClickEventHandler;
            // 
            // _assignShortCut
            // 
            _assignShortCut.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _assignShortCut.FlatStyle = FlatStyle.System;
            resources.ApplyResources(_assignShortCut, "_assignShortCut");
            _assignShortCut.Name = "_assignShortCut";
            _assignShortCut.TabIndex = 9;
            _assignShortCut.Click += assignShortCutClickEventHandler;
            // 
            // _lblDescription
            // 
            _lblDescription.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            resources.ApplyResources(_lblDescription, "_lblDescription");
            _lblDescription.Name = "_lblDescription";
            _lblDescription.ReadOnly = true;
            _lblDescription.TabIndex = 14;
            _lblDescription.TabStop = false;
            // 
            // _currentShortCut
            // 
            _currentShortCut.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            resources.ApplyResources(_currentShortCut, "_currentShortCut");
            _currentShortCut.Name = "_currentShortCut";
            _currentShortCut.ReadOnly = true;
            _currentShortCut.TabIndex = 15;
            _currentShortCut.TabStop = false;
            _currentShortCut.Tag = Keys.None;
            // 
            // _labelDescription
            // 
            _labelDescription.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _labelDescription.AutoSize = true;
            resources.ApplyResources(_labelDescription, "_labelDescription");
            _labelDescription.Margin = new Padding(3);
            _labelDescription.Name = "_labelDescription";
            _labelDescription.TabIndex = 24;
            // 
            // _labelShortcut
            // 
            _labelShortcut.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _labelShortcut.AutoSize = true;
            resources.ApplyResources(_labelShortcut, "_labelShortcut");
            _labelShortcut.Margin = new Padding(3);
            _labelShortcut.Name = "_labelShortcut";
            _labelShortcut.TabIndex = 25;
            // 
            // _labelNewShortcut
            // 
            _labelNewShortcut.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _labelNewShortcut.AutoSize = true;
            resources.ApplyResources(_labelNewShortcut, "_labelNewShortcut");
            _labelNewShortcut.Name = "_labelNewShortcut";
            _labelNewShortcut.TabIndex = 26;
            // 
            // _overviewButton
            // 
            _overviewButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            resources.ApplyResources(_overviewButton, "_overviewButton");
            _overviewButton.Name = "_overviewButton";
            _overviewButton.TabIndex = 28;
            _overviewButton.UseVisualStyleBackColor = true;
            _overviewButton.Click += new EventHandler(_overviewButton_Click);
            // 
            // DFLKeyStrokeControl
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(_overviewButton);
            Controls.Add(_labelNewShortcut);
            Controls.Add(_labelShortcut);
            Controls.Add(_labelDescription);
            Controls.Add(_splitContainer);
            Controls.Add(_currentShortCut);
            Controls.Add(_lblDescription);
            Controls.Add(_newShortcut);
            Controls.Add(_removeShortCut);
            Controls.Add(_assignShortCut);
            MinimumSize = new System.Drawing.Size(314, 356);
            Name = "DFLKeyStrokeControl";
            resources.ApplyResources(this, "$this");
            _splitContainer.Panel1.ResumeLayout(false);
            _splitContainer.Panel1.PerformLayout();
            _splitContainer.Panel2.ResumeLayout(false);
            _splitContainer.Panel2.PerformLayout();
            _splitContainer.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        /// <summary>
        /// Reload the curretly available Keystrokes
        /// </summary>
        internal void ReloadControlData()
        {
            // Refreshes only the details pane from the current selection, leaving both lists as
            // they are. Suspending layout until ResumeLayout(true) gives one layout pass for all
            // the text updates.
            SuspendLayout();
            if (_actions.SelectedItems.Count > 0)
            {
                // Only the first selected item is used.
                _currentAction = ((DFLListBoxItem)_actions.SelectedItems[0]).Tag as Callalor.DDP.DesktopObjects.Actions.Action;
                if (_currentAction != null)
                {
                    _lblDescription.Text = _currentAction.Description.Text;
                    // A pending change takes priority over the key stored on the action, so the
                    // pane shows what Save would write. IsSubclassOf below matches derived types
                    // only, not KeyStrokedAction itself.
                    if (_changedActions.ContainsKey(_currentAction))
                    {
                        _currentShortCut.Tag = _changedActions[_currentAction];
                        _currentShortCut.Text = ConvertToString(_changedActions[_currentAction]);
                    }
                    else if (_currentAction.GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction)))
                    {
                        _currentShortCut.Tag = ((Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction)_currentAction).Key.Key;
                        _currentShortCut.Text = ConvertToString(((Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction)_currentAction).Key.Key);
                    }

                    _newShortcut.Enabled = true;
                    _newShortcut.Text = string.Empty;
                    ChangeAssignShortCutButton(false);
                }
                // Remembers the row so SelectedIndexChangedEventHandler can tell when the user
                // moves away while a typed key is still unassigned.
                _prevActionIndex = _actions.SelectedIndices[0];
            }
            else
            {
                // With no selection the pane is cleared, and Tag goes back to Keys.None so later
                // casts of Tag to Keys still succeed.
                _currentAction = null;
                _lblDescription.Text = string.Empty;
                _currentShortCut.Text = string.Empty;
                _currentShortCut.Tag = Keys.None;
                _newShortcut.Text = string.Empty;
                ChangeAssignShortCutButton(false);
            }
            ResumeLayout(true);
        }

        /// <summary>
        /// Key: modified Action, Value: modified Keystroke.
        /// </summary>
        internal Dictionary<Callalor.DDP.DesktopObjects.Actions.Action, Keys> ChangedActions
        {
            get
            {
                // Returns the live dictionary, so callers that change it change the set of edits
                // Save will apply.
                return _changedActions;
            }
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        /// <param name="disposing">False if called from a finalizer, true in all other cases.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Restores the manager that the constructor disabled. This happens only on
                // explicit disposal, not on a finalizer call.
                _keystrokeManager.Enabled = true;
                if (_components != null)
                {
                    _components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Store the orginal KeyStrokeValues.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="origData"></param>
        private void AddToOrigActions(Callalor.DDP.DesktopObjects.Actions.Action action, Keys origData)
        {
            // Works as an insert-or-update, so reloading or saving again overwrites an entry
            // instead of throwing on a duplicate key.
            if (_origActions.ContainsKey(action))
            {
                _origActions[action] = origData;
            }
            else
            {
                _origActions.Add(action, origData);
            }
        }

        /// <summary>
        /// Adds category names in table order, skipping null names. The list box is Sorted, so the
        /// names display alphabetically anyway.
        /// </summary>
        private void ListCategories()
        {
            foreach (var item in _categoryTable)
            {
                var categoryName = item.Key;
                if (categoryName != null)
                {
                    _categories.Items.Add(categoryName);
                }
            }
            // Requires at least one category: on an empty list this assignment throws. Otherwise
            // it raises SelectedIndexChanged on the categories list.
            _categories.SelectedIndex = 0;
        }

        /// <summary>
        /// Keeps only non-null actions with IsCustomizable set, groups them under GetCategoryName,
        /// and records the original key of each action whose table value is a KeyStroke. Only
        /// _origActions is cleared here, because pending edits are keyed by the same Action objects
        /// and may need to survive a rebuild.
        /// </summary>
        private void PopulateActionsTable()
        {
            _origActions.Clear();
            foreach (DictionaryEntry pair in _keystrokeManager.KeyStrokes)
            {
                Callalor.DDP.DesktopObjects.Actions.Action action = pair.Key as Callalor.DDP.DesktopObjects.Actions.Action;

                if (action != null && action.IsCustomizable)
                {
                    string categoryName = GetCategoryName(action);

                    List<Callalor.DDP.DesktopObjects.Actions.Action> actionList;
                    if (!_categoryTable.ContainsKey(categoryName))
                    {
                        actionList = new List<Callalor.DDP.DesktopObjects.Actions.Action>();
                        _categoryTable.Add(categoryName, actionList);
                    }
                    else
                    {
                        actionList = _categoryTable[categoryName];
                    }

                    if (actionList != null)
                    {
                        actionList.Add(action);
                    }

                    // An action whose value is not a KeyStroke is still listed but gets no
                    // original entry, so any key assigned to it is always recorded as a pending
                    // change.
                    Callalor.DDP.DesktopObjects.Actions.KeyStroke key = pair.Value as Callalor.DDP.DesktopObjects.Actions.KeyStroke;
                    if (key != null)
                    {
                        AddToOrigActions(action, key.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the actions list for one category, sorted and with icons, then selects row
        /// selIdx. The dictionary indexer throws KeyNotFoundException for a name not in the table.
        /// </summary>
        private void ListActions(string categoryName, int selIdx)
        {
            bool heightDefined = false;
            List<Callalor.DDP.DesktopObjects.Actions.Action> actions = _categoryTable[categoryName];
            ArrayList actionItemList = new ArrayList();
            _actions.Items.Clear();

            int maxTextWidth = 0;

            if (actions != null)
            {
                var graphics = _actions.CreateGraphics();
                for (int i = 0; i < actions.Count; ++i)
                {
                    Callalor.DDP.DesktopObjects.Actions.Action action = actions[i];
                    DFLListBoxItem item = new DFLListBoxItem();
                    // Tag carries the Action, so the selection handlers can get from a list item
                    // back to its action.
                    item.Tag = action;

                    if (action != null)
                    {
                        item.Text = StripAmpersands(action.Text.Text);

                        if (action.Icon.Icon != null)
                        {
                            // Asks the icon for its 16x16 size. The first icon's height then sets
                            // ImageHeight for every row.
                            Icon icon = new Icon(action.Icon.Icon, 16, 16);
                            Bitmap bitMap = icon.ToBitmap();
                            bitMap.MakeTransparent();
                            item.Image = bitMap;
                            if (!heightDefined)
                            {
                                _actions.ImageHeight = icon.Height;
                                heightDefined = true;
                            }
                        }

                        // Row width is the measured text plus 16 and 12 pixels, so text measuring
                        // 100 px gives 128. The widest row becomes HorizontalExtent, and the list
                        // scrolls sideways when it is narrower than that.
                        int actionTextWidth = (int)graphics.MeasureString(item.Text, _actions.Font).Width + 16 + 12;
                        if (actionTextWidth > maxTextWidth)
                        {
                            maxTextWidth = actionTextWidth;
                        }
                    }
                    actionItemList.Add(item);
                }
            }

            // Sorting uses the items' own comparison and happens before insertion, so selIdx
            // refers to a position in the sorted order.
            actionItemList.Sort();
            _actions.Items.AddRange(actionItemList.ToArray());
            _actions.HorizontalExtent = maxTextWidth;
            // Setting the selection raises SelectedIndexChanged, which fills the details pane for
            // that row.
            _actions.SelectedIndex = selIdx;

            _actions.Select();
            _actions.Focus();
        }

        /// <summary>
        /// Actions without a category reference are grouped under "-". FormatMessageBoxLine uses
        /// the same marker.
        /// </summary>
        internal static string GetCategoryName(Callalor.DDP.DesktopObjects.Actions.Action action)
        {
            string categoryName = action.ActionCategory.Reference != null ? action.ActionCategory.Reference.DisplayText.Text : "-";
            return categoryName;
        }

        /// <summary>
        /// Reads the key stored on the action, not a pending one. ToggleStateAction subclasses are
        /// read directly, and anything else is cast to CommandAction, so an action of any other
        /// type makes this throw. A stored F1 key blocks both Assign and Remove for that action.
        /// </summary>
        private bool CannotRemoveShortCut()
        {
            //get key
            Keys key = _currentAction.GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.ToggleStateAction))
                           ? ((Callalor.DDP.DesktopObjects.Actions.ToggleStateAction)_currentAction).Key.Key
                           : ((Callalor.DDP.DesktopObjects.Actions.CommandAction)_currentAction).Key.Key;

            //check, not possible for F1!
            if (key == Keys.F1)
            {
                // The frame manager's title is used when the service is available, otherwise the
                // title stays empty.
                var desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
                string messageBoxTitle = string.Empty;
                if (desktopFrameManager != null)
                {
                    messageBoxTitle = desktopFrameManager.MessageBoxTitle;
                }

                ResourceManager customResourceManager = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", GetType().Assembly);
                MessageBox.Show(customResourceManager.GetString("CannotRemoveF1", System.Globalization.CultureInfo.CurrentUICulture), messageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only when the user object under that key is the string "1". Null or non-string
        /// values give false.
        /// </summary>
        private static bool IsIndralogic2Action(DesktopObject action)
        {
            bool result = false;
            string isIndralogic2Sting = action.UserObjects["Indralogic2"] as string;
            if (!string.IsNullOrEmpty(isIndralogic2Sting) && 0 == isIndralogic2Sting.CompareTo("1"))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Scans every entry in the manager's table, including non-customizable actions, for one
        /// whose effective key (a pending key overrides the stored one) equals the typed key.
        /// Conflicts that are soft and involve only Indralogic2 actions may be accepted by the
        /// user; any other conflict refuses the assignment. Without conflicts, the key is recorded
        /// as pending, or the pending entry is removed if the key equals the original.
        /// </summary>
        private void AssignCurrentShortCut()
        {
            if (null == _currentAction)
            {
                return;
            }

            if (CannotRemoveShortCut())
            {
                return;
            }

            List<Callalor.DDP.DesktopObjects.Actions.Action> contextItems = new List<Callalor.DDP.DesktopObjects.Actions.Action>();
            List<Callalor.DDP.DesktopObjects.Actions.Action> indralogic2Items = new List<Callalor.DDP.DesktopObjects.Actions.Action>();

            foreach (DictionaryEntry entry in _keystrokeManager.KeyStrokes)
            {
                Callalor.DDP.DesktopObjects.Actions.KeyStroke keyStroke = entry.Value as Callalor.DDP.DesktopObjects.Actions.KeyStroke;

                if (keyStroke != null)
                {
                    Callalor.DDP.DesktopObjects.Actions.Action actionInList = entry.Key as Callalor.DDP.DesktopObjects.Actions.Action;

                    if (actionInList != null)
                    {
                        Keys keyStrokeValue = keyStroke.Key;

                        if (_changedActions.ContainsKey(actionInList))
                        {
                            keyStrokeValue = _changedActions[actionInList];
                        }
                        // Needs the input box Tag to hold a Keys value. The callers only get here
                        // while Assign is enabled, which KeyDown allows only after storing a key
                        // there.
                        if (keyStrokeValue == (Keys)_newShortcut.Tag)
                        {
                            // When both actions are Indralogic2 actions, the clash goes into the
                            // soft list the user may override.
                            if (IsIndralogic2Action(_currentAction) && IsIndralogic2Action(actionInList))
                            {
                                indralogic2Items.Add(actionInList);
                            }
                            else
                            {
                                Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction currentKeyStrokedAction =
                                    _currentAction as Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction;

                                // A non-Indralogic2 current action with a context conflicts only
                                // with actions in the same context. For example, two actions in
                                // different contexts may both hold Ctrl+J. In every other case,
                                // including an Indralogic2 action clashing with an ordinary one,
                                // any match is a hard conflict.
                                if (!IsIndralogic2Action(_currentAction) && currentKeyStrokedAction != null && currentKeyStrokedAction.KeyStrokeContext.Reference != null)
                                {
                                    if (CheckForSameContext(currentKeyStrokedAction, actionInList))
                                    {
                                        contextItems.Add(actionInList);
                                    }
                                }
                                else
                                {
                                    contextItems.Add(actionInList);
                                } 
                            }
                        }
                    }
                }
            }

            // Only soft conflicts: answering Yes falls through and assigns the key, so the other
            // actions keep it as well and share it.
            if (IsIndralogic2Action(_currentAction) && indralogic2Items.Count > 0 && contextItems.Count == 0)
            {
                StringBuilder message = new StringBuilder();
                message.AppendLine(OptionPagesResources.ShortcutUsedFor);
                message.AppendLine();
                foreach (var action in indralogic2Items)
                {
                    FormatMessageBoxLine(message, action);
                }
                message.AppendLine();
                message.AppendLine(OptionPagesResources.SeeAlso);
                message.AppendLine(OptionPagesResources.Indralogic2AssignAnyway);

                if (MessageBox.Show(this, message.ToString(), OptionPagesResources.AssignShortCutTitle, MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    _newShortcut.Text = string.Empty;
                    ChangeAssignShortCutButton(false);
                    _newShortcut.Focus();
                    return;
                }
            }
            else if (indralogic2Items.Count > 0 || contextItems.Count > 0)
            {
                // Any hard conflict refuses the assignment, listing the soft and hard conflicts
                // together, and clears the typed key.
                StringBuilder message = new StringBuilder();
                message.AppendLine(OptionPagesResources.ShortcutAssigmentNotPossible);
                message.AppendLine(OptionPagesResources.ShortcutUsedFor);
                message.AppendLine();

                foreach (var action in indralogic2Items)
                {
                    FormatMessageBoxLine(message, action);
                }

                foreach (var action in contextItems)
                {
                    FormatMessageBoxLine(message, action);
                }

                message.AppendLine();
                message.AppendLine(OptionPagesResources.SeeAlso);
                MessageBox.Show(this, message.ToString(), OptionPagesResources.AssignShortCutTitle, MessageBoxButtons.OK);

                _newShortcut.Text = string.Empty;
                ChangeAssignShortCutButton(false);
                _newShortcut.Focus();
                return;
            }

            // The entry is removed before being re-added because Dictionary.Add throws on a
            // duplicate key.
            if (_changedActions.ContainsKey(_currentAction))
            {
                _changedActions.Remove(_currentAction);
            }
            Keys newShortcut = (Keys)_newShortcut.Tag;
            // Tag is set before Text changes below, because the TextChanged handler reads this Tag
            // to decide whether Remove is enabled.
            _currentShortCut.Tag = newShortcut;
            //handle refill
            if (_origActions.ContainsKey(_currentAction))
            {
                Keys origKeyStroke = _origActions[_currentAction];
                if (origKeyStroke == newShortcut)
                {
                    // Going back to the original key leaves no pending entry, so the action no
                    // longer counts as dirty. For example, original Ctrl+K, assign Ctrl+J, then
                    // Ctrl+K again: no entry remains.
                    _changedActions.Remove(_currentAction);
                }
                else
                {
                    _changedActions.Add(_currentAction, (Keys)_newShortcut.Tag);
                }
            }
            else
            {
                // An action with no original record always gets a pending entry.
                _changedActions.Add(_currentAction, (Keys)_newShortcut.Tag);
            }
            _currentShortCut.Text = ConvertToString((Keys)_newShortcut.Tag);
            _currentShortCut.Tag = _newShortcut.Tag;

            // Clearing the input and disabling Assign leaves IsDirty depending only on the pending
            // dictionary.
            _newShortcut.Text = string.Empty;
            ChangeAssignShortCutButton(false);
            OnIsDirtyChanged();
        }

        /// <summary>
        /// Formats one conflict line as "&lt; category &gt;---&lt; text &gt;", using "-" for a
        /// missing or empty category. For example, category Edit with text "&amp;Copy" gives "&lt;
        /// Edit &gt;---&lt; Copy &gt;".
        /// </summary>
        private static void FormatMessageBoxLine(StringBuilder message, Callalor.DDP.DesktopObjects.Actions.Action action)
        {
            StringBuilder line = new StringBuilder("< ");
            if (action.ActionCategory.Reference != null)
            {
                if (!string.IsNullOrEmpty(action.ActionCategory.Reference.DisplayText.Text))
                {
                    line.Append(action.ActionCategory.Reference.DisplayText.Text);
                }
                else
                {
                    line.Append("-");
                }
            }
            else
            {
                line.Append("-");
            }
            line.Append(" >");
            line.Append("---");
            line.Append("< ");
            line.Append(StripAmpersands(action.Text.Text));
            line.Append(" >");

            message.AppendLine(line.ToString());
        }

        /// <summary>
        /// After confirmation, the action's pending entry is dropped. A Keys.None entry is recorded
        /// only if the original key was something else, so Save clears it. If there was no original
        /// key or no original record, nothing stays pending.
        /// </summary>
        private void RemoveShortCutClickEventHandler(object sender, EventArgs args)
        {
            if (null == _currentAction)
            {
                return;
            }

            if (CannotRemoveShortCut())
            {
                return;
            }

            ResourceManager customResourceManager = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", GetType().Assembly);
            string message = customResourceManager.GetString("RemoveShortCut", System.Globalization.CultureInfo.CurrentUICulture);
            string title = customResourceManager.GetString("RemoveShortCutTitle", System.Globalization.CultureInfo.CurrentUICulture);

            if (DialogResult.Yes == MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                if (_changedActions.ContainsKey(_currentAction))
                {
                    _changedActions.Remove(_currentAction);
                }

                if (_origActions.ContainsKey(_currentAction))
                {
                    Keys origKeyStroke = _origActions[_currentAction];
                    if (origKeyStroke != Keys.None)
                    {
                        _changedActions.Add(_currentAction, Keys.None);
                    }
                }

                // ConvertToString gives empty text for Keys.None, so the TextChanged handler then
                // disables Remove.
                _currentShortCut.Text = ConvertToString(Keys.None);
                _currentShortCut.Tag = Keys.None;

                OnIsDirtyChanged();
            }
        }

        private void assignShortCutClickEventHandler(object sender, EventArgs args)
        {
            AssignCurrentShortCut();
        }

        private void CategoriesSelectedIndexChangedEventHandler(object sender, EventArgs args)
        {
            // Moving to another category while a typed key is unassigned prompts the user.
            // Answering Yes assigns the key to the previously selected action.
            if (_assignShortCut.Enabled && 0 < _newShortcut.Text.Length && _currentCategoryIndex != _categories.SelectedIndices[0])
            {
                ResourceManager customResourceManager = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", GetType().Assembly);
                string message = customResourceManager.GetString("ShortcutNotAssigned", System.Globalization.CultureInfo.CurrentUICulture);
                string title = customResourceManager.GetString("ShortcutNotAssignedTitle", System.Globalization.CultureInfo.CurrentUICulture);

                if (DialogResult.Yes == MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                {
                    //revert selection
                    _currentAction = ((DFLListBoxItem)_actions.Items[_prevActionIndex]).Tag as Callalor.DDP.DesktopObjects.Actions.Action;
                    // At this point the actions list still holds the old category's rows, so
                    // _prevActionIndex still points at the right item. ListActions below replaces
                    // those rows.
                    AssignCurrentShortCut();
                }
            }

            if (_categories.SelectedItems.Count > 0)
            {
                // Reset, so the first selection in the new list is not taken for a move away from
                // an action with a pending key.
                _prevActionIndex = -1;
                // Reselecting the same category keeps the current list and selection.
                if (_categories.SelectedIndices[0] != _currentCategoryIndex)
                {
                    ListActions(_categories.SelectedItem.ToString(), 0);
                    _currentCategoryIndex = _categories.SelectedIndex;
                    // ListActions moves focus to the actions list, so focus is handed back to the
                    // categories list.
                    _categories.Focus();
                }
            }
            else
            {
                // No category is selected: the actions list is emptied and key input is disabled.
                if (_actions.SelectedItems.Count > 0)
                {
                    ((DFLListBoxItem)_actions.SelectedItems[0]).Selected = false;
                }

                _currentCategoryIndex = -1;
                _actions.Items.Clear();
                ChangeAssignShortCutButton(false);
                _newShortcut.Enabled = false;
            }
        }

        internal void SelectedIndexChangedEventHandler(object sender, EventArgs args)
        {
            if (_actions.SelectedItems.Count > 0)
            {
                _currentAction = ((DFLListBoxItem)_actions.SelectedItems[0]).Tag as Callalor.DDP.DesktopObjects.Actions.Action;

                // A prompt appears only when there was a previous row, a typed key is waiting and
                // the row really changed. Answering No falls through, and the typed key is
                // discarded when the new row is shown.
                if ((-1 != _prevActionIndex &&
                    _assignShortCut.Enabled && 0 < _newShortcut.Text.Length && _prevActionIndex != _actions.SelectedIndices[0]))
                {
                    ResourceManager customResourceManager = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", GetType().Assembly);
                    string message = customResourceManager.GetString("ShortcutNotAssigned", System.Globalization.CultureInfo.CurrentUICulture);
                    string title = customResourceManager.GetString("ShortcutNotAssignedTitle", System.Globalization.CultureInfo.CurrentUICulture);

                    if (DialogResult.Yes == MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        // The new row is deselected while the previous action becomes current and
                        // receives the key from the input box Tag. The new row is then reselected,
                        // so this handler runs again and shows its details with no pending input
                        // left.
                        int currentPos = _actions.SelectedIndex;
                        _actions.SetSelected(currentPos, false);
                        _currentAction = ((DFLListBoxItem)_actions.Items[_prevActionIndex]).Tag as Callalor.DDP.DesktopObjects.Actions.Action;
                        AssignCurrentShortCut();
                        _actions.SetSelected(currentPos, true);
                        return;
                    }
                }

                // The pane is redrawn only when the row changed or there was no previous row, so
                // reselecting the same row keeps the typed input.
                if (_prevActionIndex != _actions.SelectedIndices[0] || -1 == _prevActionIndex)
                {
                    if (_currentAction != null)
                    {
                        _lblDescription.Text = _currentAction.Description.Text;
                        if (_changedActions.ContainsKey(_currentAction))
                        {
                            _currentShortCut.Tag = _changedActions[_currentAction];
                            _currentShortCut.Text = ConvertToString(_changedActions[_currentAction]);
                        }
                        else if (_currentAction.GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction)))
                        {
                            _currentShortCut.Tag = ((Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction)_currentAction).Key.Key;
                            _currentShortCut.Text = ConvertToString(((Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction)_currentAction).Key.Key);
                        }                      
                    }

                    // Actions whose stored key is Ctrl+C, Ctrl+X or Ctrl+V cannot be edited.
                    if (!IsCutCopyPasteShortcut())
                    {
                        _newShortcut.Enabled = true;
                        _newShortcut.Text = string.Empty;
                        ChangeAssignShortCutButton(false);
                    }
                    else
                    {
                        _newShortcut.Enabled = false;
                        _newShortcut.Text = string.Empty;
                        ChangeAssignShortCutButton(false);
                        // Disabled after the text update above, because setting that text runs
                        // CurrentShortCutTextChanged, which may have enabled Remove.
                        _removeShortCut.Enabled = false;
                    }
                }

                _prevActionIndex = _actions.SelectedIndices[0];
            }
            else
            {
                _currentAction = null;
                _lblDescription.Text = string.Empty;
                _currentShortCut.Text = string.Empty;
                _currentShortCut.Tag = Keys.None;
                _newShortcut.Text = string.Empty;

                ChangeAssignShortCutButton(false);
            }
        }

        private bool IsCutCopyPasteShortcut()
        {
            if (_currentAction.GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction)))
            {
                Keys actionKey = ((KeyStrokedAction)_currentAction).Key.Key;

                if (actionKey == (Keys.Control | Keys.C) ||
                    actionKey == (Keys.Control | Keys.X) ||
                    actionKey == (Keys.Control | Keys.V))
                {
                    return true;
                }
            }
            return false;
        }

        private void DflKeyStrokeControlLeave(object sender, EventArgs e)
        {
            // IsDirty also counts a typed but unassigned key, so listeners are told when focus
            // leaves with one waiting.
            if (0 < _newShortcut.Text.Length)
            {
                OnIsDirtyChanged();
            }
        }

        private void CurrentShortCutTextChanged(object sender, EventArgs e)
        {
            // The key is wrapped only to match IsSystemShortcut's parameter type, and KeyData then
            // equals the key itself.
            KeyEventArgs dummyEvent = new KeyEventArgs((Keys)_currentShortCut.Tag);

            // Remove is enabled only when a key is shown, ToolStripManager accepts it as a
            // shortcut, and the shortcut file does not reserve it.
            if (0 < _currentShortCut.Text.Length && ToolStripManager.IsValidShortcut(dummyEvent.KeyData) && string.IsNullOrEmpty(IsSystemShortcut(dummyEvent)))
            {
                _removeShortCut.Enabled = true;
            }
            else
            {
                _removeShortCut.Enabled = false;
            }
        }

        private static void NewShortCutKeyPressEventHandler(object sender, KeyPressEventArgs args)
        {
            // Swallowing every character keeps typed letters out of the box.
            args.Handled = true;
        }

        private void NewShortCutKeyDownEventHandler(object sender, KeyEventArgs args)
        {
            if (_currentAction != null)
            {
                // Delete clears a typed key instead of being captured. With an empty box it goes
                // through the normal capture below.
                if (0 < _newShortcut.Text.Length && Keys.Delete == args.KeyCode)
                {
                    _newShortcut.Text = string.Empty;
                    _newShortcut.Tag = Keys.None;
                    ChangeAssignShortCutButton(false);
                    args.Handled = true;

                    return;
                }

                // Bare Alt (Keys.Menu), Ctrl and Shift presses are ignored, so the user can hold
                // modifiers before pressing the final key.
                if (0 != args.KeyValue && Keys.Menu != args.KeyCode && Keys.ControlKey != args.KeyCode && Keys.ShiftKey != args.KeyCode)
                {
                    // The previous typed key is discarded first, so a rejected press leaves the
                    // box empty and Assign disabled.
                    _newShortcut.Text = string.Empty;
                    _newShortcut.Tag = Keys.None;
                    ChangeAssignShortCutButton(false);

                    // If the current key is reserved in the shortcut file, no new key is accepted
                    // for this action.
                    if (!string.IsNullOrEmpty(IsSystemShortcut(new KeyEventArgs((Keys)_currentShortCut.Tag))))
                    {
                        // system shortcuts aren't allowed to change
                        return;
                    }
                    if (!ToolStripManager.IsValidShortcut(args.KeyData))
                    {
                        DisplayMessageBox(string.Empty);
                        return;
                    }

                    // Pressing the action's current combination is ignored without a message. The
                    // comparison uses display text.
                    if (ConvertToString(args.KeyData).CompareTo(_currentShortCut.Text) != 0)
                    {
                        string isSystemShortcutFeedback = IsSystemShortcut(args);
                        if (string.IsNullOrEmpty(isSystemShortcutFeedback))
                        {
                            _newShortcut.Text = ConvertToString(args.KeyData);
                            _newShortcut.Tag = args.KeyData;
                            ChangeAssignShortCutButton(true);
                        }
                        else
                        {
                            DisplayMessageBox(isSystemShortcutFeedback);
                        }
                    }
                }
            }
            args.Handled = true;
        }

        private string IsSystemShortcut(KeyEventArgs args)
        {
            FileInfo fi = null;
            string notAllowedMessage = null;

            // The shortcut file is loaded once and cached for all later calls.
            if (_xmlShortcuts == null)
            {
                // get Config folder path
                IConfigurationFileManager configFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
                if (configFileManager == null)
                {
                    throw new DDPApplicationException("IConfigurationFileManager not available !");
                }
                IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
                if (desktopFrameManager == null)
                {
                    throw new System.NotImplementedException("IDesktopFrameManager not available !");
                }
                string path = string.Empty;
                // The default configuration uses DDP.Shortcuts.xml. A file named from ShortName,
                // for example ShortName Abc giving DDP.AbcShortcuts.xml, replaces it when present.
                // When the default configuration is inactive, that file is always chosen, even if
                // missing.
                if (desktopFrameManager.DesktopImplementation.IsDefaultConfigurationActive)
                {
                    path = Path.Combine(configFileManager.ConfigDirectoryPath, "DDP.Shortcuts.xml");
                }

                // get implementation shortcuts if available else the default shortcuts
                string shortNameBasedPath = Path.Combine(configFileManager.ConfigDirectoryPath, "DDP." + desktopFrameManager.DesktopImplementation.ShortName + "Shortcuts.xml");
                if (File.Exists(shortNameBasedPath) || !desktopFrameManager.DesktopImplementation.IsDefaultConfigurationActive)
                {
                    path = shortNameBasedPath;
                }

                _xmlShortcuts = new XmlDocument();
                // A null resolver keeps Load from fetching external resources such as a referenced
                // DTD.
                _xmlShortcuts.XmlResolver = null;

                // read shortcuts
                fi = new FileInfo(path);
                if (fi.Exists)
                {
                    _xmlShortcuts.Load(fi.FullName);
                }

                // set default shortcuts
                if (_xmlShortcuts.GetElementById("F1") == null)
                {
                    if (!fi.Exists)
                    {
                        _xmlShortcuts.LoadXml("<!DOCTYPE Shortcuts [<!ELEMENT Item ANY> <!ATTLIST Item key ID #REQUIRED>]><Shortcuts/>");
                    }

                    XmlNode root = _xmlShortcuts.DocumentElement;
                    if (root != null)
                    {
                        XmlElement noAssignment = _xmlShortcuts.CreateElement("Item");
                        noAssignment.SetAttribute("key", "F1");
                        noAssignment.SetAttribute("desc", "It is not possible to assign an F1 Keystroke to any Action.");
                        root.AppendChild(noAssignment);
                    }
                }
            }

            // Every call clears the input box text, including calls made from
            // CurrentShortCutTextChanged. KeyDown sets the text again after its checks.
            _newShortcut.Text = string.Empty;
            string key = GetShortcutToken(args);
            XmlElement item = _xmlShortcuts.GetElementById(key);
            if (item != null)
            {
                if (_resourcesManager == null)
                {
                    _resourcesManager = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DFLStandardshortcut", GetType().Assembly);
                }
                // Localized text stored under the token is preferred, with the item's desc
                // attribute as the fallback.
                notAllowedMessage = _resourcesManager.GetString(key);
                if (string.IsNullOrEmpty(notAllowedMessage))
                {
                    notAllowedMessage = item.GetAttribute("desc");
                }
            }

            return notAllowedMessage;
        }

        private void DisplayMessageBox(string message)
        {
            if (_resourcesManager == null)
            {
                _resourcesManager = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DFLStandardshortcut", GetType().Assembly);
            }
            string title = _resourcesManager.GetString("Title");
            string defaultMessage = _resourcesManager.GetString("Default");
            StringBuilder builder = new StringBuilder(message);
            // An empty message shows only the default text. Otherwise the message comes first,
            // then a line break, then the default text.
            if (builder.Length > 0)
            {
                builder.AppendLine();
            }
            builder.Append(defaultMessage);
            MessageBox.Show(builder.ToString(), title, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private string GetShortcutToken(KeyEventArgs args)
        {
            string shortcutToken = string.Empty;

            ArrayList list = new ArrayList();
            foreach (XmlElement element in _xmlShortcuts.GetElementsByTagName("Item"))
            {
                if (element.HasAttributes)
                {
                    // The first attribute's text has "_plus_" replaced by ", " and is parsed as
                    // Keys. For example, Control_plus_S becomes "Control, S", which is
                    // Keys.Control | Keys.S.
                    string keyString = element.Attributes[0].LastChild.InnerText.Replace("_plus_", ", ");
                    list.Add(_keysConverter.ConvertFromString(keyString));
                }
            }

            // Reusing this index on the element list below gives the right element only while
            // every Item has attributes, since items without attributes are skipped here.
            int index = list.IndexOf(args.KeyData);

            if (-1 != index)
            {
                shortcutToken = _xmlShortcuts.GetElementsByTagName("Item")[index].Attributes[0].LastChild.InnerText;
            }

            return shortcutToken;
        }

        private static bool CheckForSameContext(Callalor.DDP.DesktopObjects.Actions.Action action1, Callalor.DDP.DesktopObjects.Actions.Action action2)
        {
            if ((action1 is Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction) && (action2 is Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction))
            {
                // Contexts count as the same only when their references are equal under ==.
                if (((Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction)action1).KeyStrokeContext.Reference == ((Callalor.DDP.DesktopObjects.Actions.KeyStrokedAction)action2).KeyStrokeContext.Reference)
                {
                    return true;
                }
            }

            return false;
        }

        private static void NewShortcut_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            // F1 is not allowed
            hlpevent.Handled = true;
        }

        /// <summary>
        /// Cast Key to String.
        /// </summary>
        /// <param name="key">Key to convert.</param>
        /// <returns>String value of key param.</returns>
        internal string ConvertToString(Keys key)
        {
            // Keys.None becomes empty text rather than the converter's name for None.
            if (Keys.None != key)
            {
                return _keysConverter.ConvertToString(key);
            }
            return string.Empty;
        }

        /// <summary>
        /// Remove all ampersands in text
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        internal static string StripAmpersands(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }

            string displayString = string.Empty;
            bool ampFound = false;

            // A single ampersand is dropped and a double one keeps one: "Save &As" becomes "Save
            // As", and "R&&D" becomes "R&D".
            for (int i = 0; i < text.Length; ++i)
            {
                if (text[i] == '&')
                {
                    if (!ampFound)
                    {
                        ampFound = true;
                        continue;
                    }
                    else
                    {
                        displayString += text[i];
                        ampFound = false;
                    }
                }
                else
                {
                    displayString += text[i];
                }
            }

            return displayString;
        }

        private void OnIsDirtyChanged()
        {
            if (dirtyChanged != null)
            {
                dirtyChanged(this, EventArgs.Empty);
            }
        }

        private void OnDefaultButtonChanged()
        {
            if (defaultButtonChanged != null)
            {
                defaultButtonChanged(this, EventArgs.Empty);
            }
        }

        private void ChangeAssignShortCutButton(bool enable)
        {
            // The event is raised only on a real change, so hosts see each change of the default
            // button once.
            if (_assignShortCut.Enabled != enable)
            {
                _assignShortCut.Enabled = enable;
                OnDefaultButtonChanged();
            }
        }

        private void TranslateUi()
        {
            // Only label and button captions are reloaded, in the current UI culture. List
            // contents are rebuilt later in OnVisibleChanged.
            ResourceManager customResourceManager = new ResourceManager(typeof(DFLKeyStrokeControl));

            _labelCategories.Text = customResourceManager.GetString("_labelCategories.Text", System.Globalization.CultureInfo.CurrentUICulture);
            _labelActions.Text = customResourceManager.GetString("_labelActions.Text", System.Globalization.CultureInfo.CurrentUICulture);
            _labelDescription.Text = customResourceManager.GetString("_labelDescription.Text", System.Globalization.CultureInfo.CurrentUICulture);
            _labelShortcut.Text = customResourceManager.GetString("_labelShortcut.Text", System.Globalization.CultureInfo.CurrentUICulture);
            _labelNewShortcut.Text = customResourceManager.GetString("_labelNewShortcut.Text", System.Globalization.CultureInfo.CurrentUICulture);
            _removeShortCut.Text = customResourceManager.GetString("_removeShortCut.Text", System.Globalization.CultureInfo.CurrentUICulture);
            _assignShortCut.Text = customResourceManager.GetString("_assignShortCut.Text", System.Globalization.CultureInfo.CurrentUICulture);
            _overviewButton.Text = customResourceManager.GetString("_overviewButton.Text", System.Globalization.CultureInfo.CurrentUICulture);
        } 

        /// <summary>
        /// We need this workaround because WinForms options page is sometimes hidden and sometimes disposed.
        /// OnVisibleChanged occurs upon dialog opening, too.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // if control shall be visible and has changed languange we need to reload the data
            if (!_languageHasChanged)
            {
                return;
            }
            _languageHasChanged = false;
        
            // Category names come from display texts, so the table and list are rebuilt. Pending
            // edits are kept because they are keyed by Action objects, not by names.
            _categoryTable.Clear();
            _categories.Items.Clear();
            PopulateActionsTable();
            ListCategories();

            if (_categories.SelectedItem != null)
            {
                // Lists the actions explicitly, in case the selection handler skipped because the
                // index already matched _currentCategoryIndex.
                ListActions(_categories.SelectedItem.ToString(), 0);
            }
        }

        #region IOptionControl implementation

        void IOptionControl.DoLanguageChange()
        {
            // Replaces the converter, translates captions, and leaves the list rebuild to the next
            // OnVisibleChanged.
            _keysConverter = new KeysConverter();
            TranslateUi();
            _languageHasChanged = true;
        }

        void IOptionControl.FetchOptionNodeInfo(IOptionNode on)
        {
            // we have not to do anything
        }

        void IOptionControl.Help()
        {
        }

        bool IOptionControl.IsDirty
        {
            get
            {
                // Dirty when any pending edit exists or a typed key is still waiting for Assign.
                return _changedActions.Count > 0 || _assignShortCut.Enabled;
            }
        }

        void IOptionControl.Load()
        {
            // The dialog loads its pages before each showing, so the lists are built anew.
            _categoryTable.Clear();
            _categories.Items.Clear();
            // The table must be filled before ListCategories reads it. Pending edits are cleared
            // afterwards, and the notification tells the host the page is clean.
            PopulateActionsTable(); // load from desktop
            ListCategories();
            _changedActions.Clear();
            OnIsDirtyChanged();
        }

        void IOptionControl.Save()
        {
            // The manager's persisted-keystroke check is off while keys are written onto the
            // actions and back on before SaveKeyInfo.
            _keystrokeManager.CheckPersistedKeyStroke = false;

            if (0 < _newShortcut.Text.Length && _assignShortCut.Enabled)
            {
                ResourceManager customResourceManager = new ResourceManager("Callalor.DDP.DesktopFoundationLayer.DesktopFoundationLayerResources", GetType().Assembly);
                string message = customResourceManager.GetString("ShortcutNotAssigned", System.Globalization.CultureInfo.CurrentUICulture);
                string title = customResourceManager.GetString("ShortcutNotAssignedTitle", System.Globalization.CultureInfo.CurrentUICulture);

                if (DialogResult.Yes == MessageBox.Show(message, title, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                {
                    AssignCurrentShortCut();
                }

                // The input is cleared whether the user answered Yes or No, so No discards the
                // typed key. Yes can still be refused by a conflict.
                _newShortcut.Text = string.Empty;
                ChangeAssignShortCutButton(false);
            }

            List<Callalor.DDP.DesktopObjects.Actions.Action> changedActionKeySet = new List<Callalor.DDP.DesktopObjects.Actions.Action>();
            int i;
            foreach (var item in _changedActions)
            {
                changedActionKeySet.Add(item.Key);
            }

            for (i = 0; i < changedActionKeySet.Count; ++i)
            {

                // Only CommandAction and ToggleStateAction subclasses receive their new key.
                // Entries of other types are not written and are dropped by the Clear below.
                if (changedActionKeySet[i].GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.CommandAction)))
                {
                    ((Callalor.DDP.DesktopObjects.Actions.CommandAction)changedActionKeySet[i]).Key.Key = _changedActions[changedActionKeySet[i]];
                    // The original record is updated, so later edits compare against the saved
                    // key.
                    AddToOrigActions(changedActionKeySet[i], ((Callalor.DDP.DesktopObjects.Actions.CommandAction)changedActionKeySet[i]).Key.Key);
                }
                else if (changedActionKeySet[i].GetType().IsSubclassOf(typeof(Callalor.DDP.DesktopObjects.Actions.ToggleStateAction)))
                {
                    ((Callalor.DDP.DesktopObjects.Actions.ToggleStateAction)changedActionKeySet[i]).Key.Key = _changedActions[changedActionKeySet[i]];
                    AddToOrigActions(changedActionKeySet[i], ((Callalor.DDP.DesktopObjects.Actions.ToggleStateAction)changedActionKeySet[i]).Key.Key);
                }
            }

            _changedActions.Clear();
            // re-enable keystroke check
            _keystrokeManager.CheckPersistedKeyStroke = true;

            _keystrokeManager.SaveKeyInfo();
            OnIsDirtyChanged();
        }

        void IOptionControl.ResetToDefaults()
        {
            // Values come from the manager's current table, so this discards pending edits and
            // typed input rather than restoring any other set of keys.
            _currentShortCut.Text = string.Empty;
            _currentShortCut.Tag = Keys.None;
            _newShortcut.Text = string.Empty;
            _prevActionIndex = -1;
            string categoryName = string.Empty;
            int selectedIndex = -1;
            if (_categories.SelectedItems.Count > 0)
            {
                categoryName = _categories.SelectedItem.ToString();
                selectedIndex = _actions.SelectedIndex;
            }
            
            _changedActions.Clear();
            // The categories list is not cleared here. The table is rebuilt under the same names
            // it still shows.
            _actions.Items.Clear();
            _categoryTable.Clear();
            PopulateActionsTable();

            // The previous category and row index are restored. With no category selected, the
            // actions list stays empty.
            if (categoryName != string.Empty && selectedIndex >= 0)
            {
                ListActions(categoryName, selectedIndex);
            }
            ChangeAssignShortCutButton(false);
            OnIsDirtyChanged();
        }

        /// <summary>
        /// Forwards to the public field, so OnIsDirtyChanged reaches subscribers from either event.
        /// </summary>
        event EventHandler IOptionControl.DirtyChanged
        {
            add
            {
                dirtyChanged += value;
            }
            remove
            {
                dirtyChanged -= value;
            }
        }

        #endregion

        #region IOptionControl2 implementation

        IButtonControl IOptionControl2.DefaultButton
        {
            get
            {
                // Assign is offered as the default button only while a typed key waits; otherwise
                // null is returned.
                if (!_assignShortCut.Enabled)
                {
                    return null;
                }
                return _assignShortCut;
            }
        }

        event EventHandler IOptionControl2.DefaultButtonChanged
        {
            add
            {
                defaultButtonChanged += value;
            }
            remove
            {
                defaultButtonChanged -= value;
            }
        }

        #endregion

        /// <summary>
        /// Shows Shortcut Overview dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _overviewButton_Click(object sender, EventArgs e)
        {
            // Opens the overview modally, passing the manager and this control.
            ShortcutsOverviewForm dialog = new ShortcutsOverviewForm(_keystrokeManager, this);
            dialog.ShowDialog(this);
        }
    }
}
