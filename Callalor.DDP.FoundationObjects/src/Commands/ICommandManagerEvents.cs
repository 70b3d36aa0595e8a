/*
 * Declares handler signatures for a CommandManager registering or unregistering a command, and an
 * interface whose two methods match them one for one.
 */
namespace Callalor.DDP.FoundationObjects.Commands
{
    public delegate void CommandRegisteredHandler(CommandManager sender, CommandRegisteredEventArgs args);
    public delegate void CommandUnRegisteredHandler(CommandManager sender, CommandUnRegisteredEventArgs args);

    public interface ICommandManagerEvents
    {
        void CommandRegistered(CommandManager sender, CommandRegisteredEventArgs args);
        void CommandUnRegistered(CommandManager sender, CommandUnRegisteredEventArgs args);
    }
}
