namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// The general info view of a DTM: the DTM info dialog shows it, and its data context is an
    /// IGeneralInfoViewModel.
    /// </summary>
    public interface IGeneralInfoView
    {
    }
}
