using System;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Misc;

namespace Callalor.DDP.FoundationObjects.Commands
{
	#region CommandClasses

	#region Arguments

	/// <summary>
	/// Event arguments for the command
	/// </summary>
	public class CommandArgs : EventArgs
	{
		#region Variables
		/// <summary>
		/// Event arguments
		/// </summary>
		private readonly object _data;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="data">Event arguments</param>
		internal CommandArgs(object data) : base()
		{
		  // Holds whatever payload the caller passed to ExecuteCommand; it may be null.
		  _data = data;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Event arguments
		/// </summary>
		public object Data
		{
		  get{return _data;}
		}
		#endregion
	}

	/// <summary>
	/// Arguments for the BeforeCommandExecuteHandler method.
	/// </summary>
	public class BeforeCommandExecuteArgs : EventArgs
	{
		#region Variables
		/// <summary>
		/// Cancel the action
		/// </summary>
		private bool _cancelCommand;

		/// <summary>
		/// Event arguments
		/// </summary>
		private readonly CommandArgs _commandArgs;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="commandArgs">Command arguments</param>
		public BeforeCommandExecuteArgs(CommandArgs commandArgs) : base()
		{
		  _commandArgs = commandArgs;
		  // Starts as not cancelled; any BeforeCommandExecute handler can set it to true.
		  _cancelCommand = false;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Event arguments
		/// </summary>
		public CommandArgs CommandArgs
		{
		  get{return _commandArgs;}
		}

		/// <summary>
		/// Cancel the command
		/// </summary>
		public bool CancelCommand
		{
		  get{return _cancelCommand;}
		  set{_cancelCommand = value;}
		}
		#endregion
	}

	/// <summary>
	/// Arguments for the AfterCommandExecute event
	/// </summary>
	public class AfterCommandExecuteArgs : EventArgs
	{
		#region Variables
		/// <summary>
		/// Event arguments
		/// </summary>
		private readonly CommandArgs _commandArgs;

		/// <summary>
		/// Indicates whether or not the command was successfully executed
		/// </summary>
		private readonly bool _commandSuccess;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="commandArgs">Command arguments</param>
		/// <param name="commandSuccess">Indicates whether or not the command was successfully executed.</param>
		public AfterCommandExecuteArgs(CommandArgs commandArgs, bool commandSuccess) : base()
		{
		  _commandArgs = commandArgs;
		  _commandSuccess = commandSuccess;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Event arguments
		/// </summary>
		public CommandArgs CommandArgs
		{
		  get{return _commandArgs;}
		}

		/// <summary>
		/// Indicates whether or not the command was successfully executed
		/// </summary>
		public bool CommandSuccess
		{
		  get{return _commandSuccess;}
		}
		#endregion
	}

	/// <summary>
	/// Arguments for the CommandStateChanged event
	/// </summary>
	public class CommandStateChangedEventArgs : EventArgs
	{
		/// <summary>
		/// New state the command is in
		/// </summary>
		private bool _state;

		/// <summary>
		/// Constructor for a CommandStateChangedEventArgs
		/// </summary>
		/// <param name="state">New state of the command</param>
		public CommandStateChangedEventArgs(bool state) : base()
		{
			_state = state;
		}

		/// <summary>
		/// State the command is in
		/// </summary>
		public bool State
		{
			get{return _state;}
			// Has a setter, so a handler can change the value seen by handlers called after it.
			set{_state = value;}
		}
	}
	#endregion

	#region Classes

	/// <summary>
	/// Command user object collection.
	/// </summary>
	public class CommandUserObjectCollection : System.Collections.Specialized.NameObjectCollectionBase
	{
		/// <summary>
		/// Constructor
		/// </summary>
		protected internal CommandUserObjectCollection() : base()
		{
		}

		/// <summary>
		/// Accessor method
		/// </summary>
		/// <param name="index">index to get</param>
		/// <returns>User object with supplied key</returns>
		public object this[int index]
		{
			get{return BaseGet(index);}
		}

		/// <summary>
		/// Accessor method
		/// </summary>
		/// <param name="key">key to get</param>
		/// <returns>user object with supplied key</returns>
		public object this[string key]
		{
			get{return BaseGet(key);}
		}

		/// <summary>
		/// Adds an object to the user object collection.
		/// </summary>
		/// <param name="key"><see cref="IdentifierMethods.GenerateGUID"/> for proper key generation.</param>
		/// <param name="obj">Object to add.</param>
		public void Add(string key, object obj)
		{
			// Uses the base name/object collection; with the default constructor keys are matched
			// without regard to case and duplicate keys are allowed.
			BaseAdd(key, obj);
		}

		/// <summary>
		/// Removes an object from the list.
		/// </summary>
		/// <param name="index">index of the item to remove.</param>
		public void RemoveAt(int index)
		{
			BaseRemoveAt(index);
		}

		/// <summary>
		/// Removes an object from the list.
		/// </summary>
		/// <param name="key">key of the item to remove.</param>
		public void Remove(string key)
		{
			BaseRemove(key);
		}

		/// <summary>
		/// Get the key from our base object.
		/// </summary>
		public string GetKey(int index)
		{
			// Returns the key at a position, so an index taken from this[int] can be mapped back
			// to its key.
			return base.Keys[index];
		}
	}

	/// <summary>
	/// Command base class
	/// </summary>
	public abstract class Command
	{
		#region Variables
		/// <summary>
		/// Commandmanager we are registered in the commands colection
		/// </summary>
		private CommandManager _commandManager;

		/// <summary>
		/// Command state.
		/// </summary>
		private bool _commandState;

		/// <summary>
		/// Unique GUID assigned to each command, hence affiliated with it.
		/// </summary>
		private readonly string _guid;

		/// <summary>
		/// User object assigned to each command, hence affiliated with it.
		/// </summary>
		private CommandUserObjectCollection _userObjects;

		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="guid">Unique identifier to be registered for</param>
		protected Command(string guid)
		{
			// The stored GUID is normalized, so commands are looked up by the same form that
			// CommandCollection uses.
			_guid = GuidHelper.NormalizeGUID(guid);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Commandmanager we are registered in the commands colection
		/// </summary>
		internal CommandManager Manager
		{
			get{return _commandManager;}
			// Set when the command is registered; while it stays null, executing an enabled
			// command throws.
			set{_commandManager = value;}
		}

		/// <summary>
		/// State of the command
		/// </summary>
		public bool State
		{
			get
			{
				return _commandState;
			}
			set
			{
				_commandState = value;
				// Raised on every assignment, even when the value does not change.
				OnCommandStateChanged(_commandState);
			}
		}

		/// <summary>
		/// Command is registered in the <see cref="Manager">Commandmanager</see>
		/// </summary>
		public bool IsRegistered
		{
			get
			{
				return _commandManager != null;
			}
		}

		/// <summary>
		/// Gets the user objects.
		/// </summary>
		public CommandUserObjectCollection UserObjects
		{
			get
			{
				// Created lazily on first access, so commands that have no user objects do not
				// allocate the collection.
				if (_userObjects == null)
				{
					_userObjects = new CommandUserObjectCollection();
				}
				return _userObjects;
			}
		}

		/// <summary>
		/// Gets the unique guid.
		/// </summary>
		public string GUID
		{
			get
			{
				return _guid;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Executes the command
		/// </summary>
		public bool ExecuteCommand(object args)
		{
			// only execute, when the command is enabled
			if(_commandState)
			{
				// only execute, when the command is registered
				if(IsRegistered)
				{
					//argument for the event handler
					CommandArgs ca = new CommandArgs(args);

					//if false the action is canceled
					if (OnBeforeCommandExecute(ca) == false)
						return false;

					//lets do the work
					//calls the event for the implementing command
					bool val = OnExecuteCommand(ca);								
              
					//calls the after event (for logging, checking for updates and so on)
					OnAfterCommandExecute(ca, val);	
				
					// The after-event has already run with this result; it is skipped when a
					// handler cancelled the command.
					return val;
				}
				// Only an enabled command that is not registered throws; a disabled command simply
				// returns false.
				throw new CommandNotRegisteredException(null);
			}
            // A disabled command returns false without raising any events.
            return false;
		}
		/// <summary>
		/// Callback function for commands. Each command should implement this method.
		/// </summary>
		/// <param name="args">Event parameter received by the command</param>
		/// <returns>Command execution status</returns>
		protected abstract bool OnExecuteCommand(CommandArgs args);
		#endregion
		
		#region EventHandlerAccessorMethods

		/// <summary>
		/// Defines the event handler for the BeforeCommandExecute event.
		/// </summary>
		private BeforeCommandExecuteHandler eventBeforeCommandExecute;

		/// <summary>
		/// Defines the event handler for the AfterCommandExecute event.
		/// </summary>
		private AfterCommandExecuteHandler eventAfterCommandExecute;

		/// <summary>
		/// Defines the event handler for the CommandStateChanged event
		/// </summary>
		private CommandStateChangedHandler eventCommandStateChanged;

		/// <summary>
		/// BeforeCommandExecute event
		/// </summary>
		public event BeforeCommandExecuteHandler BeforeCommandExecute
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {this.eventBeforeCommandExecute += value;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {this.eventBeforeCommandExecute -= value;}
		}

		/// <summary>
		/// AfterCommandExecute event
		/// </summary>
		public event AfterCommandExecuteHandler AfterCommandExecute
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {this.eventAfterCommandExecute += value;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {this.eventAfterCommandExecute -= value;}
		}

		/// <summary>
		/// CommandStateChanged event.
		/// </summary>
		public event CommandStateChangedHandler CommandStateChanged
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {this.eventCommandStateChanged +=	value;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {this.eventCommandStateChanged -=	value;}
		}

		#endregion
		
		#region EventMethods
		/// <summary>
		/// OnBeforeCommandExecute event handler
		/// to be called by derived classes.
		/// </summary>
		/// <param name="args">Command arguments</param>
		protected bool OnBeforeCommandExecute(CommandArgs args)
		{
			//the action is canceled as soon as one client advises to do so
			bool cancelAction = false;

			//invocation list contains the delegates for the event
			if (this.eventBeforeCommandExecute != null)
			{
				//iterates all invocation list entries
				Delegate[] invocationList = this.eventBeforeCommandExecute.GetInvocationList();
				// All handlers share one args object, so a handler sees any earlier handler's
				// setting of CancelCommand.
				BeforeCommandExecuteArgs e = new BeforeCommandExecuteArgs(args);
				foreach (Delegate del in invocationList )
				{
					//get the handler method
					BeforeCommandExecuteHandler handler = (BeforeCommandExecuteHandler) del;
					handler(this, e);
					// Handlers run in subscription order and stop at the first one that cancels;
					// later handlers are never called.
					if (e.CancelCommand == true)
					{
						//if the handler advises to cancel the action
						//store the result and stop calling further handlers.
						cancelAction = true;
						break;
					}
				}
			}
			//the action is canceled as soon as one client advises to do so
			return (!cancelAction);
		}

		/// <summary>
		/// OnAfterCommandExecute event handler
		/// to be called by derived classes.
		/// </summary>
		/// <param name="args">Command arguments</param>
		/// <param name="success">Execution status of the command</param>
		protected void OnAfterCommandExecute(CommandArgs args, bool success)
		{
			//invocation list contains the delegates for the event
			if (this.eventAfterCommandExecute != null)
			{
				//iterates all invocation list entries
				this.eventAfterCommandExecute(this, new AfterCommandExecuteArgs(args, success));
			}
		}
		
		/// <summary>
		/// OnCommandStateChanged event handler
		/// to be called by derived classes.
		/// </summary>
		/// <param name="newState">The new enabled/disabled state of the command</param>
		protected void OnCommandStateChanged(bool newState)
		{
			// invocation list contains the delegates for the event
			if (this.eventCommandStateChanged != null)
			{
				// This runs from the State setter too, so handlers are invoked during the
				// registration overloads that set an initial state.
				this.eventCommandStateChanged(this, new CommandStateChangedEventArgs(newState));
			}
		}
		#endregion
	}

	/// <summary>
	/// Command implementation through callbacks instead of delegates
	/// </summary>
	public class CallbackCommand : Command
	{
		/// <summary>
		/// The command callback object
		/// </summary>
		private readonly ICommandCallback _commandCallback;

		/// <summary>
		/// Command implementation through callbacks instead of delegates
		/// </summary>
		/// <param name="guid">GUID for the command</param>
		/// <param name="commandCallback">Callback object</param>
		public CallbackCommand(string guid, ICommandCallback commandCallback) : base(guid)
		{
			_commandCallback = commandCallback;
		}

		/// <summary>
		/// called when the command is executed
		/// </summary>
		/// <param name="args">command arguments that will be passed</param>
		/// <returns>true, if the command was execuded</returns>
		protected override bool OnExecuteCommand(CommandArgs args)
		{
			// A null callback counts as a failed execution, not an error.
			return _commandCallback != null && _commandCallback.Execute(this, args);
		}
	}

	/// <summary>
	/// Command implementation through delegates
	/// </summary>
	public class DelegateCommand : Command
	{
		/// <summary>
		/// The command callback object
		/// </summary>
		private readonly CommandExecuteHandler _commandHandler;

		/// <summary>
		/// Command implementation through delegates
		/// </summary>
		/// <param name="guid">GUID for the command</param>
		/// <param name="commandHandler">Function to call when the command is executed</param>
		public DelegateCommand(string guid, CommandExecuteHandler commandHandler) : base(guid)
		{
			_commandHandler = commandHandler;
		}

		/// <summary>
		/// called when the command is executed
		/// </summary>
		/// <param name="args">command arguments that will be passed</param>
		/// <returns>bool, if the command was execuded</returns>
		protected override bool OnExecuteCommand(CommandArgs args)
		{
            // A null handler gives false, the same as a handler that reports failure.
            return _commandHandler != null && _commandHandler(this, args);
		}
	}

	/// <summary>
	/// The command collection keeps track of all registered commands
	/// </summary>
	internal class CommandCollection : System.Collections.ObjectModel.KeyedCollection<string,Command>
	{
      /// <summary>
      /// Gets this object.
      /// </summary>
      public object SyncRoot {
        // Returns the collection itself for locking; none of its own methods take this lock.
        get {
          return this;
        }
      }

      /// <summary>
      /// Gets IsSynchronized;
      /// returns always false since the command collection is not synchronized.
      /// </summary>
      public bool IsSynchronized {
        get {
          return false;
        }
      }

		/// <summary>
		/// Store the command
		/// </summary>
		/// <param name="commandToAdd">command to be added</param>
		public void AddCommand(Command commandToAdd)
		{
			// Keyed by GUID, so adding a second command with the same GUID throws
			// ArgumentException.
			Add(commandToAdd);
		}

		/// <summary>
		/// Retrieve the command
		/// </summary>
		/// <param name="guid">GUID for the command</param>
		/// <returns>An item if everything is ok, otherwise null</returns>
		public Command GetCommand(string guid)
		{
            // The GUID is normalized first so that all accepted spellings of one GUID find the
            // same entry.
            string normalizedGuid = GuidHelper.NormalizeGUID(guid);
            if(Contains(normalizedGuid))
			{
                Command retvalCommand = this[normalizedGuid];
                return retvalCommand;
			}
            // Returns null for an unknown GUID instead of throwing.
            return null;
		}

		/// <summary>
		/// Delete the command
		/// </summary>
		/// <param name="guid">GUID for the command</param>
		public void DeleteCommand(string guid)
		{
            // Removing an unknown GUID returns false, and that result is ignored.
            Remove(GuidHelper.NormalizeGUID(guid));
		}

		/// <summary>
		/// Clear all the commands
		/// </summary>
		public void DeleteAllCommands()
		{
			Clear();
		}

		// the key of a command is its GUID
		protected override string GetKeyForItem(Command item)
		{
			// Uses the GUID already normalized in the Command constructor.
			return item.GUID;
		}
	}
	#endregion
	#endregion
}
