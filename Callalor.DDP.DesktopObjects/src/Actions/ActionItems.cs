using System;
using Callalor.DDP.DesktopObjects.Events;

namespace Callalor.DDP.DesktopObjects.Actions
{
	// Defines a delegate that indicates the a number of rows has been expanded (or
	// contracted).
	public delegate void ExpandChangeEventHandler(Object sender, ExpandChangeEventArgs args);


	/// <summary>
	/// Events common to every action item. Mouse events carry ActionMouseEventArgs, except
	/// MouseEnter and MouseLeave, which carry plain EventArgs.
	/// </summary>
	public interface IActionEvents
	{
		void MouseDown(Object sender, ActionMouseEventArgs args);
		void MouseUp(Object sender, ActionMouseEventArgs args);
		void MouseMove(Object sender, ActionMouseEventArgs args);
		void MouseEnter(Object sender, EventArgs args);
		void MouseLeave(Object sender, EventArgs args);
		/// <summary>
		/// Unlike IActionSubListItemEvents.MouseHover, this hover event carries
		/// ActionMouseEventArgs.
		/// </summary>
		void MouseHover(Object sender, ActionMouseEventArgs args);

		/// <summary>
		/// Raised when the action is clicked.
		/// </summary>
		void Click(Object sender, EventArgs args);

		void EnabledChanged( Object sender, EventArgs args);
		void VisibleChanged( Object sender, EventArgs args);
		/// <summary>
		/// Raised when rows of the action are expanded or contracted.
		/// </summary>
		void ExpandChanged( Object sender, ExpandChangeEventArgs args);

		/// <summary>
		/// Raised when the text displayed for the action changes.
		/// </summary>
		void DisplayTextChanged(Object sender, EventArgs args);
	}

	/// <summary>
	/// Events raised by a group of actions.
	/// </summary>
	public interface IActionGroupEvents
	{
		/// <summary>
		/// Raised when the Priority of the group changes.
		/// </summary>
		void PriorityChanged( Object sender, EventArgs args );
	}

	/// <summary>
	/// Events raised by a separator between action items.
	/// </summary>
	public interface IActionSeparatorItemEvents
	{
		/// <summary>
		/// Raised when the separator is shown or hidden.
		/// </summary>
		void VisibleStateChanged( Object sender, EventArgs args);
	}

	// This represents the type of a delegate to handler a subitem clicked
	// event from an ActionSubList.

	public delegate void SubItemClicked(Object sender, Int32 index);


	/// <summary>
	/// Events raised by an item of an action sub list. MouseHover here carries plain EventArgs, not
	/// ActionMouseEventArgs.
	/// </summary>
	public interface IActionSubListItemEvents
	{


		void MouseDown(Object sender, ActionMouseEventArgs args);
		void MouseUp(Object sender, ActionMouseEventArgs args);
		void MouseMove(Object sender, ActionMouseEventArgs args);
		void MouseEnter(Object sender, EventArgs args);
		void MouseLeave(Object sender, EventArgs args);
		void MouseHover(Object sender, EventArgs args);

				
		/// <summary>
		/// Raised after rows have been expanded or contracted; BeforeExpandChange is raised ahead
		/// of the same change.
		/// </summary>
		void ExpandChange(Object sender, ExpandChangeEventArgs args);

		void EnabledChanged( Object sender, EventArgs args);
		void VisibleChanged( Object sender, EventArgs args);

		/// <summary>
		/// Raised when the ActionViewStyle of the item changes.
		/// </summary>
		void ActionViewStyleChanged( Object sender, EventArgs args);
		/// <summary>
		/// Raised when the BeginGroup property of the item changes.
		/// </summary>
		void BeginGroupChanged( Object sender, EventArgs args);
		/// <summary>
		/// Raised before rows are expanded or contracted, ahead of ExpandChange.
		/// </summary>
		void BeforeExpandChange( Object sender, ExpandChangeEventArgs args);
	}

	/// <summary>
	/// Raised when the toolbar of a tool window is shown.
	/// </summary>
	public delegate void ToolWindowToolbarShownEventHandler(DesktopObject sender, EventArgs args);

	/// <summary>
	/// Raised when the toolbar of a tool window is hidden.
	/// </summary>
	public delegate void ToolWindowToolbarHiddenEventHandler(DesktopObject sender, EventArgs args);

	/// <summary>
	/// Events raised by the toolbar of a tool window; the sender is a DesktopObject.
	/// </summary>
	public interface IToolWindowToolbarEvents
	{

		/// <summary>
		/// Raised when the tool window toolbar is shown.
		/// </summary>
		void ToolWindowToolbarShown( DesktopObject sender, EventArgs args);

		/// <summary>
		/// Raised when the tool window toolbar is hidden; the name differs from
		/// ToolWindowToolbarHiddenEventHandler, so implementers must match this member name
		/// exactly.
		/// </summary>
		void ToolWindowToolHidden( DesktopObject sender, EventArgs args);

		/// <summary>
		/// Raised when the Enabled state of the toolbar changes.
		/// </summary>
		void EnabledChanged( DesktopObject sender, EventArgs args);

	}

	/// <summary>
	/// Raised when a toolbar moves to a different ToolbarPosition.
	/// </summary>
	public delegate void ToolbarPositionChangedEventHandler(DesktopObject sender, EventArgs args);

	/// <summary>
	/// Events raised by a toolbar; the same set as IActionContainerEvents plus
	/// ToolbarPositionChanged.
	/// </summary>
	public interface IToolbarEvents
	{

		/// <summary>
		/// Raised when the toolbar moves.
		/// </summary>
		void LocationChanged(DesktopObject sender, EventArgs args);

		/// <summary>
		/// Raised when the toolbar changes size.
		/// </summary>
		void Resize(DesktopObject sender, EventArgs args);

		/// <summary>
		/// Raised when the toolbar becomes visible.
		/// </summary>
		void BarShown(DesktopObject sender, EventArgs args);

		/// <summary>
		/// Raised when the toolbar is hidden.
		/// </summary>
		void BarHidden(DesktopObject sender, EventArgs args);

		/// <summary>
		/// Raised when the Enabled state of the toolbar changes.
		/// </summary>
		void EnabledChanged(DesktopObject sender, EventArgs args);

		/// <summary>
		/// Raised when the ToolbarPosition of the toolbar changes, including a change to None.
		/// </summary>
		void ToolbarPositionChanged(DesktopObject sender, EventArgs args);

	}


	// Summary:
	//     Any class that uses the common IActionViewItemEvents to
	//     common DesktopObject event model for signalling events.
	public interface IActionViewItemEvents
	{
		// Summary:
		//     The ActionViewStyleChanged event occurs when the value of the
		//     ActionViewStyle property changes.
		// Remarks:
		//     The exact meaning of the style is implementation dependent.
		//     Usage: IDesktopObject Target.ActionViewStyleChanged += new
		//     EventHandler( Handler )
		void ActionViewStyleChanged(object sender, System.EventArgs args);

		// Summary:
		//     The BeginGroupChanged event occurs when the value of the BeginGroup
		//     property changes.
		// Remarks:
		//     BeginGroup refers to the ability of an item to start a new group
		//     of "similar" items.
		//     Usage: IDesktopObject Target.BeginGroupChanged += new EventHandler(
		//     Handler )
		void BeginGroupChanged(object sender, System.EventArgs args);
	}


	// Summary:
	//     Any class that uses the common DynamicSubListEvents to
	//     common DesktopObject event model for signalling events.
	public interface IDynamicSubListActionEvents
	{
		// Summary:
		//     The BeforeExpand event occurs when an expansion operation occurs on
		//     this action.
		void BeforeExpand(object sender, Resources.ResourceStringList stringList);

		// Summary:
		//     The SubItemClicked occurs when an user selects a sub item in this
		//     action.
		void SubItemClicked(object sender, int index);
	}


	/// <summary>
	/// Events raised by an action that hosts a control.
	/// </summary>
	public interface IHostControlActionEvents
	{
		/// <summary>
		/// Raised when the hosted control becomes visible.
		/// </summary>
		void ControlVisibleEvent(Object sender, HostControlActionEventArgs args);

		/// <summary>
		/// Raised when the hosted control has been created.
		/// </summary>
		void ControlCreatedEvent(Object sender, HostControlActionEventArgs args);

		/// <summary>
		/// Raised when the hosted control has been destroyed.
		/// </summary>
		void ControlDestroyedEvent(Object sender, HostControlActionEventArgs args);

		/// <summary>
		/// Raised when the control description of the action changes; it carries plain EventArgs.
		/// </summary>
		void ControlDescriptionEvent(Object sender, EventArgs args);
	}


	/// <summary>
	/// Events raised by a keystroke definition.
	/// </summary>
	public interface IKeyStrokeEvents
	{
		/// <summary>
		/// Raised when the key of the keystroke changes; the KeyEventArgs carries the key.
		/// </summary>
		void KeyChanged(Object sender, System.Windows.Forms.KeyEventArgs args);

		/// <summary>
		/// Raised when the FilterKeyStroke setting changes; it is read from XML as a Boolean.
		/// </summary>
		void FilterKeyStroke(Object sender, EventArgs args);
	}


	// Summary:
	//     Any classes that use the common ISelectFromListActionEvents to
	//     common DesktopObject event model for signalling events.
	public interface ISelectFromListActionEvents
	{
		// Summary:
		//     This event occurs when the user presses any key down. The event
		//     occurs for all keys, not restricted to just those that cause a
		//     character to appear in the text of the ISelectFromListAction.
		void KeyDown(object sender, System.Windows.Forms.KeyEventArgs args);

		// Summary:
		//     This event occurs when the user releases any key. The event
		//     occurs for all keys, not restricted to just those that cause a
		//     character to appear in the text of the ISelectFromListAction.
		void KeyUp(object sender, System.Windows.Forms.KeyEventArgs args);

		// Summary:
		//     This event occurs every time a key generates a character. Provides
		//     the character corresponding to the key transition. This event
		//     keeps occurring when a key is held down.
		void KeyPressed(object sender, System.Windows.Forms.KeyPressEventArgs args);

		// Summary:
		//     This event represents a text update from the agent. The Text
		//     property of the ISelectFromListAction will
		//     have been changed accordingly.
		void TextChanged(object sender, System.EventArgs args);

		// Summary:
		//     When the MaximumTextLength field of a ISelectFromListAction changes,
		//     this event occurs, invoking the respective event handler.
		void MaxLengthChanged(object sender, System.EventArgs args);

		// Summary:
		//     This event occurs when the InitialValue property of an instance
		//     of this interface changes.
		void ValueChanged(object sender, System.EventArgs args);

		// Summary:
		//     This event occurs when the Width property of an instance of this
		//     interface changes.
		// Remarks:
		//     The focus on the event is the IListAction, not the DropDownWindow.
		void WidthChanged(object sender, System.EventArgs args);

		// Summary:
		//     This event occurs when the AutoSize property of an instance of this
		//     interface changes.
		// Remarks:
		//     The focus on the event is the IListAction, not the DropDownWindow.
		void AutoSizeChanged(object sender, System.EventArgs args);

		// Summary:
		//     This event occurs when the DropDownListStyle property of an instance
		//     of this interface changes.
		void DropDownListStyleChanged(object sender, System.EventArgs args);

		// Summary:
		//     This event occurs when the DropDownWidth property of an instance
		//     of this interface changes.
		void DropDownWidthChanged(object sender, System.EventArgs args);

		// Summary:
		//     This event occurs when the DropDownAutoSize property of an instance
		//     of this interface changes.
		void DropDownAutoSizeChanged(object sender, System.EventArgs args);

		// Summary:
		//     This event occurs when the ListIndex property of an instance of this
		//     interface changes.
		void SelectedIndexChanged(object sender, System.EventArgs args);
	}


	// Summary:
	//     Any classes that use the common IToggleStateActionEvents to
	//     common DesktopObject event model for signalling events.
	public interface IToggleStateActionEvents
	{
		// Summary:
		//     The StateChangedEvent event occurs when the value of the State
		//     property changes.
		// Remarks:
		//     Usage: IDesktopObject Target.StateChangedEvent += new EventHandler(
		//     Handler )
		void StateChangedEvent(object sender, System.EventArgs args);
	}


	/// <summary>
	/// Events raised by an action bound to a command.
	/// </summary>
	public interface ICommandActionEvents
	{
		/// <summary>
		/// Raised when the Command of the action changes.
		/// </summary>
		void CommandChanged(Object sender, System.EventArgs args);
	}
}
