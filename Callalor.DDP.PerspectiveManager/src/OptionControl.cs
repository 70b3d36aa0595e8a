/*
 * Options page that shows and edits two perspective manager settings: whether the layout is saved
 * automatically, and which perspective is the default. The constructor, LoadData and
 * ResetToDefaults all rebuild the combo box and the GUID map from the manager's perspectives
 * before selecting the stored default through that map. The change handlers report each control's
 * current value to the base page under the control's name, and SaveData records the same keys with
 * SaveOriginalValue after writing to the manager. PerspectiveHelper wraps each perspective so the
 * combo box shows its name without ampersands while SaveData can still reach its GUID.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.OptionDialogService;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.PerspectiveManager
{
    /// <summary>
    /// Options page for perspective settings. Edits stay in the controls until SaveData writes
    /// them, except the reset button, which acts on the manager at once.
    /// </summary>
    public class OptionControl : OptionPageBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private System.Windows.Forms.GroupBox groupBoxPerspectives;
        private System.Windows.Forms.CheckBox checkBoxAutoSaveLayout;
        private System.Windows.Forms.Button buttonResetToDefault;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxDefaultPerspectives;

        /// <summary>
        /// Set by every index change of the combo box, including those made by
        /// SelectDefaultPerspectiveEntry, and never cleared, so any such change makes SaveData
        /// write the default.
        /// </summary>
        private bool _defaultPerspectiveChanged;
        /// <summary>
        /// Maps perspective GUID to its PerspectiveHelper, only for perspectives that can be
        /// activated on startup; rebuilt together with the combo box items.
        /// </summary>
        readonly private IDictionary _perspectiveMapper;

        public OptionControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            _defaultPerspectiveChanged = false;
            _perspectiveMapper = new Hashtable();
            
            // The perspective manager service must already be obtainable here, because the
            // constructor reads its perspectives.
            InsertAvailablePerspectives();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if ( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionControl));
            this.groupBoxPerspectives = new System.Windows.Forms.GroupBox();
            this.comboBoxDefaultPerspectives = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonResetToDefault = new System.Windows.Forms.Button();
            this.checkBoxAutoSaveLayout = new System.Windows.Forms.CheckBox();
            this.groupBoxPerspectives.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxPerspectives
            // 
            this.groupBoxPerspectives.AccessibleDescription = null;
            this.groupBoxPerspectives.AccessibleName = null;
            resources.ApplyResources(this.groupBoxPerspectives, "groupBoxPerspectives");
            this.groupBoxPerspectives.BackgroundImage = null;
            this.groupBoxPerspectives.Controls.Add(this.comboBoxDefaultPerspectives);
            this.groupBoxPerspectives.Controls.Add(this.label1);
            this.groupBoxPerspectives.Controls.Add(this.buttonResetToDefault);
            this.groupBoxPerspectives.Controls.Add(this.checkBoxAutoSaveLayout);
            this.groupBoxPerspectives.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxPerspectives.Font = null;
            this.groupBoxPerspectives.Name = "groupBoxPerspectives";
            this.groupBoxPerspectives.TabStop = false;
            // 
            // comboBoxDefaultPerspectives
            // 
            this.comboBoxDefaultPerspectives.AccessibleDescription = null;
            this.comboBoxDefaultPerspectives.AccessibleName = null;
            resources.ApplyResources(this.comboBoxDefaultPerspectives, "comboBoxDefaultPerspectives");
            this.comboBoxDefaultPerspectives.BackgroundImage = null;
            this.comboBoxDefaultPerspectives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultPerspectives.Font = null;
            this.comboBoxDefaultPerspectives.Name = "comboBoxDefaultPerspectives";
            this.comboBoxDefaultPerspectives.Sorted = true;
            this.comboBoxDefaultPerspectives.SelectedIndexChanged += new System.EventHandler(this.comboBoxDefaultPerspectives_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AccessibleDescription = null;
            this.label1.AccessibleName = null;
            resources.ApplyResources(this.label1, "label1");
            this.label1.Font = null;
            this.label1.Name = "label1";
            // 
            // buttonResetToDefault
            // 
            this.buttonResetToDefault.AccessibleDescription = null;
            this.buttonResetToDefault.AccessibleName = null;
            resources.ApplyResources(this.buttonResetToDefault, "buttonResetToDefault");
            this.buttonResetToDefault.BackgroundImage = null;
            this.buttonResetToDefault.Font = null;
            this.buttonResetToDefault.Name = "buttonResetToDefault";
            this.buttonResetToDefault.Click += new System.EventHandler(this.buttonResetToDefault_Click);
            // 
            // checkBoxAutoSaveLayout
            // 
            this.checkBoxAutoSaveLayout.AccessibleDescription = null;
            this.checkBoxAutoSaveLayout.AccessibleName = null;
            resources.ApplyResources(this.checkBoxAutoSaveLayout, "checkBoxAutoSaveLayout");
            this.checkBoxAutoSaveLayout.BackgroundImage = null;
            this.checkBoxAutoSaveLayout.Font = null;
            this.checkBoxAutoSaveLayout.Name = "checkBoxAutoSaveLayout";
            this.checkBoxAutoSaveLayout.CheckedChanged += new System.EventHandler(this.checkBoxAutoSaveLayout_CheckedChanged);
            // 
            // OptionControl
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.BackgroundImage = null;
            this.Controls.Add(this.groupBoxPerspectives);
            this.Font = null;
            this.Name = "OptionControl";
            this.groupBoxPerspectives.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #region implementation of OptionPageBase

        protected override void ResetToDefaults()
        {
            // Only the controls change; the manager sees these values when SaveData runs.
            checkBoxAutoSaveLayout.Checked = false;
            
            // The list must be rebuilt first so the map holds the entry that
            // SelectDefaultPerspectiveEntry looks up.
            InsertAvailablePerspectives();
            SelectDefaultPerspectiveEntry();
        }

        protected override void LoadData()
        {
            // Setting Checked raises CheckedChanged only when the value actually differs, so this
            // reports a change to the base page only in that case.
            checkBoxAutoSaveLayout.Checked = PerspectiveManager.AutoStoreLayout;

            InsertAvailablePerspectives();
            SelectDefaultPerspectiveEntry();
        }

        protected override void SaveData()
        {
            var perspectiveManager = PerspectiveManager;
            // The flag is written on every save, whether or not the checkbox was touched.
            perspectiveManager.AutoStoreLayout = checkBoxAutoSaveLayout.Checked;
            if( _defaultPerspectiveChanged )
            {
                var helper = comboBoxDefaultPerspectives.SelectedItem as PerspectiveHelper;
                // With no selection the default perspective is set to null.
                perspectiveManager.DefaultPerspective = helper == null ? null : helper.Perspective.GUID;
            }

            // It is not important if we call SaveOriginalValue more than once on the same checkbox
            SaveOriginalValue( checkBoxAutoSaveLayout.Name, checkBoxAutoSaveLayout.Checked );
            // The combo box is sorted, so this index is the position in the name-ordered list, not
            // in the manager's order; it stays comparable only while the list is unchanged.
            SaveOriginalValue( comboBoxDefaultPerspectives.Name, comboBoxDefaultPerspectives.SelectedIndex );
        }

        protected override void DoLanguageChange()
        {
            // Only properties are reapplied from resources; the combo box items and the selection
            // are kept.
            ReInitializeComponent();
        }

        #endregion

        #region event handling

        private void checkBoxAutoSaveLayout_CheckedChanged(object sender, EventArgs e)
        {
            // The key here is the control name, the same key SaveData passes to SaveOriginalValue.
            CheckChangedValue(checkBoxAutoSaveLayout.Name, checkBoxAutoSaveLayout.Checked);
        }

        private void buttonResetToDefault_Click(object sender, EventArgs e)
        {
            // The checkbox and combo box are not refreshed, so they keep showing their earlier
            // values until LoadData or ResetToDefaults runs again.
            PerspectiveManager.ResetToDefault();
        }

        private void comboBoxDefaultPerspectives_SelectedIndexChanged(object sender, EventArgs e)
        {
            _defaultPerspectiveChanged = true;
            // SelectedIndex is -1 when nothing is selected, so clearing the selection is also
            // reported as a value.
            CheckChangedValue(comboBoxDefaultPerspectives.Name, comboBoxDefaultPerspectives.SelectedIndex);
        }

        #endregion
        #region helper methods

        /// <summary>
        /// Reapplies every localized property from the resources for the current UI culture after a
        /// language change.
        /// </summary>
        protected virtual void ReInitializeComponent()
        {
#pragma warning disable 618 // (to avoid warnings concerning unknown resource property)
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OptionControl));
            this.groupBoxPerspectives.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxPerspectives
            // 
            this.groupBoxPerspectives.AccessibleDescription = resources.GetString("groupBoxPerspectives.AccessibleDescription");
            this.groupBoxPerspectives.AccessibleName = resources.GetString("groupBoxPerspectives.AccessibleName");
            this.groupBoxPerspectives.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("groupBoxPerspectives.Anchor")));
            this.groupBoxPerspectives.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBoxPerspectives.BackgroundImage")));
            this.groupBoxPerspectives.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("groupBoxPerspectives.Dock")));
            this.groupBoxPerspectives.Enabled = ((bool)(resources.GetObject("groupBoxPerspectives.Enabled")));
            this.groupBoxPerspectives.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBoxPerspectives.Font = ((System.Drawing.Font)(resources.GetObject("groupBoxPerspectives.Font")));
            this.groupBoxPerspectives.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("groupBoxPerspectives.ImeMode")));
            this.groupBoxPerspectives.Location = ((System.Drawing.Point)(resources.GetObject("groupBoxPerspectives.Location")));
            this.groupBoxPerspectives.Name = "groupBoxPerspectives";
            this.groupBoxPerspectives.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("groupBoxPerspectives.RightToLeft")));
            this.groupBoxPerspectives.Size = ((System.Drawing.Size)(resources.GetObject("groupBoxPerspectives.Size")));
            this.groupBoxPerspectives.TabIndex = ((int)(resources.GetObject("groupBoxPerspectives.TabIndex")));
            this.groupBoxPerspectives.TabStop = false;
            this.groupBoxPerspectives.Text = resources.GetString("groupBoxPerspectives.Text");
            this.groupBoxPerspectives.Visible = ((bool)(resources.GetObject("groupBoxPerspectives.Visible")));
            // 
            // comboBoxDefaultPerspectives
            // 
            this.comboBoxDefaultPerspectives.AccessibleDescription = resources.GetString("comboBoxDefaultPerspectives.AccessibleDescription");
            this.comboBoxDefaultPerspectives.AccessibleName = resources.GetString("comboBoxDefaultPerspectives.AccessibleName");
            this.comboBoxDefaultPerspectives.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("comboBoxDefaultPerspectives.Anchor")));
            this.comboBoxDefaultPerspectives.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("comboBoxDefaultPerspectives.BackgroundImage")));
            this.comboBoxDefaultPerspectives.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("comboBoxDefaultPerspectives.Dock")));
            this.comboBoxDefaultPerspectives.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDefaultPerspectives.Enabled = ((bool)(resources.GetObject("comboBoxDefaultPerspectives.Enabled")));
            this.comboBoxDefaultPerspectives.Font = ((System.Drawing.Font)(resources.GetObject("comboBoxDefaultPerspectives.Font")));
            this.comboBoxDefaultPerspectives.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("comboBoxDefaultPerspectives.ImeMode")));
            this.comboBoxDefaultPerspectives.IntegralHeight = ((bool)(resources.GetObject("comboBoxDefaultPerspectives.IntegralHeight")));
            this.comboBoxDefaultPerspectives.ItemHeight = ((int)(resources.GetObject("comboBoxDefaultPerspectives.ItemHeight")));
            this.comboBoxDefaultPerspectives.Location = ((System.Drawing.Point)(resources.GetObject("comboBoxDefaultPerspectives.Location")));
            this.comboBoxDefaultPerspectives.MaxDropDownItems = ((int)(resources.GetObject("comboBoxDefaultPerspectives.MaxDropDownItems")));
            this.comboBoxDefaultPerspectives.MaxLength = ((int)(resources.GetObject("comboBoxDefaultPerspectives.MaxLength")));
            this.comboBoxDefaultPerspectives.Name = "comboBoxDefaultPerspectives";
            this.comboBoxDefaultPerspectives.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("comboBoxDefaultPerspectives.RightToLeft")));
            this.comboBoxDefaultPerspectives.Size = ((System.Drawing.Size)(resources.GetObject("comboBoxDefaultPerspectives.Size")));
            this.comboBoxDefaultPerspectives.Sorted = true;
            this.comboBoxDefaultPerspectives.TabIndex = ((int)(resources.GetObject("comboBoxDefaultPerspectives.TabIndex")));
            this.comboBoxDefaultPerspectives.Visible = ((bool)(resources.GetObject("comboBoxDefaultPerspectives.Visible")));
            // 
            // label1
            // 
            this.label1.AccessibleDescription = resources.GetString("label1.AccessibleDescription");
            this.label1.AccessibleName = resources.GetString("label1.AccessibleName");
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("label1.Anchor")));
            this.label1.AutoSize = ((bool)(resources.GetObject("label1.AutoSize")));
            this.label1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("label1.Dock")));
            this.label1.Enabled = ((bool)(resources.GetObject("label1.Enabled")));
            this.label1.Font = ((System.Drawing.Font)(resources.GetObject("label1.Font")));
            this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
            this.label1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.ImageAlign")));
            this.label1.ImageIndex = ((int)(resources.GetObject("label1.ImageIndex")));
            this.label1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("label1.ImeMode")));
            this.label1.Location = ((System.Drawing.Point)(resources.GetObject("label1.Location")));
            this.label1.Name = "label1";
            this.label1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("label1.RightToLeft")));
            this.label1.Size = ((System.Drawing.Size)(resources.GetObject("label1.Size")));
            this.label1.TabIndex = ((int)(resources.GetObject("label1.TabIndex")));
            this.label1.Text = resources.GetString("label1.Text");
            this.label1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("label1.TextAlign")));
            this.label1.Visible = ((bool)(resources.GetObject("label1.Visible")));
            // 
            // buttonResetToDefault
            // 
            this.buttonResetToDefault.AccessibleDescription = resources.GetString("buttonResetToDefault.AccessibleDescription");
            this.buttonResetToDefault.AccessibleName = resources.GetString("buttonResetToDefault.AccessibleName");
            this.buttonResetToDefault.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("buttonResetToDefault.Anchor")));
            this.buttonResetToDefault.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("buttonResetToDefault.BackgroundImage")));
            this.buttonResetToDefault.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("buttonResetToDefault.Dock")));
            this.buttonResetToDefault.Enabled = ((bool)(resources.GetObject("buttonResetToDefault.Enabled")));
            this.buttonResetToDefault.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("buttonResetToDefault.FlatStyle")));
            this.buttonResetToDefault.Font = ((System.Drawing.Font)(resources.GetObject("buttonResetToDefault.Font")));
            this.buttonResetToDefault.Image = ((System.Drawing.Image)(resources.GetObject("buttonResetToDefault.Image")));
            this.buttonResetToDefault.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonResetToDefault.ImageAlign")));
            this.buttonResetToDefault.ImageIndex = ((int)(resources.GetObject("buttonResetToDefault.ImageIndex")));
            this.buttonResetToDefault.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("buttonResetToDefault.ImeMode")));
            this.buttonResetToDefault.Location = ((System.Drawing.Point)(resources.GetObject("buttonResetToDefault.Location")));
            this.buttonResetToDefault.Name = "buttonResetToDefault";
            this.buttonResetToDefault.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("buttonResetToDefault.RightToLeft")));
            this.buttonResetToDefault.Size = ((System.Drawing.Size)(resources.GetObject("buttonResetToDefault.Size")));
            this.buttonResetToDefault.TabIndex = ((int)(resources.GetObject("buttonResetToDefault.TabIndex")));
            this.buttonResetToDefault.Text = resources.GetString("buttonResetToDefault.Text");
            this.buttonResetToDefault.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("buttonResetToDefault.TextAlign")));
            this.buttonResetToDefault.Visible = ((bool)(resources.GetObject("buttonResetToDefault.Visible")));
            // 
            // checkBoxAutoSaveLayout
            // 
            this.checkBoxAutoSaveLayout.AccessibleDescription = resources.GetString("checkBoxAutoSaveLayout.AccessibleDescription");
            this.checkBoxAutoSaveLayout.AccessibleName = resources.GetString("checkBoxAutoSaveLayout.AccessibleName");
            this.checkBoxAutoSaveLayout.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("checkBoxAutoSaveLayout.Anchor")));
            this.checkBoxAutoSaveLayout.Appearance = ((System.Windows.Forms.Appearance)(resources.GetObject("checkBoxAutoSaveLayout.Appearance")));
            this.checkBoxAutoSaveLayout.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("checkBoxAutoSaveLayout.BackgroundImage")));
            this.checkBoxAutoSaveLayout.CheckAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxAutoSaveLayout.CheckAlign")));
            this.checkBoxAutoSaveLayout.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("checkBoxAutoSaveLayout.Dock")));
            this.checkBoxAutoSaveLayout.Enabled = ((bool)(resources.GetObject("checkBoxAutoSaveLayout.Enabled")));
            this.checkBoxAutoSaveLayout.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("checkBoxAutoSaveLayout.FlatStyle")));
            this.checkBoxAutoSaveLayout.Font = ((System.Drawing.Font)(resources.GetObject("checkBoxAutoSaveLayout.Font")));
            this.checkBoxAutoSaveLayout.Image = ((System.Drawing.Image)(resources.GetObject("checkBoxAutoSaveLayout.Image")));
            this.checkBoxAutoSaveLayout.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxAutoSaveLayout.ImageAlign")));
            this.checkBoxAutoSaveLayout.ImageIndex = ((int)(resources.GetObject("checkBoxAutoSaveLayout.ImageIndex")));
            this.checkBoxAutoSaveLayout.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("checkBoxAutoSaveLayout.ImeMode")));
            this.checkBoxAutoSaveLayout.Location = ((System.Drawing.Point)(resources.GetObject("checkBoxAutoSaveLayout.Location")));
            this.checkBoxAutoSaveLayout.Name = "checkBoxAutoSaveLayout";
            this.checkBoxAutoSaveLayout.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("checkBoxAutoSaveLayout.RightToLeft")));
            this.checkBoxAutoSaveLayout.Size = ((System.Drawing.Size)(resources.GetObject("checkBoxAutoSaveLayout.Size")));
            this.checkBoxAutoSaveLayout.TabIndex = ((int)(resources.GetObject("checkBoxAutoSaveLayout.TabIndex")));
            this.checkBoxAutoSaveLayout.Text = resources.GetString("checkBoxAutoSaveLayout.Text");
            this.checkBoxAutoSaveLayout.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("checkBoxAutoSaveLayout.TextAlign")));
            this.checkBoxAutoSaveLayout.Visible = ((bool)(resources.GetObject("checkBoxAutoSaveLayout.Visible")));
            // 
            // OptionControl
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.groupBoxPerspectives);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "OptionControl";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.groupBoxPerspectives.ResumeLayout(false);
            this.ResumeLayout(false);
#pragma warning restore 618
        }

        /// <summary>
        /// Queried from the service manager on every access; SaveData reads it once into a local.
        /// </summary>
        protected static IPerspectiveManager PerspectiveManager
        {
            get
            {
                // The cast throws InvalidCastException if the service has another type; a null
                // result passes through the cast unchanged.
                return (IPerspectiveManager)ServiceManager.GetInstance().QueryService(PerspectiveManagerService.GUID);
            }
        }

        protected static IDesktopFrameManager FrameManager
        {
            get
            {
                return (IDesktopFrameManager)ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID);
            }
        }

        protected void InsertAvailablePerspectives()
        {
            // Both are cleared together so every combo box item has a map entry and no stale
            // helpers remain for SelectDefaultPerspectiveEntry to find.
            _perspectiveMapper.Clear();
            comboBoxDefaultPerspectives.Items.Clear();

            // store all available perspectives
            IPerspective[] perspectiveList = PerspectiveManager.Perspectives;
            PerspectiveHelper currentPerspectiveHelper;
            // The combo box is Sorted, so items end up ordered by the helper's ToString text, not
            // in the order of this array.
            foreach (IPerspective ps in perspectiveList)
            {
                // Perspective can be called on startup, so its should appear as default perspective
                if (ps.CanBeActivatedOnStartup())
                {
                    currentPerspectiveHelper = new PerspectiveHelper(ps);
                    // Hashtable.Add throws ArgumentException if two perspectives share a GUID.
                    _perspectiveMapper.Add(ps.GUID, currentPerspectiveHelper);
                    // The combo box holds the helper rather than the perspective, which is why
                    // SaveData casts SelectedItem back to PerspectiveHelper.
                    comboBoxDefaultPerspectives.Items.Add(currentPerspectiveHelper);
                }
            }
        }

        protected void SelectDefaultPerspectiveEntry()
        {
            // A default GUID not in the map, or none stored yet, leaves the combo box with no
            // selection, for example when the default perspective cannot be activated on startup.
            string defaultPerspective = PerspectiveManager.DefaultPerspective;
            // Selection works because the map returns the same helper instance that was added to
            // the items. A Hashtable returns null for a missing key, which clears the selection.
            // The resulting SelectedIndexChanged event marks the default as changed.
            comboBoxDefaultPerspectives.SelectedItem = defaultPerspective == null ? null : _perspectiveMapper[defaultPerspective];
        }
        #endregion

        /// <summary>
        /// Small helper class embedding an <see cref="IPerspective"/> object with a ToString() method returning
        /// the name of the perspective.
        /// </summary>
        protected class PerspectiveHelper
        {
            private readonly IPerspective _perspective;

            public PerspectiveHelper(IPerspective perspective)
            {
                // The stored perspective supplies both the shown name and the GUID that SaveData
                // writes.
                _perspective = perspective;
            }

            /// <summary>
            /// Returns the name of the perspective
            /// </summary>
            /// <returns>Name of perspective</returns>
            public override string ToString()
            {
                // The name is read on each call, but the combo box positions the item by the text
                // it had when it was inserted.
                string name = _perspective.Name;

                // Ampersands are deleted because some frames set ampersands
                // with the effect that the tab control shows the replacement character (square box).
                return StripAmpersands(name);
            }

            public IPerspective Perspective
            {
                get
                {
                    return _perspective;
                }
            }

            /// <summary>
            /// Removes single ampersands from the string; a doubled ampersand is kept as one.
            /// </summary>
            /// <param name="text">The text to parse.</param>
            /// <returns>The modified string.</returns>
            private static string StripAmpersands(string text)
            {
                if (text == null)
                {
                    // A perspective without a name appears as an empty entry.
                    return String.Empty;
                }

                string newText = String.Empty;
                // True while the previous character was an ampersand that was skipped and has not
                // yet been paired.
                bool ampersandFound = false;

                for (int idx = 0; idx < text.Length; idx++)
                {
                    // Example: "&File" becomes "File", "A&&B" becomes "A&B", "&&&x" becomes "&x",
                    // and a trailing single ampersand is dropped.
                    if (text[idx] == Convert.ToChar("&"))
                    {
                        if (ampersandFound == false)
                        {
                            ampersandFound = true;
                            continue;
                        }
                        else
                        {
                            // The second ampersand of a pair is kept. Resetting the flag makes a
                            // further ampersand start a new pair.
                            newText = newText + text[idx];
                            ampersandFound = false;
                        }
                    }
                    else
                    {
                        newText = newText + text[idx];
                    }
                }
                return newText;
            }
        }
    }
}
