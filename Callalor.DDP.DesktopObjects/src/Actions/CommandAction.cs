using System;
using System.Xml;
using Callalor.DDP.FoundationObjects.Commands;

namespace Callalor.DDP.DesktopObjects.Actions
{
	/// <summary>
	/// A command action executes a command instance.
	/// </summary>
	public class CommandAction : KeyStrokedAction
	{
		private Command _command;
		private string _commandGUID = string.Empty;
		private EventHandler _commandChanged;

        protected internal CommandAction() { }

		/// <summary>
		/// Command instance that will be executed when the action will be triggered.
		/// </summary>
		[NotSerializable()]
        public Command Command
		{
            get
            {
                return _command;
            }
            set
            {
                _command = value;

                //-- Indicate that the Command has been changed.
                this.OnCommandChanged();

                //-- Inform our owner about this state change
                this.NotifyParent(this);
            }
        }

        /// <summary>
        /// GUID of the command that has to be triggered when the action will execute.
        /// </summary>
        public string CommandGUID
        {
            get
            {
                return _commandGUID;
            }
            set
            {
                _commandGUID = value;
            }
        }

		/// <summary>
		/// Event thrown when the command instance has been changed.
		/// </summary>
        public event EventHandler CommandChanged
        {
            add
            {
                _commandChanged += value;
            }
            remove
            {
                _commandChanged -= value;
            }
        }

		/// <summary>
		/// Simulates the click.
		/// </summary>
		public void DoClick()
        {
            //-- Gets called when the action is triggered.
            this.OnClick();
        }

        /// <summary>
        /// Does nothing when no command was resolved, so a click with an unknown GUID still reaches
        /// the base click handling.
        /// </summary>
        private void InvokeCommand(Command cmd)
        {
            if (cmd == null)
            {
                return;
            }

            // The user objects are removed in the finally block, so a command that throws is never
            // left holding this action's user objects.
            try
            {
                //-- Incorporate the User Objects
                this.AddUserObjectsToCommand(cmd);

                //-- Execute the command
                cmd.ExecuteCommand(commandArgument);
            }
            finally
            {
                //-- Remove the User Objects
                this.RemoveUserObjectsFromCommand(cmd);
            }
        }

		/// <summary>
		/// Protected Setter for the Command.
		/// </summary>
		protected  Command SetCommand
        {
            // Sets the command and raises CommandChanged directly, skipping the virtual
            // OnCommandChanged, so overrides of that method are not called from here.
            set
            {
                _command = value;

                //-- Indicate that the Command has been changed.
                if (_commandChanged != null)
                {
                    _commandChanged(this, EventArgs.Empty);
                }
                //-- Inform our owner about this state change
                this.NotifyParent(this);
            }
        }

		/// <summary>
		/// Overridden Click Method
		/// </summary>
		protected override void OnClick()
        {
            // The command is looked up by CommandGUID on every click; the Command property is not
            // used here, so setting it alone does not change what a click runs.
            if (!String.IsNullOrEmpty(CommandGUID))
                InvokeCommand(CommandManager.GetInstance().QueryCommand(CommandGUID));

            // The base click runs after the command, and only if the command did not throw.
            base.OnClick();
        }

        /// <summary>
        /// Called when the command reference has been changed.
        /// </summary>
        protected virtual void OnCommandChanged()
        {
            if (_commandChanged != null)
            {
                _commandChanged(this, EventArgs.Empty);
            }
        }

		/// <summary>
		/// Called when the desktop object has to copy its properties to another desktop object.
		/// </summary>
		/// <param name="destination">The desktop object which holds the properties to be copied.</param>
		protected internal override void CopyTo(DesktopObject destination)
        {
            CommandAction CommandActionSetObj = (CommandAction)destination;

            // Only the command reference is copied here; CommandGUID is left to the base copy.
            CommandActionSetObj._command = this._command;

            base.CopyTo(destination);
        }

		/// <summary>
		/// Deserialization.
		/// </summary>
		/// <param name="reader">XML reader.</param>
		protected internal override void Deserialize(XmlReader reader)
        {
            // When the attribute is absent, the current CommandGUID is kept as the default.
            CommandGUID = _xmlHelper.ReadStringAttribute("CommandGUID", reader, this.CommandGUID);
            base.Deserialize(reader);
        }

		/// <summary>
		/// Serialization.
		/// </summary>
		/// <param name="xmlWriter">XML writer.</param>
		protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // The empty default suggests the attribute is left out when CommandGUID is empty.
            _xmlHelper.WriteAttribute("CommandGUID", xmlWriter, CommandGUID, string.Empty);
            base.WriteProperties(xmlWriter);

        }
		
		/// <summary>
		/// Retrieves the xml element.
		/// </summary>
		/// <returns>String containing XML element.</returns>
		protected internal override string GetXmlElement()
        {
            return "CommandAction";
        }
	}
}
