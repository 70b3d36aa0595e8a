/*
 * Creates DesktopObject instances for a given Type through one shared factory held in
 * StaticObjectsPool under a fixed key. CreateInstance validates the type and forwards to
 * Instance.CreateInstanceForType, so a subclass installed through the Instance setter can change
 * how objects are built. The dispatcher tests a fixed list of known types in order, constructs the
 * first match directly and raises DesktopObjectInstantiated for it; any other type falls back to
 * reflection. Event handlers live in one delegate field whose add and remove accessors are
 * synchronized.
 */
using System;
using System.Runtime.CompilerServices;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Contexts;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopObjects.UserFriendlyNames;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.DesktopObjects.Factory
{
	public class DesktopObjectFactory
	{
		#region members
		#region event members
		/// <summary>
		/// Multicast delegate behind DesktopObjectInstantiated; it is null while no handler is
		/// attached, which OnInstanceCreated checks before invoking.
		/// </summary>
		private DesktopObjectFactoryEventHandler _eventDesktopObjectInstantiated;
		#endregion
		#endregion
		#region constructor / destructor
		/// <summary>
		/// Not public, so outside code reaches the shared factory through Instance; a derived
		/// factory can be constructed and installed through the setter.
		/// </summary>
		protected internal DesktopObjectFactory()
		{
		}
		#endregion
		#region public static properties
		/// <summary>
		/// The singleton is kept in StaticObjectsPool rather than in a static field, keyed by the
		/// constant STATICVAR_OBJECT_DESKTOPOBJECT_FACTORY.
		/// </summary>
		public static DesktopObjectFactory Instance
		{
			get
			{
				// The first read registers a default factory, so reading Instance never finds the
				// key unregistered.
				if ( !StaticObjectsPool.IsVariableRegistered(STATICVAR_OBJECT_DESKTOPOBJECT_FACTORY) )
				{
					// create instance of class
					StaticObjectsPool.RegisterStaticObject(STATICVAR_OBJECT_DESKTOPOBJECT_FACTORY,new DesktopObjectFactory());
				}
				// The as cast yields null if the value stored under the key is not a
				// DesktopObjectFactory.
				return StaticObjectsPool.GetValue(STATICVAR_OBJECT_DESKTOPOBJECT_FACTORY) as DesktopObjectFactory;

			}
			set
			{
				// A default is registered first so SetValue always targets a registered variable;
				// the assigned value then replaces it, and later CreateInstance calls dispatch to
				// its CreateInstanceForType override.
				if ( !StaticObjectsPool.IsVariableRegistered(STATICVAR_OBJECT_DESKTOPOBJECT_FACTORY) )
				{
					// create instance of class
					StaticObjectsPool.RegisterStaticObject(STATICVAR_OBJECT_DESKTOPOBJECT_FACTORY,new DesktopObjectFactory());
				}
				StaticObjectsPool.SetValue(STATICVAR_OBJECT_DESKTOPOBJECT_FACTORY,value);
			}
		}
		#endregion
		#region public instance methods
		#region overridable methods
		/// <summary>
		/// The first branch whose type equals the requested type or is a base of it wins, and each
		/// branch builds the listed type itself, so a class derived from, say, Toolbar is returned
		/// as a plain Toolbar. Every known branch calls OnInstanceCreated before returning the new
		/// object.
		/// </summary>
		protected virtual DesktopObject CreateInstanceForType(Type type)
		{
			// <<CreateDesktopFactoryDispatcher>>
			if ( type.Equals(typeof(DesktopObjects.UserFriendlyNames.UserFriendlyName)) || type.IsSubclassOf(typeof(DesktopObjects.UserFriendlyNames.UserFriendlyName) ) )
			{
				// Example: for typeof(UserFriendlyName) the Equals test matches here, and a new
				// UserFriendlyName is reported to listeners and returned before any later test
				// runs.
				DesktopObjects.UserFriendlyNames.UserFriendlyName dObject = new DesktopObjects.UserFriendlyNames.UserFriendlyName();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.ActionCategory)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.ActionCategory) ) )
			{
				DesktopObjects.Actions.ActionCategory dObject = new DesktopObjects.Actions.ActionCategory();
				OnInstanceCreated(dObject);
				return dObject;
			}
			// Branch order decides the result whenever a requested type derives from more than one
			// listed type; moving a branch can change which class gets built.
			if ( type.Equals(typeof(DesktopObjects.Actions.Toolbar)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.Toolbar) ) )
			{
				DesktopObjects.Actions.Toolbar dObject = new DesktopObjects.Actions.Toolbar();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.ContextMenu)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.ContextMenu) ) )
			{
				DesktopObjects.Actions.ContextMenu dObject = new DesktopObjects.Actions.ContextMenu();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.Menubar)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.Menubar) ) )
			{
				DesktopObjects.Actions.Menubar dObject = new DesktopObjects.Actions.Menubar();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Windows.ToolWindow)) || type.IsSubclassOf(typeof(DesktopObjects.Windows.ToolWindow) ) )
			{
				DesktopObjects.Windows.ToolWindow dObject = new DesktopObjects.Windows.ToolWindow();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Windows.DocumentWindow)) || type.IsSubclassOf(typeof(DesktopObjects.Windows.DocumentWindow) ) )
			{
				DesktopObjects.Windows.DocumentWindow dObject = new DesktopObjects.Windows.DocumentWindow();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Statusbar.Statusbar)) || type.IsSubclassOf(typeof(DesktopObjects.Statusbar.Statusbar) ) )
			{
				DesktopObjects.Statusbar.Statusbar dObject = new DesktopObjects.Statusbar.Statusbar();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Statusbar.StatusbarTextPanelDescription)) || type.IsSubclassOf(typeof(DesktopObjects.Statusbar.StatusbarTextPanelDescription) ) )
			{
				DesktopObjects.Statusbar.StatusbarTextPanelDescription dObject = new DesktopObjects.Statusbar.StatusbarTextPanelDescription();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Statusbar.StatusbarImagePanelDescription)) || type.IsSubclassOf(typeof(DesktopObjects.Statusbar.StatusbarImagePanelDescription) ) )
			{
				DesktopObjects.Statusbar.StatusbarImagePanelDescription dObject = new DesktopObjects.Statusbar.StatusbarImagePanelDescription();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Statusbar.StatusbarControlPanelDescription)) || type.IsSubclassOf(typeof(DesktopObjects.Statusbar.StatusbarControlPanelDescription) ) )
			{
				DesktopObjects.Statusbar.StatusbarControlPanelDescription dObject = new DesktopObjects.Statusbar.StatusbarControlPanelDescription();
				OnInstanceCreated(dObject);
				return dObject;
			}
			// StatusbarPanel is tested after the three panel-description types, so a type matching
			// both a description and StatusbarPanel is built as the description.
			if ( type.Equals(typeof(DesktopObjects.Statusbar.StatusbarPanel)) || type.IsSubclassOf(typeof(DesktopObjects.Statusbar.StatusbarPanel) ) )
			{
				DesktopObjects.Statusbar.StatusbarPanel dObject = new DesktopObjects.Statusbar.StatusbarPanel();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.ActionSubListItem)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.ActionSubListItem) ) )
			{
				DesktopObjects.Actions.ActionSubListItem dObject = new DesktopObjects.Actions.ActionSubListItem();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.CommandAction)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.CommandAction) ) )
			{
				DesktopObjects.Actions.CommandAction dObject = new DesktopObjects.Actions.CommandAction();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Windows.ModalForm)) || type.IsSubclassOf(typeof(DesktopObjects.Windows.ModalForm) ) )
			{
				DesktopObjects.Windows.ModalForm dObject = new DesktopObjects.Windows.ModalForm();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.EnterTextAction)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.EnterTextAction) ) )
			{
				DesktopObjects.Actions.EnterTextAction dObject = new DesktopObjects.Actions.EnterTextAction();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.HostControlAction)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.HostControlAction) ) )
			{
				DesktopObjects.Actions.HostControlAction dObject = new DesktopObjects.Actions.HostControlAction();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.HostedControls.HostedCOMControlDescription)) || type.IsSubclassOf(typeof(DesktopObjects.HostedControls.HostedCOMControlDescription) ) )
			{
				DesktopObjects.HostedControls.HostedCOMControlDescription dObject = new DesktopObjects.HostedControls.HostedCOMControlDescription();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.HostedControls.HostedUserControlDescription)) || type.IsSubclassOf(typeof(DesktopObjects.HostedControls.HostedUserControlDescription) ) )
			{
				DesktopObjects.HostedControls.HostedUserControlDescription dObject = new DesktopObjects.HostedControls.HostedUserControlDescription();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.HostedControls.HostedURIDescription)) || type.IsSubclassOf(typeof(DesktopObjects.HostedControls.HostedURIDescription) ) )
			{
				DesktopObjects.HostedControls.HostedURIDescription dObject = new DesktopObjects.HostedControls.HostedURIDescription();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.ToggleStateAction)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.ToggleStateAction) ) )
			{
				DesktopObjects.Actions.ToggleStateAction dObject = new DesktopObjects.Actions.ToggleStateAction();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.SelectFromListAction)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.SelectFromListAction) ) )
			{
				DesktopObjects.Actions.SelectFromListAction dObject = new DesktopObjects.Actions.SelectFromListAction();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.DynamicSubListAction)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.DynamicSubListAction) ) )
			{
				DesktopObjects.Actions.DynamicSubListAction dObject = new DesktopObjects.Actions.DynamicSubListAction();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.ActionViewItem)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.ActionViewItem) ) )
			{
				DesktopObjects.Actions.ActionViewItem dObject = new DesktopObjects.Actions.ActionViewItem();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.ActionSeparatorItem)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.ActionSeparatorItem) ) )
			{
				DesktopObjects.Actions.ActionSeparatorItem dObject = new DesktopObjects.Actions.ActionSeparatorItem();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.ActionGroup)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.ActionGroup) ) )
			{
				DesktopObjects.Actions.ActionGroup dObject = new DesktopObjects.Actions.ActionGroup();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Actions.ActionGroupSlotItem)) || type.IsSubclassOf(typeof(DesktopObjects.Actions.ActionGroupSlotItem) ) )
			{
				DesktopObjects.Actions.ActionGroupSlotItem dObject = new DesktopObjects.Actions.ActionGroupSlotItem();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Resources.AssemblyResourceDescription)) || type.IsSubclassOf(typeof(DesktopObjects.Resources.AssemblyResourceDescription) ) )
			{
				DesktopObjects.Resources.AssemblyResourceDescription dObject = new DesktopObjects.Resources.AssemblyResourceDescription();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Resources.DefaultResourceDescription)) || type.IsSubclassOf(typeof(DesktopObjects.Resources.DefaultResourceDescription) ) )
			{
				DesktopObjects.Resources.DefaultResourceDescription dObject = new DesktopObjects.Resources.DefaultResourceDescription();
				OnInstanceCreated(dObject);
				return dObject;
			}
			// KeyStrokeContext is tested ahead of Context, so a type that matches both is built as
			// a KeyStrokeContext.
			if ( type.Equals(typeof(DesktopObjects.Contexts.KeyStrokeContext)) || type.IsSubclassOf(typeof(DesktopObjects.Contexts.KeyStrokeContext) ) )
			{
				DesktopObjects.Contexts.KeyStrokeContext dObject = new DesktopObjects.Contexts.KeyStrokeContext();
				OnInstanceCreated(dObject);
				return dObject;
			}
			if ( type.Equals(typeof(DesktopObjects.Contexts.Context)) || type.IsSubclassOf(typeof(DesktopObjects.Contexts.Context) ) )
			{
				DesktopObjects.Contexts.Context dObject = new DesktopObjects.Contexts.Context();
				OnInstanceCreated(dObject);
				return dObject;
			}
			// A pool is created through the same path as any other desktop object and reported to
			// listeners like every other branch.
			if ( type.Equals(typeof(DesktopObjects.DesktopObjectPools.DesktopObjectPool)) || type.IsSubclassOf(typeof(DesktopObjects.DesktopObjectPools.DesktopObjectPool) ) )
			{
				DesktopObjects.DesktopObjectPools.DesktopObjectPool dObject = new DesktopObjects.DesktopObjectPools.DesktopObjectPool();
				OnInstanceCreated(dObject);
				return dObject;
			}
			// Last known type; a type failing every test, including DesktopObject itself, falls
			// through to Activator.CreateInstance below, which needs a public parameterless
			// constructor and does not raise DesktopObjectInstantiated.
			if ( type.Equals(typeof(DesktopObjects.Resources.ResourceStringList)) || type.IsSubclassOf(typeof(DesktopObjects.Resources.ResourceStringList) ) )
			{
				DesktopObjects.Resources.ResourceStringList dObject = new DesktopObjects.Resources.ResourceStringList();
				OnInstanceCreated(dObject);
				return dObject;
			}
			// </<CreateDesktopFactoryDispatcher>>
			// default creation
			// used when creating unknown objects - or objects which are not handled internally
			return (DesktopObject) Activator.CreateInstance(type);
		}
		#endregion
		#endregion
		#region internal methods
		/// <summary>
		/// Entry point inside the assembly: it checks the type, then dispatches through the current
		/// Instance so an installed subclass's override is the one used.
		/// </summary>
		internal static DesktopObject CreateInstance(Type type)
		{
			// IsAssignableFrom is false for null, so a null type also ends in ArgumentException;
			// typeof(string) throws here, while typeof(Toolbar) passes on to the dispatcher.
			if ( !typeof(DesktopObject).IsAssignableFrom(type) )
			{
				ArgumentException ex = new ArgumentException("The parameter must reference a type which is derrived from DesktopObject.","type");
				throw ex;
			}
			return Instance.CreateInstanceForType(type);
		}
		#endregion
		#region protected member methods
		/// <summary>
		/// Raises DesktopObjectInstantiated synchronously on the creating thread, with the new
		/// object, before CreateInstanceForType returns it; with no handlers attached it does
		/// nothing.
		/// </summary>
		protected void OnInstanceCreated(DesktopObject obj)
		{
			if ( _eventDesktopObjectInstantiated !=null )
				_eventDesktopObjectInstantiated(obj);
		}
		#endregion
		#region events
		public event DesktopObjectFactoryEventHandler DesktopObjectInstantiated
		{
			// Synchronized makes each accessor hold a lock on this factory instance while the
			// delegate is combined or reduced.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_eventDesktopObjectInstantiated+=value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_eventDesktopObjectInstantiated-=value;
			}
		}
		#endregion
		#region constants
		// property name
		private const string STATICVAR_OBJECT_DESKTOPOBJECT_FACTORY = "Callalor.DDP.DesktopObjects.Factory.DesktopObjectFactory";
		#endregion
	}
}
