namespace Callalor.DDP.FoundationObjects.Commands
{
    /// <summary>
    /// Defines methods to be called when a command is required.
    /// </summary>
    public interface ICommandCallback
    {
        /// <summary>
        /// Executes the action behind the command
        /// </summary>
        bool Execute(Command sender, CommandArgs args);
    }
}
