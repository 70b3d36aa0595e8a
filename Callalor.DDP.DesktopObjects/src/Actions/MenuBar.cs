using System;
using System.Xml;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopObjects.Resources;
using System.Drawing;

namespace Callalor.DDP.DesktopObjects.Actions
{
	/// <summary>
	/// This class is the MenuBar specific DesktopObject. MenuBar is a class which contains the menubar items.
	/// </summary>
	public class Menubar : ActionContainer
	{
		#region static data members
		/// <summary>
		/// This data member is static. It holds the information whether the menubars are visible or not. By default, the menubars are visible.
		/// </summary>
		public static bool ShowMenuBars 
		{
			get 
			{
				// The value lives in the shared StaticObjectsPool, not a static field, and is
				// registered as true on first access.
				if(!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBars"))
				{
					//Default: ShowMenuBars==true
					StaticObjectsPool.RegisterStaticObject( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBars", true );
				}
				return (bool) ( StaticObjectsPool.GetValue( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBars" ) );
			}

			set 
			{
				if(!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBars"))
				{
					//Default: ShowMenuBars==true
					StaticObjectsPool.RegisterStaticObject( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBars", true );
				}
				// The setter always raises ShowMenuBarsChanged, even when the value doesn't
				// change.
				StaticObjectsPool.SetValue( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBars", value );

				if ( StaticObjectsPool.IsVariableRegistered( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged" ) )
				{
					EventData filterArgs = StaticObjectsPool.GetValue( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged" ) as EventData;
					if ( null != filterArgs && null != filterArgs.EventHandlerList[filterArgs.EventKey] )
					{
						// Each handler is invoked through reflection with a null sender and
						// EventArgs.Empty.
						System.Delegate[] deles = filterArgs.EventHandlerList[filterArgs.EventKey].GetInvocationList();						
						// Exceptions from handlers reach here wrapped in
						// TargetInvocationException, because Method.Invoke is used.
						object[] p = {null,EventArgs.Empty};

						foreach (System.Delegate del in deles)
						{
							del.Method.Invoke(del.Target,p);
						}
					} 
				}
			}
		}

		#endregion

		#region Event Handling
		/// <summary>
		/// Handlers are stored in an EventHandlerList inside the pool, so the event is shared by
		/// everyone using that pool.
		/// </summary>
		public static event System.EventHandler ShowMenuBarsChanged
		{
			add 
			{
				//Initilitation
				if(!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged"))
				{	
					// The EventData entry is created lazily, the first time a handler is added or
					// removed.
					StaticObjectsPool.RegisterStaticObject( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged", new EventData( new System.ComponentModel.EventHandlerList(), new object() ) );
				}
				if ( StaticObjectsPool.GetValue( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged" ) is EventData )
				{
					( StaticObjectsPool.GetValue( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged" ) as EventData ).EventHandlerList.AddHandler( ( StaticObjectsPool.GetValue( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged" ) as EventData ).EventKey, value );
				}
			}

			remove 
			{
				//Initilitation
				if(!StaticObjectsPool.IsVariableRegistered("Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged"))
				{					
					StaticObjectsPool.RegisterStaticObject( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged", new EventData( new System.ComponentModel.EventHandlerList(), new object() ) );
				}
				if ( StaticObjectsPool.GetValue( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged" ) is EventData )
				{
					( StaticObjectsPool.GetValue( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged" ) as EventData ).EventHandlerList.RemoveHandler( ( StaticObjectsPool.GetValue( "Callalor.DDP.DesktopObjects.Actions.MenuBar.ShowMenuBarsChanged" ) as EventData ).EventKey, value );
				}
			}
		}
		/// <summary>
		/// Occurs when the Enabled property value changes.
		/// </summary>
		public event System.EventHandler EnabledChanged;

		/// <summary>
		/// Occurs when the Location property value changes.
		/// </summary>
		public event LocationChangedEventHandler LocationChanged;

		/// <summary>
		/// Occurs when the Size property value changes.
		/// </summary>
		public event Callalor.DDP.DesktopObjects.Windows.ResizeEventHandler Resize;

		/// <summary>
		/// Occurs when the bar is shown on the desktop.
		/// </summary>
		public event BarShownEventHandler BarShown; 

		/// <summary>
		/// Occurs when the bar is hidden on the desktop.
		/// </summary>
		public event BarHiddenEventHandler BarHidden; 
		#endregion

		#region data members
		/// <summary>
		/// Created once in the constructor; the Title property exposes this same instance.
		/// </summary>
		private readonly ResourceString _title;
		protected Point _location = new Point();
		protected Size _size = new Size();
		private bool _enabled = true;
		private bool _visible = true;
		#endregion

		#region constructors
		/// <summary>
		/// Initialises a new instance of the <see cref="Menubar"/> class.
		/// This constructor creates the title resource string.
		/// </summary>
		protected internal Menubar() : base()
		{
			this._title = new ResourceString(this, "Title");
		}
		#endregion

		#region properties
		/// <summary>
		/// Determines if the menubar is enabled or disabled
		/// </summary>
		public bool Enabled 
		{
			get 
			{ 
				return _enabled; 
			}
			
			set 
			{ 
				_enabled = value; 
				this.OnEnabledChanged();
				NotifyParent(this);
			}
		}
		
		/// <summary>
		/// Determines if the menubar is visible or not.
		/// </summary>
		public bool Visible 
		{
			get 
			{ 
				return _visible; 
			}
			
			set 
			{ 
				_visible = value; 
				// Only Shown or Hidden is raised, according to the new value, even if the value
				// didn't change.
				if(_visible)
				{
					if (BarShown != null)
					{
						BarShown(this, EventArgs.Empty);
					}
				}
				else
				{
					if (BarHidden != null)
					{
						BarHidden(this, EventArgs.Empty);
					}
				}
				NotifyParent(this);
			}
		}
		
		/// <summary>
		/// Property value determines the visible position of the menubar
		/// </summary>
		public Point Location 
		{
			get 
			{ 
				return _location; 
			}
			
			set 
			{ 
				_location = value; 
				this.OnLocationChanged();
				NotifyParent(this);
			}
		}

		/// <summary>
		/// Property value determines the visible size of the menubar
		/// </summary>
		public Size Size 
		{
			get 
			{ 
				return _size; 
			}
			
			set 
			{ 
				_size = value; 
				this.OnResize();
				NotifyParent(this);
			}
		}
		public ResourceString Title
		{
			get {return this._title; }
		}

		#endregion


		#region Event Handling

		/// <summary>
		/// Raises EnabledChanged directly and bypasses the virtual OnEnabledChanged.
		/// </summary>
		protected bool SetEnabled
		{
			set 
			{ 
				_enabled = value; 
				//Fall of exceptions in MenuBarExtender
				if (EnabledChanged != null) 
				{
					EnabledChanged(this,System.EventArgs.Empty);
				}

				NotifyParent(this); 
			}
		}

		/// <summary>
		/// Duplicates the Visible setter but doesn't go through the virtual OnBarShown or
		/// OnBarHidden.
		/// </summary>
		protected bool SetVisible
		{
			set 
			{ 
					_visible = value; 
				if(_visible)
				{
					if (BarShown != null)
					{
						BarShown(this, EventArgs.Empty);
					}
				}
				else
				{
					if (BarHidden != null)
					{
						BarHidden(this, EventArgs.Empty);
					}
				}

				NotifyParent(this); 
			}
		}

		protected System.Drawing.Point SetLocation
		{
			set 
			{ 
				_location = value; 
				//Fall of exceptions in MenuBarExtender
				if(LocationChanged != null)
				{
					LocationChanged(this, System.EventArgs.Empty);
				}
				NotifyParent(this); 
			}
		}

		protected System.Drawing.Size SetSize
		{
			set 
			{ 
				_size = value; 
				//Fall of exceptions in MenuBarExtender
				if (Resize != null) {
					Resize(this,System.EventArgs.Empty);
				}

				NotifyParent(this); 
			}
		}

		/// <summary>
		/// Behandlung des Events "OnEnabledChanged".
		/// </summary>
		protected virtual void OnEnabledChanged() 
		{
			if (EnabledChanged != null)
			{
				EnabledChanged(this, System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Behandlung des Events "OnLocationChanged".
		/// </summary>
		protected virtual void OnLocationChanged() 
		{
			if (LocationChanged != null)
			{
				LocationChanged(this, System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Behandlung des Events "OnResize".
		/// </summary>
		protected virtual void OnResize() 
		{
			if (Resize != null)
			{
				Resize(this, System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Behandlung des Events "BarShown".
		/// </summary>
		protected virtual void OnBarShown() 
		{
			if (BarShown != null)
			{
				BarShown(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Behandlung des Events "BarHidden".
		/// </summary>
		protected virtual void OnBarHidden() 
		{
			if (BarHidden != null)
			{
				BarHidden(this, EventArgs.Empty);
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// Kopiert Enabled, Visible, Size und Location auf das Zielobjekt.
		/// </summary>
		protected internal override void CopyTo(DesktopObject destination)
		{
			// A hard cast; the fields are copied without raising change events. Title isn't copied
			// here.
			Menubar menuBar = (Menubar)destination;	
			menuBar._enabled = this._enabled;
			menuBar._visible = this._visible;
			menuBar._size = this._size;
			menuBar._location = this._location;
			base.CopyTo(destination);
		}

		protected internal override void Deserialize(XmlReader reader) {
		  // Visible and Enabled default to true; Location and Size default to 0,0. Each setter
		  // raises its event while loading.
		  Visible = _xmlHelper.ReadBooleanAttribute("Visible", reader, true);
		  Enabled = _xmlHelper.ReadBooleanAttribute("Enabled", reader, true);
		  Location = _xmlHelper.ReadPointAttribute("Location", reader, new Point(0, 0));
		  Size = _xmlHelper.ReadSizeAttribute("Size", reader, new Size(0, 0));
		  base.Deserialize(reader);
		}

		/// <summary>
		/// Die Methode schreibt alle Menubar Inhalte ins XML-Format.
		/// </summary>
		protected internal override void WriteProperties( XmlWriter xmlWriter )
		{
			base.WriteProperties(xmlWriter);

			// write properties of this class
			_xmlHelper.WriteBooleanAttribute( "Visible", xmlWriter, this.Visible );
			// The write order matches the read order in Deserialize.
			_xmlHelper.WriteBooleanAttribute( "Enabled", xmlWriter, this.Enabled );
			_xmlHelper.WritePointAttribute( "Location", xmlWriter, this.Location );
			_xmlHelper.WriteSizeAttribute( "Size", xmlWriter, this.Size );
			base.WriteChildListProperties(xmlWriter);
		}

		#endregion

		/// <summary>
		/// Returns the xml element for the class
		/// </summary>
		/// <returns>String with the xml element name</returns>
		protected internal override string GetXmlElement() {
			return "Menubar";
		}
	}
}
