using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopObjects.UserFriendlyNames;
using Callalor.DDP.DesktopObjects.UnitTest;
using Callalor.DDP.DesktopObjects.Visitors;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.DesktopObjects.Exceptions;

using Callalor.DDP.DesktopObjects.References;

// In this namespace there is a pool object that inherits from the base desktop object.
// This pool object ensures the uniquiness of the name and offers factory methods for creating unique desktop objects.

namespace Callalor.DDP.DesktopObjects.DesktopObjectPools
{
	/// <summary>This class is the pool for desktop objects inheriting system wide uniqueness.
	/// It realizes the Pool/Prototype pattern.</summary>
	public class DesktopObjectPool : DesktopObject, IDesktopObjectPoolInternal, IUnitTestDesktopObjectPool
	{
		/// <summary>A hash table which contains the event delegates</summary>
		// The key value contains the AccessPath and the DesktopObjectType
		private readonly Hashtable _observers;
		// member attribues
		private readonly ActionCategoryCollection _actionCategories;
		private readonly ActionGroupCollection _actionGroups;
		private readonly ActionCollection _actions;
		private readonly ContextMenuCollection _contextMenus;

		private readonly ContextCollection _contexts;

		private readonly ResourceDescriptionReference _defaultResourceDescription;
		private readonly DocumentWindowCollection _documentWindows;
		private readonly HostedControlDescriptionCollection _hostedControlDescriptions;
		private readonly MenubarCollection _menubars;
		private readonly ModalFormCollection _modalForms;

		private readonly ResourceDescriptionCollection _resourceDescriptions;
		private readonly StatusbarPanelCollection _statusbarPanels;
		private readonly StatusbarCollection _statusBars;
		private readonly ToolbarCollection _toolbars;
		private readonly ToolWindowCollection _toolWindows;
		private readonly UserFriendlyNameCollection _userFriendlyNames;
		private bool _guidProvided = true;

		private object _ownerObject;
		/// <summary>Constructs a new instance of the class.</summary>
		protected internal DesktopObjectPool()
		{
			// The pool handles failures for itself; the action factories below give each new
			// action this pool as its FailureHandler too.
			FailureHandler = this;
			// create the object instances.
			_documentWindows = new DocumentWindowCollection( this, "DocumentWindows" );
			_contexts = new ContextCollection( this, "Contexts" );

			_statusbarPanels = new StatusbarPanelCollection( this, "StatusbarPanels" );
			_statusBars = new StatusbarCollection( this, "Statusbars" );

			_hostedControlDescriptions = new HostedControlDescriptionCollection( this,
			                                                                     "HostedControlDescriptions" );

			_modalForms = new ModalFormCollection( this, "ModalFormCollection" );

			// actions
			_actionGroups = new ActionGroupCollection( this, "ActionGroups" );
			_actions = new ActionCollection( this, "Actions" );

			_menubars = new MenubarCollection( this, "Menubars" );

			_toolbars = new ToolbarCollection( this, "Toolbars" );

			_contextMenus = new ContextMenuCollection( this, "ContextMenus" );

			_actionCategories = new ActionCategoryCollection( this, "ActionCategories" );


			// windows
			_toolWindows = new ToolWindowCollection( this, "ToolWindows" );

			_userFriendlyNames = new UserFriendlyNameCollection( this, "UserFriendlyNames" );

			_resourceDescriptions = new ResourceDescriptionCollection( this, "ResourceDescriptions" );

			_defaultResourceDescription = new ResourceDescriptionReference( this, "DefaultResourceDescription" );



			// link the add  and remove events for the flat use case
			_userFriendlyNames.ObjectAdded += ObjectAddedEventHandler;
			_resourceDescriptions.ObjectAdded += ObjectAddedEventHandler;
			_contexts.ObjectAdded += ObjectAddedEventHandler;
			_statusbarPanels.ObjectAdded += ObjectAddedEventHandler;
			_statusBars.ObjectAdded += ObjectAddedEventHandler;
			_actions.ObjectAdded += ObjectAddedEventHandler;
			_menubars.ObjectAdded += ObjectAddedEventHandler;
			_toolbars.ObjectAdded += ObjectAddedEventHandler;
			_contextMenus.ObjectAdded += ObjectAddedEventHandler;
			_actionGroups.ObjectAdded += ObjectAddedEventHandler;
			_actionCategories.ObjectAdded += ObjectAddedEventHandler;
			_toolWindows.ObjectAdded += ObjectAddedEventHandler;
			_documentWindows.ObjectAdded += ObjectAddedEventHandler;
			_hostedControlDescriptions.ObjectAdded += ObjectAddedEventHandler;
			_modalForms.ObjectAdded += ObjectAddedEventHandler;

			_userFriendlyNames.ObjectRemoved += ObjectRemovedEventHandler;
			_resourceDescriptions.ObjectRemoved += ObjectRemovedEventHandler;
			_contexts.ObjectRemoved += ObjectRemovedEventHandler;
			_statusbarPanels.ObjectRemoved += ObjectRemovedEventHandler;
			_statusBars.ObjectRemoved += ObjectRemovedEventHandler;
			_actions.ObjectRemoved += ObjectRemovedEventHandler;
			_menubars.ObjectRemoved += ObjectRemovedEventHandler;
			_toolbars.ObjectRemoved += ObjectRemovedEventHandler;
			_contextMenus.ObjectRemoved += ObjectRemovedEventHandler;
			_actionGroups.ObjectRemoved += ObjectRemovedEventHandler;
			_actionCategories.ObjectRemoved += ObjectRemovedEventHandler;
			_toolWindows.ObjectRemoved += ObjectRemovedEventHandler;
			_documentWindows.ObjectRemoved += ObjectRemovedEventHandler;
			_hostedControlDescriptions.ObjectRemoved += ObjectRemovedEventHandler;
			_modalForms.ObjectRemoved += ObjectRemovedEventHandler;

			// This is created last, but it is still in place before any handler runs, because
			// collections raise add and remove events only after the constructor has finished.
			_observers = new Hashtable();
		}

		/// <summary>Generates a new Guid. If not requested in the constructor, the object will always
		/// have no Guid.</summary>
		public void GenerateGuid()
		{
			// Once a Guid is generated here, IsGuidProvided reports false. The flag is true only
			// while GUID came from outside.
			_guidProvided = false;
			// The "B" format gives braces around hyphenated hex digits, which is the form
			// VerifyGuidString is later asked to accept in Create.
			GUID = Guid.NewGuid().ToString( "B" );
		}

		/// <summary>Indicates if the Guid is provided.</summary>
		/// <returns>True if the Guid is provided, otherwise false.</returns>
		public bool IsGuidProvided()
		{
			return _guidProvided;
		}

		private HandleFailure _handleFailureEvent;

		/// <summary>Event for delegate registration to handle the failure</summary>
		public event HandleFailure HandleFailureEvent
		{
			// Synchronized accessors lock on the pool instance itself, so external code that locks
			// the pool blocks event subscription.
			[MethodImpl( MethodImplOptions.Synchronized )]
			add { _handleFailureEvent += value; }
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove { _handleFailureEvent -= value; }
		}

		/// <summary>Raises the HandleFailureEvent</summary>
		/// <param name="failureStructure">Information about the failure</param>
		internal void OnHandleFailure( FailureStructure failureStructure )
		{
			if ( _handleFailureEvent != null )
			{
				_handleFailureEvent( failureStructure );
			}
		}

		/// <summary>Gets the resource descriptions.</summary>
		/// <value>The resource descriptions.</value>
		public ResourceDescriptionCollection ResourceDescriptions
		{
			get { return _resourceDescriptions; }
		}

		/// <summary>Gets the context descriptions.</summary>
		/// <value>The context descriptions.</value>
		public ContextCollection Contexts
		{
			get { return _contexts; }
		}

		/// <summary>Gets the user friendly names.</summary>
		/// <value>The user friendly names.</value>
		public UserFriendlyNameCollection UserFriendlyNames
		{
			get { return _userFriendlyNames; }
		}

		/// <summary>Gets the statusbar panels.</summary>
		/// <value>The statusbar panels.</value>
		public StatusbarPanelCollection StatusbarPanels
		{
			get { return _statusbarPanels; }
		}

		/// <summary>Gets the statusbars.</summary>
		/// <value>The statusbars.</value>
		public StatusbarCollection Statusbars
		{
			get { return _statusBars; }
		}

		/// <summary>Gets the actions.</summary>
		/// <value>The actions.</value>
		public ActionCollection Actions
		{
			get { return _actions; }
		}

		/// <summary>Gets the menubars.</summary>
		/// <value>The menubars.</value>
		public MenubarCollection Menubars
		{
			get { return _menubars; }
		}

		/// <summary>Gets the toolbars.</summary>
		/// <value>The toolbars.</value>
		public ToolbarCollection Toolbars
		{
			get { return _toolbars; }
		}

		/// <summary>Gets the context menus.</summary>
		/// <value>The context menus.</value>
		public ContextMenuCollection ContextMenus
		{
			get { return _contextMenus; }
		}

		/// <summary>Gets the action groups.</summary>
		/// <value>The action groups.</value>
		public ActionGroupCollection ActionGroups
		{
			get { return _actionGroups; }
		}

		/// <summary>Gets the action categories.</summary>
		/// <value>The action categories.</value>
		public ActionCategoryCollection ActionCategories
		{
			get { return _actionCategories; }
		}

		/// <summary>Gets the tool windows.</summary>
		/// <value>The tool windows.</value>
		public ToolWindowCollection ToolWindows
		{
			get { return _toolWindows; }
		}

		/// <summary>Gets the modal form collection.</summary>
		/// <value>The modal form collection.</value>
		public ModalFormCollection ModalFormCollection
		{
			get { return _modalForms; }
		}

		/// <summary>Gets the document windows.</summary>
		/// <value>The document windows.</value>
		public DocumentWindowCollection DocumentWindows
		{
			get { return _documentWindows; }
		}

		/// <summary>Gets the hosted control descriptions.</summary>
		/// <value>The hosted control descriptions.</value>
		public HostedControlDescriptionCollection HostedControlDescriptions
		{
			get { return _hostedControlDescriptions; }
		}

		/// <summary>The attached desktop object pool.</summary>
		/// <value>The attached desktop object pool.</value>
		public override DesktopObjectPool AttachedDesktopObjectPool
		{
			// The pool is its own attached pool, which ends any upward search for the owning pool
			// at this object.
			get { return this; }
		}

		/// <summary>Access Path of the Desktop object.</summary>
		/// <value>The access path.</value>
		public override string AccessPath
		{
			// the root of all objects is empty
			get { return string.Empty; }
		}

		/// <summary>The default resource description reference.</summary>
		/// <value>The default resource description.</value>
		public ResourceDescriptionReference DefaultResourceDescription
		{
			get { return _defaultResourceDescription; }
		}

		/// <summary>This property points to the owner object of all desktop object,
		/// but cannot be serialized.</summary>
		/// <value>The owner object.</value>
		public object OwnerObject
		{
			set { _ownerObject = value; }
			get { return _ownerObject; }
		}

		/// <summary>Creates a desktop object pool</summary>
		/// <returns>DesktopObjectPool</returns>
		public static DesktopObjectPool NewDesktopObjectPool()
		{
			return DesktopObjectFactory.CreateInstance( typeof( DesktopObjectPool ) )
			                           as DesktopObjectPool;
		}

		/// <summary>Creates a new toolbar</summary>
		/// <returns>Toolbar</returns>
		public Toolbar NewToolbar()
		{
			return DesktopObjectFactory.CreateInstance( typeof( Toolbar ) ) as Toolbar;
		}

		/// <summary>Creates a new document window</summary>
		/// <returns>DocumentWindow</returns>
		public DocumentWindow NewDocumentWindow()
		{
			return DesktopObjectFactory.CreateInstance( typeof( DocumentWindow ) )
			                           as DocumentWindow;
		}

		/// <summary>Create a new ToolWindow</summary>
		/// <returns>ToolWindow</returns>
		public ToolWindow NewToolWindow()
		{
			return DesktopObjectFactory.CreateInstance( typeof( ToolWindow ) ) as ToolWindow;
		}

		/// <summary>Create a new Statusbar</summary>
		/// <returns>Statusbar</returns>
		public Statusbar.Statusbar NewStatusbar()
		{
			return DesktopObjectFactory.CreateInstance( typeof( Statusbar.Statusbar ) )
			                           as Statusbar.Statusbar;
		}

		/// <summary>Creates a new statusbar pandel</summary>
		/// <returns>StatusbarPanel</returns>
		public StatusbarPanel NewStatusbarPanel()
		{
			return DesktopObjectFactory.CreateInstance( typeof( StatusbarPanel ) )
			                           as StatusbarPanel;
		}

		/// <summary>Create a new StatusbarTextPanelDescription</summary>
		/// <returns>StatusbarTextPanelDescription</returns>
		public StatusbarTextPanelDescription NewStatusbarTextPanelDescription()
		{
			return DesktopObjectFactory.CreateInstance( typeof( StatusbarTextPanelDescription ) )
			                           as StatusbarTextPanelDescription;
		}

		/// <summary>Create a new StatusbarImagePanel</summary>
		/// <returns>StatusbarImagePanel</returns>
		public StatusbarImagePanelDescription NewStatusbarImagePanelDescription()
		{
			return DesktopObjectFactory.CreateInstance( typeof( StatusbarImagePanelDescription ) )
			                           as StatusbarImagePanelDescription;
		}

		/// <summary>Create a new StatusbarControlPanel</summary>
		/// <returns>StatusbarControlPanel</returns>
		public StatusbarControlPanelDescription NewStatusbarControlPanelDescription()
		{
			return DesktopObjectFactory.CreateInstance( typeof( StatusbarControlPanelDescription ) )
			                           as StatusbarControlPanelDescription;
		}

		/// <summary>Create a new Friendly Name</summary>
		/// <returns>FriendlyName</returns>
		public UserFriendlyName NewUserFriendlyName()
		{
			return DesktopObjectFactory.CreateInstance( typeof( UserFriendlyName ) )
			                           as UserFriendlyName;
		}

		/// <summary>Create a new MenuBar</summary>
		/// <returns>MenuBar</returns>
		public Menubar NewMenubar()
		{
			return DesktopObjectFactory.CreateInstance( typeof( Menubar ) ) as Menubar;
		}

		/// <summary>Create a new ContextMenu</summary>
		/// <returns>ContextMenu</returns>
		public ContextMenu NewContextMenu()
		{
			return DesktopObjectFactory.CreateInstance( typeof( ContextMenu ) ) as ContextMenu;
		}

		/// <summary>Create a new ActionViewItem</summary>
		/// <returns>ActionViewItem</returns>
		public ActionViewItem NewActionViewItem()
		{
			return DesktopObjectFactory.CreateInstance( typeof( ActionViewItem ) ) as ActionViewItem;
		}

		/// <summary>Create a new ActionSeperatorItem</summary>
		/// <returns>ActionSeperatorItem</returns>
		public ActionSeparatorItem NewActionSeparatorItem()
		{
			return DesktopObjectFactory.CreateInstance( typeof( ActionSeparatorItem ) )
			                           as ActionSeparatorItem;
		}

		/// <summary>Create a new ActionGroupSlotItem</summary>
		/// <returns>ActionGroupSlotItem</returns>
		public ActionGroupSlotItem NewActionGroupSlotItem()
		{
			return DesktopObjectFactory.CreateInstance( typeof( ActionGroupSlotItem ) )
			                           as ActionGroupSlotItem;
		}

		/// <summary>Create a new ActionGroup</summary>
		/// <returns>ActionGroup</returns>
		public ActionGroup NewActionGroup()
		{
			return DesktopObjectFactory.CreateInstance( typeof( ActionGroup ) ) as ActionGroup;
		}

		/// <summary>Create a new ActionSubListItem</summary>
		/// <returns>ActionSubListItem</returns>
		public ActionSubListItem NewActionSubListItem()
		{
			return DesktopObjectFactory.CreateInstance( typeof( ActionSubListItem ) )
			                           as ActionSubListItem;
		}

		/// <summary>Create a new CommandAction</summary>
		/// <returns>CommandAction</returns>
		public CommandAction NewCommandAction()
		{
			CommandAction action =
				DesktopObjectFactory.CreateInstance( typeof( CommandAction ) ) as CommandAction;
			// Only the CommandAction, ToggleStateAction, SelectFromListAction,
			// DynamicSubListAction and EnterTextAction factories set FailureHandler. The cast with
			// as returns null if the factory produces another type, and this line would then
			// throw.
			action.FailureHandler = this;
			return action;
		}

		/// <summary>Create a new ToggleStateAction</summary>
		/// <returns>ToggleStateAction</returns>
		public ToggleStateAction NewToggleStateAction()
		{
			ToggleStateAction action =
				DesktopObjectFactory.CreateInstance( typeof( ToggleStateAction ) ) as ToggleStateAction;
			action.FailureHandler = this;
			return action;
		}

		/// <summary>Create a new SelectFromListAction</summary>
		/// <returns>SelectFromListAction</returns>
		public SelectFromListAction NewSelectFromListAction()
		{
			SelectFromListAction action =
				DesktopObjectFactory.CreateInstance( typeof( SelectFromListAction ) )
				as SelectFromListAction;
			action.FailureHandler = this;
			return action;
		}

		/// <summary>Create a new DynamicSubListAction</summary>
		/// <returns>DynamicSubListAction</returns>
		public DynamicSubListAction NewDynamicSubListAction()
		{
			DynamicSubListAction action =
				DesktopObjectFactory.CreateInstance(
				                                    typeof( DynamicSubListAction ) ) as DynamicSubListAction;
			action.FailureHandler = this;
			return action;
		}

		/// <summary>Create a new EnterTextAction</summary>
		/// <returns>Returns the EnterTextAction</returns>
		public EnterTextAction NewEnterTextAction()
		{
			EnterTextAction action =
				DesktopObjectFactory.CreateInstance( typeof( EnterTextAction ) ) as EnterTextAction;
			action.FailureHandler = this;
			return action;
		}

		/// <summary>Create a new HostControlAction</summary>
		/// <returns>HostControlAction</returns>
		public HostControlAction NewHostControlAction()
		{
			return DesktopObjectFactory.CreateInstance( typeof( HostControlAction ) )
			                           as HostControlAction;
		}

		/// <summary>Create a new HostedUserControlDescription</summary>
		/// <returns>HostedUserControlDescription</returns>
		public HostedUserControlDescription NewHostedUserControlDescription()
		{
			return DesktopObjectFactory.CreateInstance(
			                                           typeof( HostedUserControlDescription ) ) as
			       HostedUserControlDescription;
		}

		/// <summary>Create a new HostedURIDescription</summary>
		/// <returns>HostedURIDescription</returns>
		public HostedURIDescription NewHostedURIDescription()
		{
			return DesktopObjectFactory.CreateInstance( typeof( HostedURIDescription ) )
			                           as HostedURIDescription;
		}

		/// <summary>Create a new HostedCOMControlDescription</summary>
		/// <returns>HostedCOMControlDescription</returns>
		public HostedCOMControlDescription NewHostedCOMControlDescription()
		{
			return DesktopObjectFactory.CreateInstance( typeof( HostedCOMControlDescription ) )
			                           as HostedCOMControlDescription;
		}

		/// <summary>Create a new ActionCategory</summary>
		/// <returns>ActionCategory</returns>
		public ActionCategory NewActionCategory()
		{
			return DesktopObjectFactory.CreateInstance( typeof( ActionCategory ) )
			                           as ActionCategory;
		}

		/// <summary>Create a new Context</summary>
		/// <returns>Context</returns>
		public Context NewContext()
		{
			return DesktopObjectFactory.CreateInstance( typeof( Context ) ) as Context;
		}

		/// <summary>Create a new KeyStroke Context</summary>
		/// <returns>KeyStroke Context</returns>
		public KeyStrokeContext NewKeyStrokeContext()
		{
			return DesktopObjectFactory.CreateInstance( typeof( KeyStrokeContext ) )
			                           as KeyStrokeContext;
		}

		/// <summary>Create a new AssemblyResourceDescription</summary>
		/// <returns>AssemblyResourceDescription</returns>
		public AssemblyResourceDescription NewAssemblyResourceDescription()
		{
			AssemblyResourceDescription assemblyResourceDescription =
				DesktopObjectFactory.CreateInstance( typeof( AssemblyResourceDescription ) ) as
				AssemblyResourceDescription;
			return assemblyResourceDescription;
		}

		/// <summary>Create a new DefaultResourceDescription which represents the intrinsic resources.</summary>
		/// <returns>DefaultResourceDescription</returns>
		public DefaultResourceDescription NewDefaultResourceDescription()
		{
			DefaultResourceDescription defaultResourceDescription =
				DesktopObjectFactory.CreateInstance( typeof( DefaultResourceDescription ) ) as
				DefaultResourceDescription;
			return defaultResourceDescription;
		}

		/// <summary>Create a new ModalForm</summary>
		/// <returns>ModalForm</returns>
		public ModalForm NewModalForm()
		{
			ModalForm modalform =
				DesktopObjectFactory.CreateInstance( typeof( ModalForm ) ) as ModalForm;
			return modalform;
		}

		#region Event Handling

			// CultureChanged event
		/* Event mechanism:
   * Handler is declared with event keyword.
   * Access to the following methods is allowed:
   * 	+= : Add another event handler
   * 	-=: Remove an event handler from the event
   * 	()/Invoke:Raise ( = call, not thread-safe) event
   * 
   * Calling the event:
   * 	if (Event != null) // check for no event handlers
   * 		Event(Object e, EventArgs a);
  */
		/// <summary>The event is raised, when the culture surrounding this class has changed.</summary>
		public event CultureChangedEventHandler CultureChanged
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add { _cultureChangedEvent += value; }
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove { _cultureChangedEvent -= value; }
		}

		// These are the observable events

		/// <summary>This event is raised, when an objects is created and added to an existing
		/// parent object.</summary>
		public event ChildObjectCreatedEventHandler ChildObjectCreated
		{
			[MethodImpl( MethodImplOptions.Synchronized )]
			add { _childObjectCreatedEvent += value; }
			[MethodImpl( MethodImplOptions.Synchronized )]
			remove { _childObjectCreatedEvent -= value; }
		}

		internal void AddAccessPathObserver( EventHandler handler, string accessPath )
		{
			// add item to the list
			_observers[accessPath] = Delegate.Combine( (Delegate)_observers[accessPath], handler );
		}

		internal void RemoveAccessPathObserver( EventHandler handler, string accessPath )
		{
			// remove item from the list
			_observers[accessPath] = Delegate.Remove( (Delegate)_observers[accessPath], handler );
		}

		internal void AddLocalNameObserver( ObjectAddedRemovedEventHandler handler, string localName )
		{
			// add item to the list
			_observers[localName] = Delegate.Combine( (Delegate)_observers[localName], handler );
		}

		internal void RemoveLocalNameObserver( ObjectAddedRemovedEventHandler handler, string localName )
		{
			// remove item from the list
			_observers[localName] = Delegate.Remove( (Delegate)_observers[localName], handler );
		}

		protected virtual XmlSchemaSet GetSchemaSet()
		{
			return new XmlSchemaSet();
		}

		/// <summary>Build the string for the path to the schema.</summary>
		/// <param name="filename">Simple string.</param>
		/// <returns>String which can be used as path to the schema.</returns>
		protected virtual string BuildPathFromFilename( string filename )
		{
			return filename;
		}

		/// <summary>Loads a pool from the specified xml file.</summary>
		/// <param name="fileName">The name of the xml-file.</param>
		public void Load( string fileName )
		{
			LoadXmlFile( fileName );
		}

		/// <summary>Loads a pool from the supplied xml string.</summary>
		/// <param name="xml">Xml as string.</param>
		public void LoadXml( string xml )
		{
			LoadXmlString( xml );
		}

		/// <summary>For internal use only.</summary>
		/// <param name="xml">For internal use only.</param>
		protected void LoadXmlString( string xml )
		{
			using ( StringReader reader = new StringReader( xml ) )
			{
				using ( XmlTextReader xtr = new XmlTextReader( reader ) )
				{
					// A null resolver stops the reader from resolving external entities or DTDs,
					// so the input text alone decides the result.
					xtr.XmlResolver = null;
					InitDeserialization( xtr );
				}
			}
		}

		/// <summary>For internal use only.</summary>
		/// <param name="fileName">For internal use only.</param>
		public void LoadXmlFile( string fileName )
		{
			string path = BuildPathFromFilename( fileName );
			using ( XmlTextReader reader = new XmlTextReader( path ) )
			{
				// Same as for string input: a null resolver means no external resources are
				// fetched while the file is read.
				reader.XmlResolver = null;
				InitDeserialization( reader );
			}
		}

		/// <summary>For internal use only.</summary>
		/// <param name="reader">Data reader.</param>
		/// <exception cref="XmlSchemaValidationException">Xml Schema Validation failed somewhere 
		/// during serialization.</exception>
		/// <exception cref="XmlSchemaNotInPathException">The schema could not be found.</exception>
		/// <exception cref="UnknownClassException">Some object types are referring each 
		/// other in a cyclic way.</exception>
		private void InitDeserialization( XmlReader reader )
		{
			// MoveToContent skips the XML declaration, comments and whitespace, so Deserialize
			// starts on the root element.
			reader.MoveToContent();
			Deserialize( reader );
		}

		/// <summary>Saves a desktopObjectPool to the specified location.</summary>
		/// <param name="fileName">The name and path of the xml-file.</param>
		public void Save( string fileName )
		{
			// GetDirectoryName returns an empty string for a bare file name, and Directory.Exists
			// is false for that, so a name without a directory part is rejected here.
			string dir = System.IO.Path.GetDirectoryName( fileName );
			if ( System.IO.Directory.Exists( dir ) == false )
			{
				throw new System.IO.DirectoryNotFoundException(
				                                               "The Desktop Object Pool cannot be serialized to the path:"
				                                               + fileName
				                                               + "\nReason: Directory cannot be found" );
			}

			// Only a pool in the Created state can be saved; this check comes after the directory
			// check, so a missing directory is reported first.
			if ( State != DesktopObjectState.Created )
			{
				throw new Exceptions.DesktopObjectPoolCannotBeSerialized();
			}

			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// XmlWriter.Create with a path overwrites an existing file. SaveToXmlDocument disposes
			// the writer itself, so the outer using disposes it a second time.
			using ( XmlWriter outputXML = XmlWriter.Create( fileName, settings ) )
			{
				SaveToXmlDocument( outputXML );
			}
		}

		/// <summary>Returns an XmlDocument.</summary>
		/// <returns>String representation of the desktop object as an Xml document</returns>
		public string SaveXml()
		{
			if ( State != DesktopObjectState.Created )
			{
				throw new Exceptions.DesktopObjectPoolCannotBeSerialized();
			}

			StringBuilder stringBuilder = new StringBuilder();
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;
			// The writer is disposed before ToString is called, so everything buffered has already
			// been flushed into the StringBuilder.
			using ( XmlWriter retVal = XmlWriter.Create( stringBuilder, settings ) )
			{
				SaveToXmlDocument( retVal );
			}

			return stringBuilder.ToString();
		}

		/// <summary>Gets the XML tag.</summary>
		protected internal override string GetXmlElement()
		{
			return "DesktopObjectPool";
		}

		void IUnitTestDesktopObjectPool.SaveToXmlDocument( XmlWriter xmlWriter )
		{
			SaveToXmlDocument( xmlWriter );
		}

		private void SaveToXmlDocument( XmlWriter xmlWriter )
		{
			// This method takes ownership of the writer it is given and disposes it, including
			// writers passed in through the unit-test interface.
			using ( xmlWriter )
			{
				xmlWriter.WriteStartDocument();
				// root element is desktop object pool
				xmlWriter.WriteStartElement( GetXmlElement() );
				WriteProperties( xmlWriter );
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
				xmlWriter.Flush();
			}
		}

		/// <summary>Write all property values.</summary>
		/// <param name="xmlWriter">The output writer.</param>
		protected internal override void WriteProperties( XmlWriter xmlWriter )
		{
			// Base properties go first, then the child lists, in an order chosen so that reading
			// the file back can resolve references between children.
			base.WriteProperties( xmlWriter );

			// write out all items in the child list properties
			// this strange and of course expensive algorithm has to be used
			// in order to write the objects in an order that makes reading them possible
			WriteChildListProperties(
			                         xmlWriter );
		}

		/// <summary>Promotes DesktopObject.Create to Public</summary>
		/// <remarks>This method is required to promote it to Public.</remarks>
		void IDesktopObjectPoolInternal.Create()
		{
			// The Guid string is checked before the pool is created, so an invalid GUID stops
			// creation before any Pre/Post hooks run.
			VerifyGuidString( GUID );
			Create();
		}

		/// <summary>Promotes DesktopObject.Destroy to Public</summary>
		/// <param name="shutdown">This parameter has to be set to "true" to do a complete cleanup.</param>
		/// <remarks>This method is required to promote it to Public.</remarks>
		void IDesktopObjectPoolInternal.Destroy( bool shutdown )
		{
			// Passing false performs a normal Destroy; passing true performs a full Shutdown
			// cleanup instead.
			if ( !shutdown )
			{
				Destroy();
			}
			else
			{
				Shutdown();
			}
		}

		/// <summary>Needed for side effects</summary>
		protected internal override void PreCreate()
		{
			base.PreCreate();
			// register for the event of changing the culture
			GlobalResourceManager.GetInstance().UICultureChanged += CultureChangedEventHandler;
		}

		/// <summary>Needed for side effects</summary>
		protected internal override void PostCreate()
		{
			base.PostCreate();
			// register for the event in orde to avoid changes in default resource description
			_defaultResourceDescription.ReferenceSet += DefaultResourceSetHandler;
		}

		/// <summary>Needed for side effects</summary>
		protected internal override void PreDestroy()
		{
			base.PreDestroy();
			// detach as soon as possible from the signal source any object itself
			GlobalResourceManager.GetInstance().UICultureChanged -= CultureChangedEventHandler;
			_defaultResourceDescription.ReferenceSet -= DefaultResourceSetHandler;
		}

		/// <summary>Gets culture changed event handler.</summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The instance containing the event data.</param>
		private void CultureChangedEventHandler( object sender, UICultureChangedEventArgs args )
		{
			OnUICultureChanged( args.UICultureInfo );
		}

		/// <summary>Returns the desktop object corresponding to the desktop
		/// object type and the name the parameters.
		/// This is used by the GetObject methods to get eg. statusbarpanel
		/// corresponding to a certain type</summary>
		/// <param name="type">Type e.g. Callalor.DDP.DesktopObjects.Statusbar.StatusbarTextPanelDescription.</param>
		/// <param name="name">Name of the desktop object.</param>
		/// <returns>DesktopObject</returns>
		internal DesktopObject GetObjectByTypeAndName( Type type, string name )
		{
			// friendly names
			if ( type.IsSubclassOf( typeof( UserFriendlyName ) ) || type == typeof( UserFriendlyName ) )
			{
				return _userFriendlyNames[name];
			}
			if ( type.IsSubclassOf( typeof( ResourceDescription ) ) || type == typeof( ResourceDescription ) )
			{
				return _resourceDescriptions[name];
			}
			// The checks run in order and the first match wins. ResourceDescription and
			// UserFriendlyName types are tested before any others.
			if ( ( type == typeof( Context ) ) || type.IsSubclassOf( typeof( Context ) ) )
			{
				return _contexts[name];
			}
			if ( ( type == typeof( StatusbarPanel ) ) || type.IsSubclassOf( typeof( StatusbarPanel ) ) )
			{
				return _statusbarPanels[name];
			}
			// The specific action types are tested before Actions.Action. The cast with as returns
			// null when the name belongs to an action of another kind, rather than falling through
			// to a later check.
			if ( ( type == typeof( CommandAction ) ) || type.IsSubclassOf( typeof( CommandAction ) ) )
			{
				return _actions[name] as CommandAction;
			}
			if ( ( type == typeof( EnterTextAction ) ) ||
				 type.IsSubclassOf( typeof( EnterTextAction ) ) )
			{
				return _actions[name] as EnterTextAction;
			}
			if ( ( type == typeof( SelectFromListAction ) ) ||
				 type.IsSubclassOf( typeof( SelectFromListAction ) ) )
			{
				return _actions[name] as SelectFromListAction;
			}
			if ( ( type == typeof( HostControlAction ) ) ||
				 type.IsSubclassOf( typeof( HostControlAction ) ) )
			{
				return _actions[name] as HostControlAction;
			}
			if ( ( type == typeof( ToggleStateAction ) ) ||
				 type.IsSubclassOf( typeof( ToggleStateAction ) ) )
			{
				return _actions[name] as ToggleStateAction;
			}
			if ( ( type == typeof( Actions.Action ) ) || type.IsSubclassOf( typeof( Actions.Action ) ) )
			{
				return _actions[name];
			}
			if ( ( type == typeof( Menubar ) ) || type.IsSubclassOf( typeof( Menubar ) ) )
			{
				return _menubars[name];
			}
			if ( ( type == typeof( Toolbar ) ) || type.IsSubclassOf( typeof( Toolbar ) ) )
			{
				return _toolbars[name];
			}
			if ( ( type == typeof( ContextMenu ) ) || type.IsSubclassOf( typeof( ContextMenu ) ) )
			{
				return _contextMenus[name];
			}
			// A type derived from ActionGroupItem is looked up among the action groups.
			if ( ( type == typeof( ActionGroupItem ) ) || type.IsSubclassOf( typeof( ActionGroupItem ) ) )
			{
				return _actionGroups[name];
			}
			if ( ( type == typeof( ActionCategory ) ) || type.IsSubclassOf( typeof( ActionCategory ) ) )
			{
				return _actionCategories[name];
			}
			if ( ( type == typeof( ToolWindow ) ) || type.IsSubclassOf( typeof( ToolWindow ) ) )
			{
				return _toolWindows[name];
			}
			if ( ( type == typeof( DocumentWindow ) ) || type.IsSubclassOf( typeof( DocumentWindow ) ) )
			{
				return _documentWindows[name];
			}
			if ( ( type == typeof( ModalForm ) ) || type.IsSubclassOf( typeof( ModalForm ) ) )
			{
				return _modalForms[name];
			}
			if ( ( type == typeof( HostedControlDescription ) ) ||
				 type.IsSubclassOf( typeof( HostedControlDescription ) ) )
			{
				return _hostedControlDescriptions[name];
			}
			// StatusbarPanelDescription types are looked up in the statusbar panel collection as
			// well, because panels and panel descriptions share that collection.
			if ( ( type == typeof( StatusbarPanelDescription ) ) ||
				 type.IsSubclassOf( typeof( StatusbarPanelDescription ) ) )
			{
				return _statusbarPanels[name];
			}
			// Null here means the type belongs to none of the pool's collections, not that the
			// name is missing; a missing name is handled by the collection indexer.
			return null;
		}

		/// <summary>Raises the create event.</summary>
		/// <param name="child">Child object.</param>
		protected void OnChildObjectCreated( DesktopObject child )
		{
			if ( _childObjectCreatedEvent != null )
			{
				// The event is copied-free: a subscriber removed on another thread between the
				// null check and the call can race, even though add and remove are synchronized.
				_childObjectCreatedEvent( this, new ChildObjectCreatedEventArgs( child ) );
			}
		}

		/// <summary>Method for raising CultureChanged Event with the concrete new culture</summary>
		/// <param name="newCulture">The new culture.</param>
		protected void OnUICultureChanged( CultureInfo newCulture )
		{
			// raise event
			if ( _cultureChangedEvent != null )
			{
				// Subscribers are notified before the visitor walks the pool, so during the event
				// the objects still show the old culture.
				_cultureChangedEvent( this, new CultureChangedEventArgs( newCulture ) );
			}
			// now this to commit all unchanged objects at all
			// this occurs only for desktop object pools
			ChangeCultureVisitor visitor = new ChangeCultureVisitor();
			// The visitor walks the whole pool on every UI culture change, so the cost grows with
			// the number of objects.
			visitor.Visit( this );
		}

		/// <summary>Handles the ObjectAdded event for all collections
		/// and re-routes them into a single one.</summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		protected void ObjectAddedEventHandler( object sender, ObjectAddedEventArgs e )
		{
			OnObjectAddedRemoved( e.Object, false );
		}

		/// <summary>Handles the ObjectRemoved event for all collections
		/// and re-routes them into a single one.</summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		protected void ObjectRemovedEventHandler( object sender, ObjectRemovedEventArgs e )
		{
			OnObjectAddedRemoved( e.Object, true );
		}

		/// <summary>Triggered by a created object.</summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Empty arguments.</param>
		protected void ChildObjectCreatedEventHandler( object sender, EventArgs e )
		{
			// maybe the global desktopObjectPool should not be currently
			// observed
			if ( IsCreated )
			{
				// de-register event handler
				DesktopObject createdObject = sender as DesktopObject;
				// The sender is taken to be a DesktopObject; any other sender makes createdObject
				// null and this line throws.
				createdObject.Created -= ChildObjectCreatedEventHandler;
				// now rais the original event with the created event
				// test if any observer is attached
				Delegate observer = (Delegate)_observers[createdObject.AccessPath];
				// The pool is the single listener for Created on added objects; the handler
				// unhooks itself first so each object reports its creation once.
				if ( observer != null )
				{
					observer.DynamicInvoke( createdObject, new EventArgs() );
				}
			}
		}

		/// <summary>Routes all events into one.</summary>
		/// <param name="desktopObject">The desktop object.</param>
		/// <param name="removed">The removed.</param>
		protected void OnObjectAddedRemoved( DesktopObject desktopObject, bool removed )
		{
			// Added objects that are not yet created get their access-path observers notified
			// later, from ChildObjectCreatedEventHandler once Created fires; already created ones
			// (such as those read from xml) notify at once. Name observers fire right away in both
			// cases and also on removal.
			Delegate observer; // for later unified access
			// first determine if the object is added or removed
			if ( removed == false )
			{
				// determine if the object is a newly created one
				// if it comes from xml deserialization
				// then it is already created
				if ( desktopObject.State != DesktopObjectState.Created )
				{
					// register to created event
					desktopObject.Created += ChildObjectCreatedEventHandler;
				}
				else
				{
					// test if any observers are attached
					observer = (Delegate)_observers[desktopObject.AccessPath];
					if ( observer != null )
					{
						observer.DynamicInvoke( desktopObject, new EventArgs() );
					}
				}
			}
			else
			{
				// de-register from created event
				desktopObject.Created -= ChildObjectCreatedEventHandler;
			}

			// test if observers for the onject itself are attached
			// register observer for name
			observer = (Delegate)_observers[desktopObject.Name];
			// Observers keyed by the object's Name get the pool as sender and an argument saying
			// whether it was added or removed; access-path and local-name observers share one
			// Hashtable, so a name equal to an access path reaches both kinds of handler.
			if ( observer != null )
			{
				// DynamicInvoke goes through reflection, so an exception thrown by an observer
				// arrives wrapped in a TargetInvocationException, and a delegate with a different
				// signature stored under the same key fails only at this point.
				observer.DynamicInvoke( this, new ObjectAddedRemovedEventArgs( desktopObject, removed ) );
			}
		}

		/// <summary>Event handler to avoid changes of default resource description after
		/// it is created.</summary>
		/// <param name="sender">The description reference.</param>
		/// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected static void DefaultResourceSetHandler( DesktopObjectReference sender, EventArgs args )
		{
			// only throw an exception
			throw new DesktopObjectAlreadyCreatedException( "It is not allowed to change the DefaultResourceDescription whilst the DesktopObjectPool is created.", null );
		}

		#region private members

		// broadcaster to notify clients that the UICulture has changed
		private CultureChangedEventHandler _cultureChangedEvent;
		private ChildObjectCreatedEventHandler _childObjectCreatedEvent;
		#endregion private members

		#endregion Event Handling
	}
}
