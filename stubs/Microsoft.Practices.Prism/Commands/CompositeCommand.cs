// Stand-in for Prism 4's CompositeCommand (Microsoft.Practices.Prism): runs its registered commands in order.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
    /// <summary>
    /// Command that runs every registered command, in the order they were registered. It can run
    /// when it holds at least one command and all of them can run.
    /// </summary>
    public class CompositeCommand : ICommand
    {
        private readonly List<ICommand> _registeredCommands = new List<ICommand>();

        public event EventHandler CanExecuteChanged;

        public virtual void RegisterCommand(ICommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (command == this)
            {
                throw new ArgumentException("A composite command cannot hold itself.");
            }

            if (_registeredCommands.Contains(command))
            {
                return;
            }

            _registeredCommands.Add(command);
            command.CanExecuteChanged += OnRegisteredCommandCanExecuteChanged;
            OnCanExecuteChanged();
        }

        public virtual bool CanExecute(object parameter)
        {
            return _registeredCommands.Count > 0 && _registeredCommands.All(command => command.CanExecute(parameter));
        }

        public virtual void Execute(object parameter)
        {
            // A copy, so a command that registers or unregisters others does not break the loop.
            foreach (var command in _registeredCommands.ToList())
            {
                command.Execute(parameter);
            }
        }

        protected virtual void OnCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnRegisteredCommandCanExecuteChanged(object sender, EventArgs e)
        {
            OnCanExecuteChanged();
        }
    }
}
