/*
 * Declares handler signatures for notifications before and after a command runs and when its state
 * changes, and an interface whose three methods match them, so its methods can serve as those
 * handlers.
 */
namespace Callalor.DDP.FoundationObjects.Commands
{
    public delegate void BeforeCommandExecuteHandler(Command sender, BeforeCommandExecuteArgs args);
    public delegate void AfterCommandExecuteHandler(Command sender, AfterCommandExecuteArgs args);
    public delegate void CommandStateChangedHandler(Command sender, CommandStateChangedEventArgs args);

    public interface ICommandEvents
    {
        void BeforeCommandExecute(Command sender, BeforeCommandExecuteArgs args);
        void AfterCommandExecute(Command sender, AfterCommandExecuteArgs args);
        void CommandStateChanged(Command sender, CommandStateChangedEventArgs args);
    }
}
