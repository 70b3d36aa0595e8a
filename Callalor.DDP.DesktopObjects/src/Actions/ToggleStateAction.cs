using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Commands;

namespace Callalor.DDP.DesktopObjects.Actions
{	
	/// <summary>
	/// A toggle state action is executed when the current state has been changed.
	/// </summary>
	public class ToggleStateAction : KeyStrokedAction
	{
		private bool					_currentState;
		private string                  _commandGUID = string.Empty;
		private string					_optionGroupName = string.Empty;
		private readonly OptionGroupManager _optionGroupManager;
		private readonly ResourceIcon	_toggledIcon;
		private readonly ResourceImage	_toggledImage;
		private readonly ResourceString	_toggledMultilineText;
		private readonly ResourceString	_toggledText;

		event EventHandler				StateChangedEvent;
		/// <summary>
		/// Initializes a new instance of the ToggleStateAction class.
		/// </summary>
		protected internal ToggleStateAction()
		{
			_toggledIcon				= new ResourceIcon(this, "ToggledIcon");
			_toggledImage				= new ResourceImage(this, "ToggledImage");
			_toggledText				= new ResourceString(this, "ToggledText");
			_toggledMultilineText		= new ResourceString(this, "ToggledMultilineText");
			// The first instance creates the OptionGroupManager and registers it, and later
			// instances reuse it. Because of this, every ToggleStateAction shares one set of
			// groups, and group names are global.
			if (StaticObjectsPool.IsVariableRegistered("Callalor.DDP.DesktopObjects.Actions.ToggleStateAction.OptionGroupManager") == false)
			{
				_optionGroupManager= new OptionGroupManager();
				StaticObjectsPool.RegisterStaticObject("Callalor.DDP.DesktopObjects.Actions.ToggleStateAction.OptionGroupManager", 
					_optionGroupManager);
			}
			else
			{
				_optionGroupManager	= StaticObjectsPool.GetValue("Callalor.DDP.DesktopObjects.Actions.ToggleStateAction.OptionGroupManager") as OptionGroupManager;
			}
		}

		#region public property implementation
		/// <summary>
		/// Gets or sets the state of the action.
		/// </summary>
		public bool CurrentState
		{
			get
			{
				return this._currentState;
			}

			set
			{
				if (_currentState != value)
				{
					_currentState = value;
					OnStateChanged();
					NotifyParent(this);
				}
			}
		}

		/// <summary>
		/// Gets the text to display for the action, if the current state is set to true.
		/// </summary>
		public ResourceString ToggledText
		{
			get
			{
				return _toggledText;
			}
		}

		/// <summary>
		/// Gets the text to display for the action to use on a multiline control , if the current state is set to true.
		/// </summary>
		public ResourceString ToggledMultilineText
		{
			get
			{
				return _toggledMultilineText;
			}
		}

		/// <summary>
		/// Gets the icon to display for the action, if the current state is set to true.
		/// </summary>
		/// <remarks>
		/// If FilePath is set the icon will be loaded from a seperate file. 
		/// At this time this path is relative to the application's path.
		/// </remarks>
		public ResourceIcon ToggledIcon
		{
			get
			{
				return _toggledIcon;
			}
		}

		/// <summary>
		/// Gets the image to display for the action, if the current state is set to true. 
		/// </summary>
		/// <remarks>
		/// If FilePath is set the image will be loaded from a seperate file. 
		/// At this time this path is relative to the application's path.
		/// </remarks>
		public ResourceImage ToggledImage
		{
			get
			{
				return _toggledImage;
			}
		}

		/// <summary>
		/// Gets or sets the CommandGUID to execute the command connected to command GUID
		/// when clicked.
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
		/// Gets or sets the Option group. Only one from the group can be true
		/// </summary>
		public string OptionGroup
		{
			get
			{
				return _optionGroupName;
			}
			set
			{
				// Null or empty is ignored rather than cleared. A second, different non-empty name
				// throws, and so does setting the same name again, so an action joins exactly one
				// group only once.
				if (! String.IsNullOrEmpty(value))
				{
					if (_optionGroupName.Length == 0)
					{
						_optionGroupName = value;
						_optionGroupManager.AddToOptionGroupManager(value, this);
					}
					else
					{
						throw new ArgumentException("Could not add item to an other group");
					}
				}
			}
		}
		#endregion

		#region event implementation
		/// <summary>
		/// Occurs when the CurrentState property has been changed for this action.
		/// </summary>
		public event EventHandler StateChanged
		{
			add
			{
				StateChangedEvent += value;
			}
			remove
			{
				StateChangedEvent -= value;
			}
		}
		/// <summary>
		/// Runs the state changed handling for the current state.
		/// </summary>
		public void DoStateChanged()
		{
			OnStateChanged();
		}

		/// <summary>
		/// Sets the CurrentState to the passed state
		/// </summary>
		/// <param name="state">new state</param>
		public void SetCurrentState(bool state)
		{
			CurrentState = state;
		}

		#endregion

		#region protected method implementation
		/// <summary>
		/// Informs the menu descriptions or toolbar descriptions that the failure handler has been set for this
		/// description
		/// </summary>
		protected override void OnFailureHandlerSet()
		{
			base.OnFailureHandlerSet ();

			this._toggledIcon.FailureHandler = this._failureHandler;
			this._toggledImage.FailureHandler = this._failureHandler;
			this._toggledText.FailureHandler = this._failureHandler;
			this._toggledMultilineText.FailureHandler = this._failureHandler;
		}

		protected void OnStateChanged()
		{
			// Runs the bound command on every state change, whether the state became true or
			// false. An unknown GUID is silently skipped.
			if (this._commandGUID != string.Empty)
			{
				Command command	= CommandManager.GetInstance().QueryCommand(this._commandGUID);
				if (command != null)
				{
					try
					{
						this.AddUserObjectsToCommand(command);

						command.ExecuteCommand(this.commandArgument);
					}
					finally
					{
						// User objects are removed even if the command throws, and the exception
						// still propagates, so the event below does not fire.
						this.RemoveUserObjectsFromCommand(command);
					}
				}
			}

			// Group members are synced only when at least one handler is subscribed to
			// StateChanged. Each member setter calls OnStateChanged again, but a member set to
			// false syncs nothing further, so the recursion stops.
			if (StateChangedEvent != null)
			{
				StateChangedEvent(this, EventArgs.Empty);
				// When this action becomes true, the other members are cleared. The list
				// includes this action, which is skipped.
				IList<ToggleStateAction> members = _optionGroupManager.GetGroupMembers(_optionGroupName);
				if (members != null)
				{
					foreach (ToggleStateAction member in members)
					{
						if (_currentState && member != this && member.CurrentState)
						{
							member.CurrentState = false;
						}
					}
				}
			}
		}

		protected internal override void CopyTo(DesktopObject destination)
		{
			ToggleStateAction myDestination	= (ToggleStateAction) destination;
			myDestination._currentState		= this._currentState;
			// Goes through the OptionGroup setter, so the copy joins the shared group. It throws
			// if the destination already belongs to a different group.
			myDestination.OptionGroup = this.OptionGroup;
			base.CopyTo (destination);
		}

		protected internal override void Deserialize(System.Xml.XmlReader reader)
		{
			// CurrentState is read before OptionGroup, so the group sync for this change runs
			// before the action has joined its group.
			CurrentState = _xmlHelper.ReadBooleanAttribute("CurrentState", reader, CurrentState);
			OptionGroup = _xmlHelper.ReadStringAttribute("OptionGroup", reader, OptionGroup);
			CommandGUID = _xmlHelper.ReadStringAttribute("CommandGUID", reader, CommandGUID);
			base.Deserialize(reader);
		}

		protected internal override void WriteProperties(System.Xml.XmlWriter xmlWriter)
		{
			_xmlHelper.WriteBooleanAttribute("CurrentState", xmlWriter, CurrentState);
			_xmlHelper.WriteAttribute("OptionGroup", xmlWriter, OptionGroup);
			_xmlHelper.WriteAttribute("CommandGUID", xmlWriter, CommandGUID);
			base.WriteProperties (xmlWriter);
		}

		protected internal override string GetXmlElement()
		{
			return "ToggleStateAction";
		}
		#endregion

		#region internal class OptionGroupManager
		internal class OptionGroupManager
		{
			readonly Dictionary<string, IList<ToggleStateAction>> _optionGroups;

			public OptionGroupManager()
			{
				// Always true in the constructor, because readonly fields start as null.
				if (_optionGroups == null)
				{
					_optionGroups = new Dictionary<string, IList<ToggleStateAction>>();
				}
			}

			public void AddToOptionGroupManager(string groupName, ToggleStateAction toggleStateAction)
			{
				IList<ToggleStateAction> group;
				if (!_optionGroups.TryGetValue(groupName, out group))
				{
					var groupMembers = new List<ToggleStateAction>();
					groupMembers.Add(toggleStateAction);
					_optionGroups.Add(groupName, groupMembers);
				}
				else
				{
					group.Add(toggleStateAction);
				}
			}

			public IList<ToggleStateAction> GetGroupMembers(string groupName)
			{
				if (string.IsNullOrEmpty(groupName))
				{
					return null;
				}

				IList<ToggleStateAction> group;
				_optionGroups.TryGetValue(groupName, out group);
				return group;
			}
		} 
		#endregion
	}
}
