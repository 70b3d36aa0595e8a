using System;
using System.Windows.Input;
using Cinch;

namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// Hands a view's event to a view model command, the way the view models take them: as an
    /// <see cref="EventToCommandArgs"/> with the sender and the event's arguments.
    /// </summary>
    public static class ViewCommands
    {
        public static void Run(ICommand command, object sender, EventArgs eventArgs, object commandParameter = null)
        {
            var args = new EventToCommandArgs(sender, command, commandParameter, eventArgs);
            if (command != null && command.CanExecute(args))
            {
                command.Execute(args);
            }
        }
    }
}
