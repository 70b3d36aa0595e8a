/*
 * A progress display initialized with an IProgressAction that exposes value, title, label,
 * indeterminate mode and showing.
 */
namespace MelmeNix.Application.Infrastructure
{
    public interface IProgressBar
    {
        int Value { get; set; }

        string Title { get; set; }

        void Initialize(IProgressAction action);

        void SetLabelValue(string val);

        void SetIndeterminateMode(bool isIndeterminate);

        void ShowProgressUi();
    }
}
