/*
 * Declares the lifecycle states of desktop objects, the callbacks that report their transitions
 * and changes, an interface giving settable access to a parent, and two constant-only structs of
 * attribute and element name strings. DesktopObjectState members are numbered from zero in
 * declaration order, so inserting one renumbers every later member and any stored or compared
 * numeric value. IDesktopObjectEvents has callbacks for Creating, Created, Destroying, Destroyed
 * and Owned, but none for Constructed, CreationFailed or Limbo. The two structs hold no instance
 * fields; every member is a compile-time constant read through the type name.
 */
using System;
using System.Resources;

using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.DesktopObjects
{
	/// <summary>
	/// States an object moves through in its lifetime; CreationFailed marks a creation attempt that
	/// did not complete, apart from Created; Destroyed and Limbo end it, with and without owner.
	/// </summary>
	public enum DesktopObjectState
	{
		/// <summary>
		/// No state available/Do not care
		/// </summary>
		Undefined,
		/// <summary>
		/// DesktopObject has been created, but not owned yet
		/// </summary>
		Constructed,
		/// <summary>
		/// DesktopObject has been created and its owner has been set
		/// </summary>
		Owned,
		/// <summary>
		/// DesktopObject is creating itself
		/// </summary>
		Creating,
		/// <summary>
		/// DesktopObject has been completely created
		/// </summary>
		Created,
		/// <summary>
		/// DesktopObject is destroying itself
		/// </summary>
		Destroying,
		/// <summary>
		/// DesktopObject has failed to create itself
		/// </summary>
		CreationFailed,
		/// <summary>
		/// DesktopObject has been destroyed and still has its owner
		/// </summary>
		Destroyed,
		/// <summary>
		/// DesktopObject has been destroyed and has no owner
		/// </summary>
		Limbo
	}

	/// <summary>
	/// Interface for events of DesktopObjects
	/// </summary>
	public interface IDesktopObjectEvents
	{
		#region Methods

		/// <summary>
		/// Event method for creation events
		/// </summary>
		void Creating(object sender, EventArgs args);
		/// <summary>
		/// Event method for creation events
		/// </summary>
		void Created(object sender, EventArgs args);
		/// <summary>
		/// Event method for destruction events
		/// </summary>
		void Destroying(object sender, EventArgs args);
		/// <summary>
		/// Event method for destruction events
		/// </summary>
		void Destroyed(object sender, EventArgs args);
		/// <summary>
		/// Event method for proerty changes
		/// </summary>
		void PropertyChanged(object sender, PropertyChangedEventArgs args);
		/// <summary>
		/// Event method for changing the owner
		/// </summary>
		void Owned(object sender, EventArgs args);
		/// <summary>
		/// Event method for changing the active state
		/// </summary>
		void ActiveStateChanged(object sender, EventArgs args);

		#endregion
	}

	/// <summary>
	/// Parent is typed as DesktopObject and has a setter, so a caller can reassign an object's
	/// parent through this interface alone, apart from the event callbacks. NameProvided has only a
	/// getter here, so each implementer decides when it reports true.
	/// </summary>
	public interface IDesktopObjectInternal
	{
		#region Methods
		//
		//For internal set access to parent, e.g. during deserialization from XML
		DesktopObject Parent {get; set;}
		//
		bool NameProvided {get;}
		#endregion
	}
	/// <summary>
	/// Grouping the names as constants lets callers write DesktopAttribute.Name without an
	/// instance. A const value is substituted at each use when compiled, so changing a value here
	/// changes the name every use site looks up. Each value spells its own member name, so renaming
	/// a member without touching its value keeps the text that existing data matches.
	/// </summary>
	internal struct DesktopAttribute
	{
		//Commonly used property name strings
		public const string AccessPath = "AccessPath";
		/// <summary>
		/// Same text as DesktopElement.ActionReference; which struct is used tells whether it names
		/// an attribute or an element, not the string itself.
		/// </summary>
		public const string ActionReference = "ActionReference";
		/// <summary>
		/// DesktopConvert.StringToActionViewStyle is the converter for this enum; it maps
		/// "TextOnly" to TextOnlyAlways and any unmatched text to Default.
		/// </summary>
		public const string ActionViewStyle = "ActionViewStyle";
		public const string Active = "Active";
		public const string Alignment = "Alignment";
		public const string Assembly = "Assembly";
		public const string AssemblyName = "AssemblyName";
		public const string AutoSize = "AutoSize";
		public const string AlwaysShowCaption = "AlwaysShowCaption";
		public const string BackColor = "BackColor";
		public const string BaseName = "BaseName";
		public const string BeginGroup = "BeginGroup";
		public const string BGImageAlign = "BGImageAlign";
		public const string BGImagePos = "BGImagePos";
		public const string Blinking = "Blinking";
		public const string BorderColor = "BorderColor";
		public const string BorderSpacing = "BorderSpacing";
		public const string BorderStyle = "BorderStyle";
		public const string Capacity = "Capacity";
		public const string Command = "Command";
		public const string CommandArgument = "CommandArgument";
		/// <summary>
		/// Distinct from Command above. DesktopConvert.StringToCommand accepts any GUID text the
		/// Guid constructor parses and looks the command up in its braced form.
		/// </summary>
		public const string CommandGUID = "CommandGUID";
		public const string Constant = "Constant";
		public const string ControlBox = "ControlBox";
		public const string ControlTypeName = "ControlTypeName";
		public const string CurrentState = "CurrentState";
		public const string DefaultFileName = "DefaultFileName";
		public const string DefaultPosition = "DefaultPosition";
		public const string Description = "Description";
		public const string DesktopObjectPoolGUID = "DesktopObjectPoolGUID";
		public const string DisabledValue = "DisabledValue";
		public const string DisconnectedValue = "DisconnectedValue";
		public const string DropDownAutoSize = "DropDownAutoSize";
		public const string DropDownListStyle = "DropDownListStyle";
		public const string DropDownWidth = "DropDownWidth";
		public const string Enabled = "Enabled";
		public const string EnabledValue = "EnabledValue";
		public const string FGImageAlign = "FGImageAlign";
		public const string FGImagePos = "FGImagePos";
		public const string FGImageType = "FGImageType";
		public const string Filename = "Filename";
		public const string FilterKeyStroke = "FilterKeyStroke";
		public const string ForeColor = "ForeColor";
		public const string ForeColorBlinking = "ForeColorBlinking";
		public const string FriendlyName = "FriendlyName";
		public const string GUID = "GUID";
		public const string Height = "Height";
		public const string HelpButton = "HelpButton";
		public const string Highlighted = "Highlighted";
		public const string HighlightedForeColor = "HighlightedForeColor";
		public const string HorizontalPadding = "HorizontalPadding";
		public const string Index = "Index";
		public const string IsActive = "IsActive";
		public const string IsCustomizable = "IsCustomizable";
		public const string Key = "Key";
		public const string KeyCode = "KeyCode";
		public const string LinkGUID = "LinkGUID";
		public const string Location = "Location";
		public const string MaximizeBox = "MaximizeBox";
		public const string MaxLength = "MaxLength";
		public const string MaxWidth = "MaxWidth";
		public const string MinimizeBox = "MinimizeBox";
		public const string MinWidth = "MinWidth";
		/// <summary>
		/// The matching converters in DesktopConvert fall back to OkCancel for buttons and Bottom
		/// for layout when the text is unmatched.
		/// </summary>
		public const string ModalDialogButtons = "ModalDialogButtons";
		public const string ModalDialogLayoutStyle = "ModalDialogLayoutStyle";
		public const string Name = "Name";
		public const string Opened = "Opened";
		public const string OptionGroup = "OptionGroup";
		public const string PanelDockside = "PanelDockside";
		public const string PanelType = "PanelType";
		public const string Pressed = "Pressed";
		public const string Priority = "Priority";
		public const string ProgID = "ProgID";
		public const string PropertyName = "PropertyName";
		public const string Resizable = "Resizable";
		public const string SelectedIndex = "SelectedIndex";
		public const string ShowInTaskBar = "ShowInTaskBar";
		public const string Size = "Size";
		public const string Spacing = "Spacing";
		public const string Table = "Table";
		public const string Text2Pos = "Text2Pos";
		public const string TextAlign = "TextAlign";
		public const string TextPos = "TextPos";
		public const string Token = "Token";
		public const string ToolbarPosition = "ToolbarPosition";
		public const string Type = "Type";
		public const string URI = "URI";
		/// <summary>
		/// Same text as DesktopElement.UserFriendlyName; the two differ only in role.
		/// </summary>
		public const string UserFriendlyName = "UserFriendlyName";
		public const string UserStateImage = "UserStateImage";
		public const string UserImageAlign = "UserImageAlign";
		public const string UserImagePos = "UserImagePos";
		public const string Value = "Value";
		public const string VerticalPadding = "VerticalPadding";
		public const string Visible = "Visible";
		public const string Width = "Width";
		public const string WindowState = "WindowState";
		/// <summary>
		/// Member order carries no meaning; each constant is reached by its name, so new entries
		/// can go anywhere.
		/// </summary>
		public const string KeepHostedControlAlive = "KeepHostedControlAlive";

	}
	/// <summary>
	/// Unlike DesktopAttribute, three values here differ from their member names:
	/// ActiveStateCollection, LocalReferenceByTypeAndNameInfo and ReferenceByGUIDInfo. Code
	/// matching text must use the value, not the member name.
	/// </summary>
	internal struct DesktopElement
	{
		//Commonly used element name strings
		public const string ActionCategory = "ActionCategory";
		public const string ActionCategoryCollection = "ActionCategoryCollection";
		public const string ActionCategoryReference = "ActionCategoryReference";
		public const string ActionCollection = "ActionCollection";
		public const string ActionGroup = "ActionGroup";
		public const string ActionGroupCollection = "ActionGroupCollection";
		public const string ActionGroupItemList = "ActionGroupItemList";
		public const string ActionGroupSlotItem = "ActionGroupSlotItem";
		public const string ActionGroupSlotItemReference = "ActionGroupSlotItemReference";
		public const string ActionReference = "ActionReference";
		public const string ActionSeparatorItem = "ActionSeparatorItem";
		public const string ActionSubListItem = "ActionSubListItem";
		public const string ActionViewItem = "ActionViewItem";
		public const string ActiveState = "ActiveState";
		/// <summary>
		/// The text is "ActiveStates", not the member name, so the other collection names' pattern
		/// of item name plus Collection does not hold here.
		/// </summary>
		public const string ActiveStateCollection = "ActiveStates";
		public const string ActiveStateReference = "ActiveStateReference";
		public const string AssemblyResourceDescription = "AssemblyResourceDescription";
		public const string DefaultResourceDescription = "DefaultResourceDescription";
		public const string CommandAction = "CommandAction";
		public const string Context = "Context";
		public const string ContextCollection = "ContextCollection";
		public const string ContextMenu = "ContextMenu";
		public const string ContextMenuCollection = "ContextMenuCollection";
		public const string ContextReference = "ContextReference";
		public const string CustomProperties = "CustomProperties";
		public const string DesktopObjectPool = "DesktopObjectPool";
		public const string DesktopObjectReference = "DesktopObjectReference";
		public const string DocumentWindow = "DocumentWindow";
		public const string DocumentWindowCollection = "DocumentWindowCollection";
		public const string DynamicSubListAction = "DynamicSubListAction";
		public const string EnterTextAction = "EnterTextAction";
		public const string Font = "Font";
		public const string HostControlAction = "HostControlAction";
		public const string HostedCOMControlDescription = "HostedCOMControlDescription";
		public const string HostedControlDescriptionCollection = "HostedControlDescriptionCollection";
		public const string HostedControlDescriptionReference = "HostedControlDescriptionReference";
		public const string HostedURIDescription = "HostedURIDescription";
		public const string HostedUserControlDescription = "HostedUserControlDescription";
		public const string HostedExternalApplicationDescription = "HostedExternalApplicationDescription";
		public const string BelsaroResourceDescription = "BelsaroResourceDescription";
		public const string KeyStroke = "KeyStroke";
		public const string KeyStrokeContext = "KeyStrokeContext";
		public const string KeyStrokedAction = "KeyStrokedAction";
		/// <summary>
		/// The Info suffix exists only in the member name; the text ends at TypeAndName.
		/// </summary>
		public const string LocalReferenceByTypeAndNameInfo = "LocalReferenceByTypeAndName";
		public const string Menubar = "Menubar";
		public const string MenubarCollection = "MenubarCollection";
		public const string MLSResourceDescription = "MLSResourceDescription";
		public const string ModalForm = "ModalForm";
		public const string ModalFormCollection = "ModalFormCollection";
		public const string Panel = "Panel";
		public const string PanelCollection = "PanelCollection";
		public const string PanelKey = "PanelKey";
		public const string PanelKeyCollection = "PanelKeyCollection";
		public const string Property = "Property";
		public const string PropertyToContextBinder = "PropertyToContextBinder";
		public const string PropertyToContextBinderCollection = "PropertyToContextBinderCollection";
		/// <summary>
		/// As above, the text drops the Info suffix.
		/// </summary>
		public const string ReferenceByGUIDInfo = "ReferenceByGUID";
		public const string ReferencedType = "ReferencedType";
		public const string ResourceDescriptionCollection = "ResourceDescriptionCollection";
		public const string ResourceDescriptionReference = "ResourceDescriptionReference";
		public const string ResourceIcon = "ResourceIcon";
		public const string ResourceImage = "ResourceImage";
		public const string ResourceString = "ResourceString";
		public const string ResourceStringList = "ResourceStringList";
		public const string SelectFromListAction = "SelectFromListAction";
		public const string Statusbar = "Statusbar";
		public const string StatusbarCollection = "StatusbarCollection";
		public const string StatusbarControlPanelDescription = "StatusbarControlPanelDescription";
		public const string StatusbarImagePanelDescription = "StatusbarImagePanelDescription";
		public const string StatusbarPanelCollection = "StatusbarPanelCollection";
		public const string StatusbarPanelDescriptionReference = "StatusbarPanelDescriptionReference";
		public const string StatusbarPanelList = "StatusbarPanelList";
		public const string StatusbarTextPanelDescription = "StatusbarTextPanelDescription";
		public const string StatusbarPanel = "StatusbarPanel";
		public const string ToggleStateAction = "ToggleStateAction";
		public const string Toolbar = "Toolbar";
		public const string ToolbarCollection = "ToolbarCollection";
		public const string ToolWindow = "ToolWindow";
		public const string ToolWindowCollection = "ToolWindowCollection";
		public const string UserFriendlyName = "UserFriendlyName";
		public const string UserFriendlyNameCollection = "UserFriendlyNameCollection";
		public const string UserObject = "UserObject";
		public const string UserObjectCollection = "UserObjectCollection";
	}
}
