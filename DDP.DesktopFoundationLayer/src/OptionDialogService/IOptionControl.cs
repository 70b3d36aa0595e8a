using System;
using System.Windows.Forms;

namespace Callalor.DDP.OptionDialogService
{
    /// <summary>
    /// A node of the option dialog's tree.
    /// </summary>
    public interface IOptionNode
    {
    }

    /// <summary>
    /// A page of the option dialog.
    /// </summary>
    public interface IOptionControl
    {
        /// <summary>Raised when <see cref="IsDirty"/> changes.</summary>
        event EventHandler DirtyChanged;

        /// <summary>Gets whether the page has changes that are not saved.</summary>
        bool IsDirty { get; }

        /// <summary>Shows the texts of the page in the current UI culture.</summary>
        void DoLanguageChange();

        /// <summary>Hands the page the node it is shown for.</summary>
        void FetchOptionNodeInfo(IOptionNode optionNode);

        /// <summary>Shows the help of the page.</summary>
        void Help();

        /// <summary>Loads the settings into the page.</summary>
        void Load();

        /// <summary>Saves the settings of the page.</summary>
        void Save();

        /// <summary>Puts the default settings into the page.</summary>
        void ResetToDefaults();
    }

    /// <summary>
    /// A page of the option dialog that names the button Enter presses.
    /// </summary>
    public interface IOptionControl2
    {
        /// <summary>Raised when <see cref="DefaultButton"/> changes.</summary>
        event EventHandler DefaultButtonChanged;

        /// <summary>Gets the button Enter presses; null for the dialog's own.</summary>
        IButtonControl DefaultButton { get; }
    }
}
