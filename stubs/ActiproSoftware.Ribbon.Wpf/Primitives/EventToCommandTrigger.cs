// Stand-in for the Actipro WPF ribbon: a trigger action that runs a command when its trigger fires.
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives
{
    /// <summary>
    /// Runs <see cref="Command"/> with the event data of the trigger that fired.
    /// </summary>
    public class EventToCommandTrigger : TriggerAction<DependencyObject>
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command", typeof(ICommand), typeof(EventToCommandTrigger), new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void Invoke(object parameter)
        {
            var command = Command;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
