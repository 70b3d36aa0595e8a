namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Called by the plugin manager with the result of the installation process.
    /// </summary>
    /// <param name="isSuccessful">Indicates whether the installation was successful</param>
    public delegate void InstallFinishedEventHandler(bool isSuccessful);
}
