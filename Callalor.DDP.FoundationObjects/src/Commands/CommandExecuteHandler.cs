/*
 * Declares the callback a command runs, which returns a bool result.
 */
namespace Callalor.DDP.FoundationObjects.Commands
{
    public delegate bool CommandExecuteHandler(Command sender, CommandArgs args);
}
