/*
 * Contract for one tab of an options dialog: a title and automation id, saving or undoing pending
 * edits, and receiving custom options.
 */
using MelmeNix.Application.OEMInterfaces.CustomOptions;

namespace MelmeNix.Application.ApplicationDialogs.Model
{
    public interface IOptionDialogTab
    {
        /// <summary>
        /// Title is the text shown for the tab; AutomationId identifies the tab for UI automation.
        /// </summary>
        string Title { get; }
        string AutomationId { get; }
        /// <summary>
        /// Save commits the tab's edits, UndoPendingChanges discards them, and IsDirty reports
        /// whether any edits are still pending.
        /// </summary>
        void Save();
        void UndoPendingChanges();
        bool IsDirty { get; }
        bool IsEnabled { get; set; }
        void SetCustomOptions(ICustomOptions customOptions);
    }
}
