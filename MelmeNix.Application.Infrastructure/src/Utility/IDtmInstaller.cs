namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Runs a DTM's setup and updates the catalogue afterwards.
    /// </summary>
    public interface IDtmInstaller
    {
        bool InstallSetup(string setup);
    }
}
