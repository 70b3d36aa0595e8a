using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Callalor.DDP.OptionDialogService
{
    /// <summary>
    /// Base of an option page: the dialog loads, saves and resets it through
    /// <see cref="IOptionControl"/>, and the page is dirty while a value differs from the one it
    /// recorded with <see cref="SaveOriginalValue"/>.
    /// </summary>
    public class OptionPageBase : UserControl, IOptionControl
    {
        private readonly Dictionary<string, object> _originalValues = new Dictionary<string, object>();
        private readonly List<string> _changedValues = new List<string>();
        private bool _isDirty;
        private bool _loading;
        private IOptionNode _optionNode;

        /// <summary>Raised when <see cref="IsDirty"/> changes.</summary>
        public event EventHandler DirtyChanged;

        /// <summary>Gets whether a value of the page differs from its recorded original.</summary>
        public bool IsDirty
        {
            get { return _isDirty; }
        }

        /// <summary>The node of the dialog's tree the page is shown for.</summary>
        protected IOptionNode OptionNode
        {
            get { return _optionNode; }
        }

        /// <summary>Fills the controls from the settings.</summary>
        protected virtual void LoadData()
        {
        }

        /// <summary>Writes the values of the controls to the settings.</summary>
        protected virtual void SaveData()
        {
        }

        /// <summary>Puts the default values into the controls.</summary>
        protected virtual void ResetToDefaults()
        {
        }

        /// <summary>Shows the texts of the page in the current UI culture.</summary>
        protected virtual void DoLanguageChange()
        {
        }

        /// <summary>Shows the help of the page.</summary>
        protected virtual void Help()
        {
        }

        /// <summary>
        /// Records the value the setting under the key has now; the page is no longer changed there.
        /// </summary>
        protected void SaveOriginalValue(string key, object value)
        {
            _originalValues[key] = value;
            _changedValues.Remove(key);
            SetDirty(_changedValues.Count > 0);
        }

        /// <summary>
        /// Compares the value of the setting under the key with its recorded original and marks
        /// the page dirty while any differs. Changes while the page loads are not counted.
        /// </summary>
        protected void CheckChangedValue(string key, object value)
        {
            if (_loading)
            {
                return;
            }
            object original;
            bool changed = !_originalValues.TryGetValue(key, out original) || !Equals(original, value);
            _changedValues.Remove(key);
            if (changed)
            {
                _changedValues.Add(key);
            }
            SetDirty(_changedValues.Count > 0);
        }

        private void SetDirty(bool isDirty)
        {
            if (_isDirty == isDirty)
            {
                return;
            }
            _isDirty = isDirty;
            if (DirtyChanged != null)
            {
                DirtyChanged(this, EventArgs.Empty);
            }
        }

        #region IOptionControl

        void IOptionControl.DoLanguageChange()
        {
            DoLanguageChange();
        }

        void IOptionControl.FetchOptionNodeInfo(IOptionNode optionNode)
        {
            _optionNode = optionNode;
        }

        void IOptionControl.Help()
        {
            Help();
        }

        void IOptionControl.Load()
        {
            _originalValues.Clear();
            _changedValues.Clear();
            _loading = true;
            try
            {
                LoadData();
            }
            finally
            {
                _loading = false;
            }
            SetDirty(false);
        }

        void IOptionControl.Save()
        {
            SaveData();
            _changedValues.Clear();
            SetDirty(false);
        }

        void IOptionControl.ResetToDefaults()
        {
            ResetToDefaults();
        }

        #endregion
    }
}
