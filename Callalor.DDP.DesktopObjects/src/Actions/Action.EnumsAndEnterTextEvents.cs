using System;

namespace Callalor.DDP.DesktopObjects.Actions
{
	/// <summary>
	/// Selects how an action is drawn. Values are read and written as XML attributes through
	/// IDesktopObjectXmlHelper, so renaming a member changes which configuration text parses.
	/// </summary>
	public enum ActionViewStyle
	{
		/// <summary>
		/// The presentation is left to the implementation.
		/// </summary>
		Default,
		/// <summary>
		/// Both the image and the text of the action are shown.
		/// </summary>
		ImageAndText,
		/// <summary>
		/// Only the text is shown, whatever the other settings are.
		/// </summary>
		TextOnlyAlways,
		/// <summary>
		/// Name of <see cref="Default"/> used by the application helpers.
		/// </summary>
		DefaultStyle = Default,
		/// <summary>
		/// Name of <see cref="Default"/> used by the application helpers.
		/// </summary>
		Standard = Default,
		/// <summary>
		/// Name of <see cref="Default"/> used by the bar implementation.
		/// </summary>
		Automatic = Default,
		/// <summary>
		/// Name of <see cref="Default"/> used for plain toolbar buttons.
		/// </summary>
		Button = Default,
		/// <summary>
		/// Name of <see cref="ImageAndText"/> used by the bar implementation.
		/// </summary>
		Combined = ImageAndText,
		/// <summary>
		/// Name of <see cref="TextOnlyAlways"/> used by the bar implementation.
		/// </summary>
		Textual = TextOnlyAlways
	}

	// Determine the dropdown style of list combo boxes and edit
	// boxes with a substructure.
	public enum DropDownListStyle
	{
		/// <summary>
		/// Mirrors the three Windows Forms ComboBoxStyle choices by name; keep the names matching
		/// the text used in configuration files.
		/// </summary>
		Simple,
		DropDownList,
		DropDown
	}

	// Summary:
	//     Flags provided to select the position of toolbar in its frame.
	public enum ToolbarPosition
	{
		// Summary:
		//     Toolbars may appear at the top of the attached frame at the top (in order
		//     of definition).
		Top = 0,
		//
		// Summary:
		//     Toolbars may appear at the bottom of the attached frame at the bottom (in
		//     order of definition).
		Bottom = 1,
		//
		// Summary:
		//     Toolbars may appear at the left hand edge of the attached frame (in order
		//     of definition).
		Left = 2,
		//
		// Summary:
		//     Toolbars may appear at the right hand edge of the attached frame (in order
		//     of definition).
		Right = 3,
		//
		// Summary:
		//     Toolbars are hidden.
		None = 4,
		// Kept out of sight in the bar manager's storage area.
		StorageArea = 5,
		// Floats in its own window.
		Floating = 6,
	}

	// Summary:
	//     Any classes that use the common IEnterTextActionEvents to
	//     common DesktopObject event model for signalling events.
	public interface IEnterTextActionEvents
	{
		// Summary:
		//     This event occurs when the user presses any key down. The event
		//     occurs for all keys, not restricted to just those that cause a
		//     character to appear in the text of the IListAction.
		void KeyDown(object sender, System.Windows.Forms.KeyEventArgs args);

		// Summary:
		//     This event occurs when the user releases any key. The event
		//     occurs for all keys, not restricted to just those that cause a
		//     character to appear in the text of the IListAction.
		void KeyUp(object sender, System.Windows.Forms.KeyEventArgs args);

		// Summary:
		//     This event occurs every time a key generates a character. Provides
		//     the character corresponding to the key transition. This event
		//     keeps occurring when a key is held down.
		void KeyPressed(object sender, System.Windows.Forms.KeyPressEventArgs args);

		// Summary:
		//     When a string is entered into the Action, this event is generated.
		//     When the Action is not visible, no event is generated. When the
		//     Action is being continuously edited (scrolling occurs), no events
		//     are generated until the edit process is terminated either by focus
		//     shifting somewhere else in the system or a "press return" action.
		//
		//     The event causes the Contents property of the Action to be updated.
		void TextEntered(object sender, System.EventArgs args);

		// Summary:
		//     When the MaximumTextLength field of an IEnterTextAction changes,
		//     this event occurs, invoking the respective event handler.
		void MaxLengthChanged(object sender, System.EventArgs args);

		// Summary:
		//     This event occurs when the InitialValue property of an instance
		//     of this interface changes.
		void ValueChanged(object sender, System.EventArgs args);

		// Summary:
		//     This event occurs when the Width property of an instance of this
		//     interface changes.
		void WidthChanged(object sender, System.EventArgs args);

		// Summary:
		//     This event occurs when the AutoSize property of an instance of this
		//     interface changes.
		void AutoSizeChanged(object sender, System.EventArgs args);
	}
}
