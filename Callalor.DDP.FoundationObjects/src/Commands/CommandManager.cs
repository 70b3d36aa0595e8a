using System;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Misc;

namespace Callalor.DDP.FoundationObjects.Commands
{
	/// <summary>
	/// Event arguments for a registered command event
	/// </summary>
	public class CommandRegisteredEventArgs : EventArgs
	{
		private readonly Command _command;

		internal CommandRegisteredEventArgs(Command command) : base()
		{
			_command = command;
		}

		public Command RegisteredCommand
		{
			get{return _command;}
		}
	}

	/// <summary>
	/// Event arguments for a unregistered command event
	/// </summary>
	public class CommandUnRegisteredEventArgs : EventArgs
	{
		private readonly string _guid;

		internal CommandUnRegisteredEventArgs(string guid) : base()
		{
			_guid = guid;
		}

		/// <summary>
		/// Gets the registered Guid of the command
		/// </summary>
		public string Guid
		{
			get{return _guid;}
		}
	}

	/// <summary>
	/// This class is used as the repository of commands within the platform.
	/// Keeps track with other objects (<see cref="Command"/>).
	/// </summary>
	public class CommandManager
	{
		/// <summary>
		/// ServiceInstances utilized for instantiating our only instance here.
		/// </summary>
		private static readonly ServicesCreationManager<CommandManager> _serviceCreationManager = new ServicesCreationManager<CommandManager>();

		/// <summary>
		/// Keeps all the commands
		/// </summary>
		private readonly CommandCollection commandCollection;

		/// <summary>
		/// Instantiates a new instance of the <see cref="Callalor.DDP.FoundationObjects.Commands.CommandManager"/> class
		/// </summary>
		public CommandManager() : base()
		{
			//we do not want people to use us without we approve of it
			InstantiateUtils.CanInstantiateObject(typeof(ServicesCreationManager<CommandManager>),typeof(CommandManager));
			// Created only after the instantiation check above passes.
			commandCollection = new CommandCollection();
		}
		#region StaticMethods

		/// <summary>
		/// This function should be used to retrieve your instance
		/// </summary>
		/// <returns>Commands collection</returns>
		public static CommandManager GetInstance()
		{
			// Instance handling is left entirely to ServicesCreationManager; the overload taking a
			// guid gets the instance kept under that guid.
			return _serviceCreationManager.GetServiceInstance();
		}

		/// <summary>
		/// This function should be used to retrieve your instance
		/// </summary>
		/// <returns>Commands collection</returns>
		public static CommandManager GetInstance(string guid)
		{
			return _serviceCreationManager.GetServiceInstance(guid);
		}

		/// <summary>
		/// This function releases the instance registered for the guid
		/// </summary>
		public static void RemoveInstance(string guid)
		{
			_serviceCreationManager.RemoveInstance(guid);
		}
		#endregion

		#region EventHandlerAccessorMethods

		/// <summary>
		/// Defines the event handler for the CommandRegistered event.
		/// </summary>
		private CommandRegisteredHandler eventCommandRegistered;

		/// <summary>
		/// Defines the event handler for the CommandUnRegistered event.
		/// </summary>
		private CommandUnRegisteredHandler eventCommandUnRegistered;

		/// <summary>
		/// CommandRegistered event.
		/// </summary>
		public event CommandRegisteredHandler CommandRegistered
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {this.eventCommandRegistered +=	value;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {this.eventCommandRegistered -=	value;}
		}

		public event CommandUnRegisteredHandler CommandUnRegistered
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {this.eventCommandUnRegistered +=	value;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {this.eventCommandUnRegistered -=	value;}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Register a command with the commandmanager.
		/// </summary>
		/// <param name="cmd">Command to register.</param>
		public void RegisterCommand(Command cmd)
		{
			try
			{
				// Manager is assigned before the add; if the add fails on a duplicate GUID, the
				// command still points at this manager.
				cmd.Manager = this;
				commandCollection.AddCommand(cmd);
				// The event fires only after the command is in the collection, so handlers can
				// already query it.
				OnCommandRegistered(cmd);
			}
			catch(System.Exception e)
			{
				// Every failure, including a duplicate GUID or a null cmd, comes out as a
				// RegisterException.
				throw new RegisterException(RegisterException.RegisteringType.Command,e);
			}
		}

		/// <summary>
		/// Register a command with the commandmanager.
		/// </summary>
		/// <param name="guid">A unique string.</param>
		/// <param name="handler">The method that will be called when the command is executed.</param>
		public Command RegisterCommand(string guid, CommandExecuteHandler handler)
		{
			try
			{
				Command newCommand = new DelegateCommand(guid, handler);
				RegisterCommand(newCommand);
				return newCommand;
			}
			catch(System.Exception e)
			{
				// When the inner RegisterCommand throws, the RegisterException is wrapped a second
				// time here.
				throw new RegisterException(RegisterException.RegisteringType.Command,e);
			}
		}

		/// <summary>
		/// Register a command with the commandmanager.
		/// </summary>
		/// <param name="guid">A unique string.</param>
		/// <param name="handler">The method that will be called when the command is executed.</param>
		/// <param name="initialState">The initial state of the command.</param>
		public Command RegisterCommand(string guid, CommandExecuteHandler handler, bool initialState)
		{
			try
			{
				Command newCommand = new DelegateCommand(guid, handler);
				// The state is set before registration, so the state-changed event fires while
				// IsRegistered is still false.
				newCommand.State = initialState;
				RegisterCommand(newCommand);
				return newCommand;
			}
			catch(System.Exception e)
			{
				throw new RegisterException(RegisterException.RegisteringType.Command,e);
			}
		}

		/// <summary>
		/// Register a command with the commandmanager.
		/// </summary>
		/// <param name="guid">A unique string.</param>
		/// <param name="commandCallback">The callback interface that will be called when the command is executed.</param>
		public Command RegisterCommand(string guid, ICommandCallback commandCallback)
		{
			try
			{
				Command newCommand = new CallbackCommand(guid, commandCallback);
				RegisterCommand(newCommand);
				return newCommand;
			}
			catch(System.Exception e)
			{
				throw new RegisterException(RegisterException.RegisteringType.Command,e);
			}
		}

		/// <summary>
		/// Register a command with the commandmanager.
		/// </summary>
		/// <param name="guid">A unique string.</param>
		/// <param name="commandCallback">The callback interface that will be called when the command is executed.</param>
		/// <param name="initialState">The initial state of the command.</param>
		public Command RegisterCommand(string guid, ICommandCallback commandCallback, bool initialState)
		{
			try
			{
				Command newCommand = new CallbackCommand(guid, commandCallback);
				newCommand.State = initialState;
				RegisterCommand(newCommand);
				return newCommand;
			}
			catch(System.Exception e)
			{											
				throw new RegisterException(RegisterException.RegisteringType.Command,e);
			}
		}


		/// <summary>
		/// Remove a command from the commandmanager.
		/// </summary>
		/// <param name="guid">The register key.</param>
		public void UnRegisterCommand(string guid)
		{
			try
			{
				commandCollection.DeleteCommand(guid);
				// The unregistered event fires even when no command existed, and carries the GUID
				// as it was passed in, not normalized.
				OnCommandUnRegistered(guid);
			}
			catch(System.Exception e)
			{
				throw new UnRegisterException(UnRegisterException.UnRegisteringType.Command,e);
			}
		}

		/// <summary>
		/// Find a command by guid.
		/// </summary>
		/// <param name="guid">Command identifier.</param>
		/// <returns>The command in question.</returns>
		public Command QueryCommand(string guid)
		{
			try
			{
				Command newCommand = commandCollection.GetCommand(guid);
				// Null means no command is registered under this GUID.
				return newCommand;
			}
			catch(System.Exception e)
			{
				throw new QueryException(QueryException.IDType.Command,guid,e);
			}
		}
		#endregion

		#region EventMethods
		/// <summary>
		/// OnCommandRegistered event handler function
		/// to be called by derived classes.
		/// </summary>
		protected void OnCommandRegistered(Command command)
		{
			// invocation list contains the delegates for the event
			if (this.eventCommandRegistered != null)
			{
				this.eventCommandRegistered(this, new CommandRegisteredEventArgs(command));
			}
		}

		/// <summary>
		/// OnCommandUnRegistered event handler function
		/// to be called by derived classes.
		/// </summary>
		protected void OnCommandUnRegistered(string guid)
		{
			// invocation list contains the delegates for the event
			if (this.eventCommandUnRegistered != null)
			{
				this.eventCommandUnRegistered(this, new CommandUnRegisteredEventArgs(guid));
			}
		}
		#endregion
	}
}
