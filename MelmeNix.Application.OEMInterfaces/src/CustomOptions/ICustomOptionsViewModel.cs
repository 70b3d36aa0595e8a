/*
 * Contract for an options view model: load, save, undo pending edits and report whether there are
 * unsaved changes.
 */
namespace MelmeNix.Application.OEMInterfaces.CustomOptions
{
    public interface ICustomOptionsViewModel
    {
        void Save();

        void Load();

        void UndoPendingChanges();

        bool IsDirty { get; }
    }
}
