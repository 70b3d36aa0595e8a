/*
 * Holds the saved layout of one desktop element (toolbar, menu bar, tool window or document
 * window) and moves it to and from XML attributes. GetObject reads the type attribute and returns
 * an empty instance of the matching subclass. ReadLayoutInformation then fills that instance; each
 * override calls its base first, so attributes are read from the root class down, and
 * WriteLayoutInformation emits them in the same order. Several optional attributes, such as
 * unBound, isFloating and tabIdx, are written only when they differ from the default that the
 * reader restores when they are missing. CheckEqual compares two snapshots field by field and
 * stops at the first difference; the tool window version can also report that only the active flag
 * differs.
 */
namespace Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation
{
	using System;
	using System.Diagnostics;
	using System.IO;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;

	using Syncfusion.Windows.Forms.Tools;
	using Syncfusion.Runtime.Serialization;

	using Callalor.DDP.XmlDoc;
	using Callalor.DDP.DesktopServices.DesktopLayoutManager;
	using Callalor.DDP.DesktopObjects.Windows;
	using Callalor.DDP.FoundationObjects.Services;

	/// <summary>
	/// Root of the layout hierarchy: carries the element kind, an id, an access path and the
	/// unBound flag. On construction it fetches the desktop layout manager from the service
	/// manager, and the reference is left null when the registered service is not an
	/// ENGDesktopLayoutManager.
	/// </summary>
	internal class ENGLayoutInfo
	{
	#region internal types

		/// <summary>
		/// Values are written with ToString and read back by name with a case-sensitive Enum.Parse
		/// in GetObject, so renaming a member stops saved layouts of that kind from loading.
		/// </summary>
		internal enum LayoutInfoTypes
		{
			Unset,
			ToolBar,
			MenuBar,
			ToolWindow,
			DocumentWindow
		}

	#endregion internal types

	#region transferred constants

		/// <summary>
		/// Attribute names shared by the writers and readers of every subclass; a value round-trips
		/// only when both sides use the same constant.
		/// </summary>
		protected const string Token_Type               = "type";
		protected const string Token_AccessPath         = "accessPath";
		protected const string Token_Visible            = "visible";
		protected const string Token_UnBound            = "unBound";
		protected const string Token_MdiX               = "mdiX";
		protected const string Token_MdiY               = "mdiY";
		protected const string Token_MdiW               = "mdiW";
		protected const string Token_MdiH               = "mdiH";
		protected const string Token_MdiWindowState     = "mdiWindowState";
		protected const string Token_Active             = "active";
		protected const string Token_IsDocumentWindowFormat = "isDocumentWindowFormat";
		protected const string Token_IsFloating         = "isFloating";
		protected const string Token_FloatX             = "floatX";
		protected const string Token_FloatY             = "floatY";
		protected const string Token_FloatW             = "floatW";
		protected const string Token_FloatH             = "floatH";
		protected const string Token_DockStyle          = "dockStyle";
		protected const string Token_TabIdx             = "tabIdx";
		protected const string Token_IsTabSelected      = "isTabSelected";
		protected const string Token_TabGroupIdx        = "tabGroupIdx";
		protected const string Token_IsVertical         = "isVertical";
		protected const string Token_DockX              = "dockX";
		protected const string Token_DockY              = "dockY";
		protected const string Token_DockW              = "dockW";
		protected const string Token_DockH              = "dockH";

	#endregion transferred constants

	#region members

		/// <summary>
		/// Fixed by each subclass constructor; ReadLayoutInformation never sets it.
		/// </summary>
		protected LayoutInfoTypes _type = LayoutInfoTypes.Unset;

		/// <summary>
		/// The id is compared and copied, but it is neither written nor read as an XML attribute
		/// here.
		/// </summary>
		protected string _id = String.Empty;
		protected string _accessPath = String.Empty;

		protected bool _unBound = false;

		protected ENGDesktopLayoutManager _layoutManager = null;

	#endregion members

	#region constructor

		/// <summary>
		/// Parameterless subclass constructors reach this one implicitly, so every instance looks
		/// up the layout manager that the window Serializer property depends on.
		/// </summary>
		internal ENGLayoutInfo()
		{
			this._layoutManager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as ENGDesktopLayoutManager;
		}

		/// <summary>
		/// Copies the base fields from the source but looks the layout manager up again instead of
		/// taking it from the source.
		/// </summary>
		internal ENGLayoutInfo(ENGLayoutInfo info)
		{
			this._layoutManager = ServiceManager.GetInstance().QueryService(DesktopLayoutManagerService.GUID) as ENGDesktopLayoutManager;

			this._type      = info.Type;
			this._unBound   = info.UnBound;
			this._accessPath = info.AccessPath;
			this._id        = info.Id;
		}

	#endregion constructor

		protected static void CheckEqualTrace(string member)
		{
		}

		/// <summary>
		/// Returns false for null or a non-layout object, then compares type, unBound, access path
		/// and id in that order, stopping at the first mismatch. The two strings compare
		/// case-insensitively, so "Tools\Output" equals "tools\output".
		/// </summary>
		public virtual bool CheckEqual(object obj)
		{
			ENGLayoutInfo info = obj as ENGLayoutInfo;

			if (info == null)
			{
				return false;
			}

			if (this._type != info.Type)
			{
				ENGLayoutInfo.CheckEqualTrace(Token_Type);
				return false;
			}

			if (this._unBound != info.UnBound)
			{
				ENGLayoutInfo.CheckEqualTrace(Token_UnBound);
				return false;
			}

			if (String.Compare(this._accessPath, info.AccessPath, true) != 0)
			{
				ENGLayoutInfo.CheckEqualTrace(Token_AccessPath);
				return false;
			}

			if (String.Compare(this._id, info.Id, true) != 0)
			{
				ENGLayoutInfo.CheckEqualTrace("id");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Factory that maps the type attribute to a new, otherwise default subclass instance. A
		/// missing or empty attribute, the value Unset, or text that names no member returns null.
		/// Enum.Parse also accepts numeric text, so "3" yields a tool window, while an undefined
		/// number falls through the switch to null.
		/// </summary>
		internal static ENGLayoutInfo GetObject(Xml item)
		{
			string typeValue = item.GetAttrValue(Token_Type);

			if (typeValue == null || typeValue == String.Empty)
			{
				return null;
			}

			LayoutInfoTypes type;

			try
			{
				type = (LayoutInfoTypes)Enum.Parse(typeof(LayoutInfoTypes), typeValue);
				switch (type)
				{
					case LayoutInfoTypes.ToolBar:
						return new ENGToolBarLayoutInfo();

					case LayoutInfoTypes.MenuBar:
						return new ENGMenuBarLayoutInfo();

					case LayoutInfoTypes.ToolWindow:
						return new ENGToolWindowLayoutInfo();

					case LayoutInfoTypes.DocumentWindow:
						return new ENGDocumentWindowLayoutInfo();
				}
			}
			catch(System.ArgumentException ex)
			{
				Debug.WriteLine(ex.Message);
			}

			return null;
		}

		/// <summary>
		/// Appends attributes to the element the caller has already started. Overrides call this
		/// first, so type and accessPath always lead. unBound is written only when true, which
		/// matches the reader's default of false.
		/// </summary>
		internal virtual void WriteLayoutInformation(XmlTextWriter writer)
		{
			writer.WriteStartAttribute("", Token_Type, "");
			writer.WriteString((this._type).ToString());
			writer.WriteEndAttribute();

			writer.WriteStartAttribute("", Token_AccessPath, "");
			writer.WriteString(this._accessPath);
			writer.WriteEndAttribute();

			if (this._unBound)
			{
				writer.WriteStartAttribute("", Token_UnBound, "");
				writer.WriteString((this._unBound).ToString());
				writer.WriteEndAttribute();
			}
		}

		/// <summary>
		/// Leaves _type and _id untouched. unBound is reset to false first, so a missing or empty
		/// attribute yields false; a present value must be text that Boolean.Parse accepts.
		/// </summary>
		internal virtual void ReadLayoutInformation(Xml item)
		{
			this._accessPath    = item.GetAttrValue(Token_AccessPath);
			this._unBound       = false;

			if (item.GetAttrValue(Token_UnBound) != null && item.GetAttrValue(Token_UnBound).Length > 0)
			{
				this._unBound = Boolean.Parse(item.GetAttrValue(Token_UnBound));
			}
		}

		internal LayoutInfoTypes Type
		{
			get
			{
				return this._type;
			}

			set
			{
				this._type = value;
			}
		}

		internal string Id
		{
			get
			{
				return this._id;
			}

			set
			{
				this._id = value;
			}
		}

		internal string AccessPath
		{
			get
			{
				return this._accessPath;
			}

			set
			{
				this._accessPath = value;
			}
		}

		internal bool UnBound
		{
			get
			{
				return this._unBound;
			}

			set
			{
				this._unBound = value;
			}
		}
	}

	/// <summary>
	/// Adds a visibility flag shared by toolbars and menu bars.
	/// </summary>
	internal class ENGBarLayoutInfo : ENGLayoutInfo
	{
	#region members

		protected bool _visible;

	#endregion members

		internal override void WriteLayoutInformation(XmlTextWriter writer)
		{
			base.WriteLayoutInformation(writer);

			writer.WriteStartAttribute("", Token_Visible, "");
			writer.WriteString((this._visible).ToString());
			writer.WriteEndAttribute();
		}

		internal override void ReadLayoutInformation(Xml item)
		{
			// deserialize XML info
			base.ReadLayoutInformation(item);

			// Parsed without a presence check, unlike the optional attributes, so every bar
			// element must carry a visible value that Boolean.Parse accepts.
			this._visible = Boolean.Parse(item.GetAttrValue(Token_Visible));
		}

		internal bool Visible
		{
			get
			{
				return this._visible;
			}

			set
			{
				this._visible = value;
			}
		}
	}

	internal class ENGToolBarLayoutInfo : ENGBarLayoutInfo
	{
		public ENGToolBarLayoutInfo()
		{
			this._type = ENGLayoutInfo.LayoutInfoTypes.ToolBar;
		}
	}

	internal class ENGMenuBarLayoutInfo : ENGBarLayoutInfo
	{
		public ENGMenuBarLayoutInfo()
		{
			this._type = ENGLayoutInfo.LayoutInfoTypes.MenuBar;
		}
	}

	/// <summary>
	/// Adds MDI child placement (position, size and window state) and tab information, plus a
	/// lazily created AppStateSerializer for a per-window file that the layout manager names.
	/// </summary>
	internal class ENGWindowLayoutInfo : ENGLayoutInfo
	{
	#region members

		/// <summary>
		/// A value of -1 means no tab position. The tool window writer omits tabIdx values below 0,
		/// and its reader resets the field to -1.
		/// </summary>
		protected int _tabIdx = -1;
		protected bool _isTabSelected = false;
		protected Point _mdiPos;
		protected Size _mdiSize;
		protected FormWindowState _mdiState;
		protected AppStateSerializer _serializer = null;

	#endregion members

		internal ENGWindowLayoutInfo()
		{
		}

		/// <summary>
		/// Copies placement and tab state but not the serializer; the copy creates its own
		/// serializer lazily when Serializer is first read.
		/// </summary>
		internal ENGWindowLayoutInfo(ENGWindowLayoutInfo info) : base(info)
		{
			this._mdiPos = new Point(info.MdiPos.X, info.MdiPos.Y);
			this._mdiSize = new Size(info.MdiSize.Width, info.MdiSize.Height);
			this._mdiState = info.MdiState;
			this._tabIdx = info.TabIdx;
			this._isTabSelected = info.IsTabSelected;
		}

		/// <summary>
		/// After the base checks, compares MDI state, position, size, tab index and tab selection
		/// in that order; the serializer takes no part in the comparison.
		/// </summary>
		public override bool CheckEqual(object obj)
		{
			if (!base.CheckEqual(obj))
			{
				return false;
			}

			ENGWindowLayoutInfo info = obj as ENGWindowLayoutInfo;

			if (info == null)
			{
				return false;
			}

			if (!this._mdiState.Equals(info.MdiState))
			{
				ENGLayoutInfo.CheckEqualTrace("mdiState");
				return false;
			}

			if (!this._mdiPos.Equals(info.MdiPos))
			{
				ENGLayoutInfo.CheckEqualTrace("mdiPos");
				return false;
			}

			if (!this._mdiSize.Equals(info.MdiSize))
			{
				ENGLayoutInfo.CheckEqualTrace("mdiSize");
				return false;
			}

			if (this._tabIdx != info.TabIdx)
			{
				ENGLayoutInfo.CheckEqualTrace(Token_TabIdx);
				return false;
			}

			if (this._isTabSelected != info.IsTabSelected)
			{
				ENGLayoutInfo.CheckEqualTrace("tabSelected");
				return false;
			}

			return true;
		}

		internal override void WriteLayoutInformation(XmlTextWriter writer)
		{
			base.WriteLayoutInformation(writer);

			writer.WriteStartAttribute("", Token_MdiWindowState, "");
			writer.WriteString((this._mdiState).ToString());
			writer.WriteEndAttribute();

			// Position and size are written as a group, and only when the size is not 0 by 0. A
			// window at (10, 20) with an empty size therefore saves neither coordinate.
			if (this._mdiSize.IsEmpty == false)
			{
				writer.WriteStartAttribute("", Token_MdiX, "");
				writer.WriteString(this._mdiPos.X.ToString());
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("", Token_MdiY, "");
				writer.WriteString(this._mdiPos.Y.ToString());
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("", Token_MdiW, "");
				writer.WriteString(this._mdiSize.Width.ToString());
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("", Token_MdiH, "");
				writer.WriteString(this._mdiSize.Height.ToString());
				writer.WriteEndAttribute();
			}
		}

		/// <summary>
		/// Each MDI attribute is optional and is applied only when present and non-empty, with no
		/// reset beforehand. A missing value therefore keeps whatever the instance already held,
		/// which is the default on a fresh GetObject instance. Numbers must suit Int32.Parse, and
		/// the state must be a case-sensitive FormWindowState name.
		/// </summary>
		internal override void ReadLayoutInformation(Xml item)
		{
			// deserialize XML info
			base.ReadLayoutInformation(item);

			if (item.GetAttrValue(Token_MdiWindowState) != null && item.GetAttrValue(Token_MdiWindowState).Length > 0)
			{
				this._mdiState = (FormWindowState)Enum.Parse(typeof(FormWindowState), item.GetAttrValue(Token_MdiWindowState));
			}

			if (item.GetAttrValue(Token_MdiX) != null && item.GetAttrValue(Token_MdiX).Length > 0)
			{
				this._mdiPos.X = Int32.Parse(item.GetAttrValue(Token_MdiX));
			}

			if (item.GetAttrValue(Token_MdiY) != null && item.GetAttrValue(Token_MdiY).Length > 0)
			{
				this._mdiPos.Y = Int32.Parse(item.GetAttrValue(Token_MdiY));
			}

			if (item.GetAttrValue(Token_MdiW) != null && item.GetAttrValue(Token_MdiW).Length > 0)
			{
				this._mdiSize.Width = Int32.Parse(item.GetAttrValue(Token_MdiW));
			}

			if (item.GetAttrValue(Token_MdiH) != null && item.GetAttrValue(Token_MdiH).Length > 0)
			{
				this._mdiSize.Height = Int32.Parse(item.GetAttrValue(Token_MdiH));
			}
		}

		/// <summary>
		/// Creates the serializer on first read, and only when a layout manager exists and the file
		/// it names for this access path exists. Otherwise the value stays null and the lookup is
		/// repeated on the next read. The setter replaces or clears the cached instance.
		/// </summary>
		internal AppStateSerializer Serializer
		{
			get
			{
				if (this._serializer == null)
				{
					ENGDesktopLayoutManager layoutManager = this._layoutManager;

					if (layoutManager != null)
					{
						string filename = layoutManager.GetWindowSerialFileName(null, this.AccessPath, false);

						if (File.Exists(filename) == true)
						{
							// The name is passed through PrepareFileNameForSerializer, and the
							// serializer is opened in the layout manager's window layout mode.
							filename = ENGDesktopLayoutManager.PrepareFileNameForSerializer(filename);
							this._serializer = new AppStateSerializer(ENGDesktopLayoutManager.WinLayoutSerializeMode, filename);
						}
					}
				}

				return this._serializer;
			}

			set
			{
				this._serializer = value;
			}
		}

		internal FormWindowState MdiState
		{
			get
			{
				return this._mdiState;
			}

			set
			{
				this._mdiState = value;
			}
		}

		internal Point MdiPos
		{
			get
			{
				return new Point(this._mdiPos.X, this._mdiPos.Y);
			}

			set
			{
				this._mdiPos = new Point(value.X, value.Y);
			}
		}

		internal Size MdiSize
		{
			get
			{
				return new Size(this._mdiSize.Width, this._mdiSize.Height);
			}

			set
			{
				this._mdiSize = new Size(value.Width, value.Height);
			}
		}

		internal int TabIdx
		{
			get
			{
				return this._tabIdx;
			}

			set
			{
				this._tabIdx = value;
			}
		}

		internal bool IsTabSelected
		{
			get
			{
				return this._isTabSelected;
			}

			set
			{
				this._isTabSelected = value;
			}
		}
	}

	/// <summary>
	/// Adds docking and floating state and the active flag for a tool window.
	/// </summary>
	internal class ENGToolWindowLayoutInfo : ENGWindowLayoutInfo
	{
	#region members

		protected bool _active;
		protected bool _isDocumentWindowFormat;
		protected bool _isFloating;
		protected Point _floatPos;
		protected Size _floatSize;
		/// <summary>
		/// Float position, float size and dock rectangle start empty; the writer omits an empty
		/// float size and an empty dock rectangle.
		/// </summary>
		protected Rectangle _dockRect;

		/// <summary>
		/// Fill is the default dock style: the writer omits it, and the reader falls back to it.
		/// </summary>
		protected WindowDockStyle _dockStyle = WindowDockStyle.Fill;

		protected bool _includeActiveFlagInCompare = true;

	#endregion members

		internal ENGToolWindowLayoutInfo()
		{
			this._type = ENGLayoutInfo.LayoutInfoTypes.ToolWindow;
		}

		/// <summary>
		/// Copies every tool window field except _includeActiveFlagInCompare, which stays at its
		/// default of true.
		/// </summary>
		internal ENGToolWindowLayoutInfo(ENGToolWindowLayoutInfo info) : base(info)
		{
			this._type = ENGLayoutInfo.LayoutInfoTypes.ToolWindow;

			this._active = info.Active;
			this._isDocumentWindowFormat = info.IsDocumentWindowFormat;
			this._isFloating = info.IsFloating;
			this._floatPos = new Point(info.FloatPos.X, info.FloatPos.Y);
			this._floatSize = new Size(info.FloatSize.Width, info.FloatSize.Height);
			this._dockStyle = info.DockStyle;
			this._dockRect = new Rectangle(info.DockRect.Location, info.DockRect.Size);
		}

		/// <summary>
		/// Discards the differs-only-by-active result of the two-argument overload.
		/// </summary>
		public override bool CheckEqual(object obj)
		{
			bool differActiveOnly = false;
			return CheckEqual(obj, ref differActiveOnly);
		}

		/// <summary>
		/// Checks fields in a fixed order and returns at the first difference. differActiveOnly is
		/// cleared on entry and becomes true only when every other field matched and only the
		/// active flag differs.
		/// </summary>
		public bool CheckEqual(object obj, ref bool differActiveOnly)
		{
			differActiveOnly = false;
			if (!base.CheckEqual(obj))
			{
				return false;
			}

			ENGToolWindowLayoutInfo info = obj as ENGToolWindowLayoutInfo;

			if (info == null)
			{
				return false;
			}

			if (this._isDocumentWindowFormat != info.IsDocumentWindowFormat)
			{
				ENGLayoutInfo.CheckEqualTrace(Token_IsDocumentWindowFormat);
				return false;
			}

			if (this._isFloating != info.IsFloating)
			{
				ENGLayoutInfo.CheckEqualTrace(Token_IsFloating);
				return false;
			}

			if (!this._floatPos.Equals(info.FloatPos))
			{
				ENGLayoutInfo.CheckEqualTrace("floatPos");
				return false;
			}

			if (!this._floatSize.Equals(info.FloatSize))
			{
				ENGLayoutInfo.CheckEqualTrace("floatSize");
				return false;
			}
			
			if (this._dockStyle != info.DockStyle)
			{
				ENGLayoutInfo.CheckEqualTrace(Token_DockStyle);
				return false;
			}

			if (this._dockRect.X != info.DockRect.X)
			{
				ENGLayoutInfo.CheckEqualTrace("dockRectX");
				return false;
			}

			if (this._dockRect.Y != info.DockRect.Y)
			{
				// A differing dock Y is tolerated only when the active flags differ, the window is
				// docked rather than floating, and the dock style is Top or Bottom. Floating and
				// dock style were already found equal above, so testing this side covers both
				// objects. Example: both docked Bottom with Y of 400 and 450, one active and one
				// not; this check is skipped and the method ends at the active check with
				// differActiveOnly true.
				if (this._active == info.Active || this._isFloating || (this._dockStyle != WindowDockStyle.Top && this._dockStyle != WindowDockStyle.Bottom))
				{
					ENGLayoutInfo.CheckEqualTrace("dockRectY");
					return false;
				}
			}
			
			if (this._dockRect.Width != info.DockRect.Width)
			{
				ENGLayoutInfo.CheckEqualTrace("dockRectW");
				return false;
			}

			// The same tolerance applies to height, so with both windows docked Top, heights of
			// 200 and 150 and differing active flags, the comparison again reaches the active
			// check.
			if (this._dockRect.Height != info.DockRect.Height)
			{
				if (this._active == info.Active || this._isFloating || (this._dockStyle != WindowDockStyle.Top && this._dockStyle != WindowDockStyle.Bottom))
				{
					ENGLayoutInfo.CheckEqualTrace("dockRectH");
					return false;
				}
			}

			// Compared last so that the flag can report the active state as the only difference.
			if (this._active != info.Active)
			{
				differActiveOnly = true;
				ENGLayoutInfo.CheckEqualTrace(Token_Active);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Active is always written. The format, floating and tab selection flags are written only
		/// when true, tabIdx only when it is 0 or more, and dockStyle only when it is not Fill;
		/// each choice matches the default its reader restores.
		/// </summary>
		internal override void WriteLayoutInformation(XmlTextWriter writer)
		{
			base.WriteLayoutInformation(writer);

			writer.WriteStartAttribute("", Token_Active, "");
			writer.WriteString((this._active).ToString());
			writer.WriteEndAttribute();

			if (this._isDocumentWindowFormat)
			{
				writer.WriteStartAttribute("", Token_IsDocumentWindowFormat, "");
				writer.WriteString((this._isDocumentWindowFormat).ToString());
				writer.WriteEndAttribute();
			}

			if (this._isFloating == true)
			{
				writer.WriteStartAttribute("", Token_IsFloating, "");
				writer.WriteString((this._isFloating).ToString());
				writer.WriteEndAttribute();
			}

			if (this._tabIdx >= 0)
			{
				writer.WriteStartAttribute("", Token_TabIdx, "");
				writer.WriteString(this._tabIdx.ToString());
				writer.WriteEndAttribute();
			}

			if (this._isTabSelected == true)
			{
				writer.WriteStartAttribute("", Token_IsTabSelected, "");
				writer.WriteString((this._isTabSelected).ToString());
				writer.WriteEndAttribute();
			}

			if (this._dockStyle != WindowDockStyle.Fill)
			{
				writer.WriteStartAttribute("", Token_DockStyle, "");
				writer.WriteString((this._dockStyle).ToString());
				writer.WriteEndAttribute();
			}

			// Float and dock geometry are written in groups of four. A group is skipped when the
			// float size is 0 by 0, or when the dock rectangle has zero position and size.
			if (this._floatSize.IsEmpty == false)
			{
				writer.WriteStartAttribute("", Token_FloatX, "");
				writer.WriteString(this._floatPos.X.ToString());
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("", Token_FloatY, "");
				writer.WriteString(this._floatPos.Y.ToString());
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("", Token_FloatW, "");
				writer.WriteString(this._floatSize.Width.ToString());
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("", Token_FloatH, "");
				writer.WriteString(this._floatSize.Height.ToString());
				writer.WriteEndAttribute();
			}

			if (this._dockRect.IsEmpty == false)
			{
				writer.WriteStartAttribute("", Token_DockX, "");
				writer.WriteString(this._dockRect.X.ToString());
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("", Token_DockY, "");
				writer.WriteString(this._dockRect.Y.ToString());
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("", Token_DockW, "");
				writer.WriteString(this._dockRect.Width.ToString());
				writer.WriteEndAttribute();

				writer.WriteStartAttribute("", Token_DockH, "");
				writer.WriteString(this._dockRect.Height.ToString());
				writer.WriteEndAttribute();
			}

			// Uses the field rather than the property, so only a serializer already created or
			// assigned is persisted; writing never creates one.
			if(this._serializer!=null)
			{
				this._serializer.PersistNow();
			}
		}

		/// <summary>
		/// active must be present. The flags, dock style and tab values are reset to their defaults
		/// before reading, while float and dock geometry keep their earlier values when absent.
		/// </summary>
		internal override void ReadLayoutInformation(Xml item)
		{
			// deserialize XML info
			base.ReadLayoutInformation(item);

			this._active = Boolean.Parse(item.GetAttrValue(Token_Active));

			this._isDocumentWindowFormat = false;
			if (item.GetAttrValue(Token_IsDocumentWindowFormat) != null && item.GetAttrValue(Token_IsDocumentWindowFormat).Length > 0)
			{
				this._isDocumentWindowFormat = Boolean.Parse(item.GetAttrValue(Token_IsDocumentWindowFormat));
			}

			this._isFloating = false;
			if (item.GetAttrValue(Token_IsFloating) != null && item.GetAttrValue(Token_IsFloating).Length > 0)
			{
				this._isFloating = Boolean.Parse(item.GetAttrValue(Token_IsFloating));
			}
			
			if (item.GetAttrValue(Token_FloatX) != null && item.GetAttrValue(Token_FloatX).Length > 0)
			{
				this._floatPos.X = Int32.Parse(item.GetAttrValue(Token_FloatX));
			}
			
			if (item.GetAttrValue(Token_FloatY) != null && item.GetAttrValue(Token_FloatY).Length > 0)
			{
				this._floatPos.Y = Int32.Parse(item.GetAttrValue(Token_FloatY));
			}
			
			if (item.GetAttrValue(Token_FloatW) != null && item.GetAttrValue(Token_FloatW).Length > 0)
			{
				this._floatSize.Width = Int32.Parse(item.GetAttrValue(Token_FloatW));
			}
			
			if (item.GetAttrValue(Token_FloatH) != null && item.GetAttrValue(Token_FloatH).Length > 0)
			{
				this._floatSize.Height = Int32.Parse(item.GetAttrValue(Token_FloatH));
			}
			
			this._dockStyle = WindowDockStyle.Fill;

			// Runs after _isFloating is read, so a floating window always gets Fill even when a
			// dockStyle attribute is present; moving this step earlier would change that result.
			if (this._isFloating == false && item.GetAttrValue(Token_DockStyle) != null && item.GetAttrValue(Token_DockStyle).Length > 0)
			{
				this._dockStyle = (WindowDockStyle)Enum.Parse(typeof(WindowDockStyle), item.GetAttrValue(Token_DockStyle));
			}

			this._tabIdx = -1;
			if (item.GetAttrValue(Token_TabIdx) != null && item.GetAttrValue(Token_TabIdx).Length > 0)
			{
				this._tabIdx = Int32.Parse(item.GetAttrValue(Token_TabIdx));
			}

			this._isTabSelected = false;
			if (item.GetAttrValue(Token_IsTabSelected) != null && item.GetAttrValue(Token_IsTabSelected).Length > 0)
			{
				this._isTabSelected = Boolean.Parse(item.GetAttrValue(Token_IsTabSelected));
			}

			if (item.GetAttrValue(Token_DockX) != null && item.GetAttrValue(Token_DockX).Length > 0)
			{
				this._dockRect.X = Int32.Parse(item.GetAttrValue(Token_DockX));
			}
			
			if (item.GetAttrValue(Token_DockY) != null && item.GetAttrValue(Token_DockY).Length > 0)
			{
				this._dockRect.Y = Int32.Parse(item.GetAttrValue(Token_DockY));
			}

			if (item.GetAttrValue(Token_DockW) != null && item.GetAttrValue(Token_DockW).Length > 0)
			{
				this._dockRect.Width = Int32.Parse(item.GetAttrValue(Token_DockW));
			}

			if (item.GetAttrValue(Token_DockH) != null && item.GetAttrValue(Token_DockH).Length > 0)
			{
				this._dockRect.Height = Int32.Parse(item.GetAttrValue(Token_DockH));
			}
		}

		internal bool Active
		{
			get
			{
				return this._active;
			}

			set
			{
				this._active = value;
			}
		}

		internal bool IsDocumentWindowFormat
		{
			get
			{
				return this._isDocumentWindowFormat;
			}

			set
			{
				this._isDocumentWindowFormat = value;
			}
		}

		internal bool IsFloating
		{
			get
			{
				return this._isFloating;
			}

			set
			{
				this._isFloating = value;
			}
		}

		internal Point FloatPos
		{
			get
			{
				return new Point(this._floatPos.X, this._floatPos.Y);
			}

			set
			{
				this._floatPos = new Point(value.X, value.Y);
			}
		}

		internal Size FloatSize
		{
			get
			{
				return new Size(this._floatSize.Width, this._floatSize.Height);
			}

			set
			{
				this._floatSize = new Size(value.Width, value.Height);
			}
		}

		internal WindowDockStyle DockStyle
		{
			get
			{
				return this._dockStyle;
			}

			set
			{
				this._dockStyle = value;
			}
		}

		internal bool IncludeActiveFlagInCompare
		{
			get
			{
				return this._includeActiveFlagInCompare;
			}

			set
			{
				this._includeActiveFlagInCompare = value;
			}
		}

		/// <summary>
		/// Maps the Syncfusion docking style to the desktop's own: Right to None, Left to Tab, Top
		/// and Bottom to themselves, and any other value to Fill.
		/// </summary>
		internal static WindowDockStyle ConvertToWindowDockStyle(DockingStyle style)
		{
			WindowDockStyle ret = WindowDockStyle.Fill;

			switch (style)
			{
				case DockingStyle.Right:
					ret = WindowDockStyle.None;
					break;

				case DockingStyle.Left:
					ret = WindowDockStyle.Tab;
					break;

				case DockingStyle.Top:
					ret = WindowDockStyle.Top;
					break;

				case DockingStyle.Bottom:
					ret = WindowDockStyle.Bottom;
					break;
			}

			return ret;
		}

		internal Rectangle DockRect
		{
			get
			{
				return new Rectangle(this._dockRect.Location, this._dockRect.Size);
			}

			set
			{
				this._dockRect = new Rectangle(value.Location, value.Size);
			}
		}

		/// <summary>
		/// Reverses ConvertToWindowDockStyle for the four mapped values. Fill and any other style
		/// become DockingStyle.None, which the forward conversion turns back into Fill.
		/// </summary>
		internal static DockingStyle ConvertToSFDockStyle(WindowDockStyle style)
		{
			DockingStyle ret = DockingStyle.None;

			switch (style)
			{
				case WindowDockStyle.None:
					ret = DockingStyle.Right;
					break;

				case WindowDockStyle.Tab:
					ret = DockingStyle.Left;
					break;

				case WindowDockStyle.Top:
					ret = DockingStyle.Top;
					break;

				case WindowDockStyle.Bottom:
					ret = DockingStyle.Bottom;
					break;
			}

			return ret;
		}
	}
}
