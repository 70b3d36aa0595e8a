/*
 * Read-only settings: two count limits and whether projects open in a new process.
 */
namespace MelmeNix.Application.PersistencyControl
{
    public interface IApplicationSettings
    {
        int MaxErrorsCount { get; }
        int MaxMessagesCount { get; }
        bool OpenProjectInNewProcess { get;}
    }
}
