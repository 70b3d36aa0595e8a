/*
 * Pairs a key gesture with the command it triggers. Execute runs the command only when CanExecute
 * allows it, passing a new object as the parameter each time.
 */
namespace MelmeNix.Application.ApplicationViews.Service
{
    using System.Windows.Input;

    public class KeyGestureCommand
    {
        public KeyGestureCommand(KeyGesture keyGesture, ICommand command)
        {
            this.KeyGesture = keyGesture;
            this.Command = command;
        }

        public ICommand Command { get; set; }

        public KeyGesture KeyGesture { get; set; }

        public void Execute()
        {
            if (this.Command.CanExecute(new object()))
            {
                this.Command.Execute(new object());
            }
        }
    }
}
