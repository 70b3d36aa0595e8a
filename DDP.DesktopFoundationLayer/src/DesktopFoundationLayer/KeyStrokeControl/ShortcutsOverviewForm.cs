/*
 * Shows a read-only dialog, built once in the constructor, that lists each action having a
 * shortcut. FillShortcuts goes through the key strokes of the key stroke manager. For an action
 * with a pending change in the shortcuts page control, it shows the changed keys instead of the
 * saved ones. Actions left without keys get no row.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.KeyStrokeManager;

namespace Callalor.DDP.DesktopFoundationLayer.KeyStrokeControl
{
    /// <summary>
    /// Lists every assigned shortcut with its category and command, including the changes of
    /// the shortcuts page that are not saved yet.
    /// </summary>
    public class ShortcutsOverviewForm : Form
    {
        private readonly ListView _shortcuts;
        private readonly Button _closeButton;

        public ShortcutsOverviewForm(IKeyStrokeManager keyStrokeManager, DFLKeyStrokeControl keyStrokeControl)
        {
            _shortcuts = new ListView();
            _shortcuts.View = View.Details;
            _shortcuts.FullRowSelect = true;
            // Ascending sorting orders the rows by the text of the first column, the shortcut.
            _shortcuts.Sorting = SortOrder.Ascending;
            _shortcuts.Columns.Add("Shortcut", 120);
            _shortcuts.Columns.Add("Command", 220);
            _shortcuts.Columns.Add("Category", 160);
            _shortcuts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _shortcuts.Location = new Point(9, 9);
            _shortcuts.Size = new Size(520, 320);

            _closeButton = new Button();
            _closeButton.Text = "Close";
            // With DialogResult Cancel and CancelButton set, both this button and the Esc key
            // close the dialog.
            _closeButton.DialogResult = DialogResult.Cancel;
            _closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _closeButton.Size = new Size(104, 24);
            _closeButton.Location = new Point(425, 338);

            Controls.Add(_shortcuts);
            Controls.Add(_closeButton);
            CancelButton = _closeButton;
            ClientSize = new Size(538, 371);
            Text = "Shortcuts";
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;

            FillShortcuts(keyStrokeManager, keyStrokeControl);
        }

        private void FillShortcuts(IKeyStrokeManager keyStrokeManager, DFLKeyStrokeControl keyStrokeControl)
        {
            // May be null; then every saved shortcut is shown as it is.
            Dictionary<Action, Keys> changedActions = keyStrokeControl.ChangedActions;
            foreach (DictionaryEntry entry in keyStrokeManager.KeyStrokes)
            {
                Action action = entry.Key as Action;
                KeyStroke keyStroke = entry.Value as KeyStroke;
                // Entries whose key or value is not of the expected type are skipped.
                if (action == null || keyStroke == null)
                {
                    continue;
                }
                Keys keys = keyStroke.Key;
                Keys changedKeys;
                if (changedActions != null && changedActions.TryGetValue(action, out changedKeys))
                {
                    keys = changedKeys;
                }
                // Keys.None means no shortcut, for example one removed among the pending changes,
                // so the action gets no row.
                if (keys == Keys.None)
                {
                    continue;
                }
                ListViewItem item = new ListViewItem(keyStrokeControl.ConvertToString(keys));
                item.SubItems.Add(DFLKeyStrokeControl.StripAmpersands(action.Text.Text));
                item.SubItems.Add(DFLKeyStrokeControl.GetCategoryName(action));
                _shortcuts.Items.Add(item);
            }
        }
    }
}
