// Stand-in for the DevComponents DotNetBar library (not served): the enumerations and delegates the
// DDP parts use, written from their callers.
namespace DevComponents.DotNetBar
{
	/// <summary>The side of the form a bar is docked to; None means floating.</summary>
	public enum eDockSide
	{
		None,
		Top,
		Bottom,
		Left,
		Right
	}

	/// <summary>How popups open.</summary>
	public enum ePopupAnimation
	{
		None,
		SystemDefault,
		Random,
		Slide,
		Unfold,
		Fade
	}

	/// <summary>What a button shows.</summary>
	public enum eButtonStyle
	{
		Default,
		ImageAndText,
		TextOnlyAlways
	}

	/// <summary>The painting style of bars and items.</summary>
	public enum eDotNetBarStyle
	{
		Office2000,
		OfficeXP,
		Office2003,
		VS2005
	}

	/// <summary>The handle a bar is dragged by.</summary>
	public enum eGrabHandleStyle
	{
		None,
		Single,
		Office2003,
		Office2007,
		ResizeHandle
	}

	/// <summary>How a bar lays out its items.</summary>
	public enum eLayoutType
	{
		Toolbar,
		DockContainer
	}

	/// <summary>What an item shows when it is expanded.</summary>
	public enum ePopupType
	{
		Menu,
		Toolbar,
		Container
	}

	/// <summary>Whether menus hide rarely used items.</summary>
	public enum ePersonalizedMenus
	{
		None,
		DisplayOnHover,
		DisplayOnClick,
		Both
	}

	/// <summary>The change the end user made while customizing.</summary>
	public enum eEndUserCustomizeAction
	{
		ItemInserted,
		ItemDeleted,
		NewBarCreated,
		BarUserDeleted
	}

	/// <summary>Raised by a <see cref="SubItemsCollection"/> after an item was added.</summary>
	public delegate void ItemAdded(BaseItem item);

	/// <summary>Raised by a <see cref="SubItemsCollection"/> after an item was removed.</summary>
	public delegate void ItemRemoved(BaseItem item);

	/// <summary>Handler of <see cref="DotNetBarManager.EndUserCustomize"/>.</summary>
	public delegate void EndUserCustomizeEventHandler(object sender, EndUserCustomizeEventArgs e);

	/// <summary>Tells what the end user changed; the sender is the item or bar concerned.</summary>
	public class EndUserCustomizeEventArgs : System.EventArgs
	{
		public EndUserCustomizeEventArgs(eEndUserCustomizeAction action)
		{
			Action = action;
		}

		public eEndUserCustomizeAction Action { get; private set; }
	}
}
