// Stand-in for Cinch's event-to-command support (Cinch): an event of an element runs a command with the event's details.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Cinch
{
    /// <summary>
    /// What a command run by an event gets: the element, the command, its parameter and the
    /// event arguments.
    /// </summary>
    public class EventToCommandArgs
    {
        public EventToCommandArgs(object sender, ICommand commandRan, object commandParameter, EventArgs eventArgs)
        {
            Sender = sender;
            CommandRan = commandRan;
            CommandParameter = commandParameter;
            EventArgs = eventArgs;
        }

        public object Sender { get; private set; }

        public ICommand CommandRan { get; private set; }

        public object CommandParameter { get; private set; }

        public EventArgs EventArgs { get; private set; }
    }

    /// <summary>
    /// Trigger action that runs Command with an EventToCommandArgs when its trigger fires, if the
    /// command can run.
    /// </summary>
    public class EventToCommandTrigger : TriggerAction<FrameworkElement>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command",
            typeof(ICommand),
            typeof(EventToCommandTrigger),
            new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter",
            typeof(object),
            typeof(EventToCommandTrigger),
            new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            var command = Command;
            if (command == null)
            {
                return;
            }

            var eventToCommandArgs = new EventToCommandArgs(AssociatedObject, command, CommandParameter, parameter as EventArgs);
            if (command.CanExecute(eventToCommandArgs))
            {
                command.Execute(eventToCommandArgs);
            }
        }
    }
}
