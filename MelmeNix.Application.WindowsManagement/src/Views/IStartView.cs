namespace MelmeNix.Application.WindowsManagement.Views
{
    /// <summary>
    /// The start view of the shell: new project, templates and recently opened projects.
    /// </summary>
    public interface IStartView
    {
    }
}
