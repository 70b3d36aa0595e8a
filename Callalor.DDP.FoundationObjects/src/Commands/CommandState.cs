/*
 * Two-valued state of a command: Active or Inactive.
 */
namespace Callalor.DDP.FoundationObjects.Commands
{
    public enum CommandState
    {
        Active,
        Inactive
    }
}
