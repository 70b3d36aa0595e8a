using System;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Misc;

namespace Callalor.DDP.FoundationObjects.Events
{
	/// <summary>
	/// Event arguments for a registered event
	/// </summary>
	public class EventManagerEventArgs : EventArgs
	{
        private readonly object _data;
        private readonly string _guid;

        internal EventManagerEventArgs(string guid, object data)
		{
			// The guid passed in is the normalized one, as given by FireEvent.
			_data = data;
            _guid = guid;
		}

		public object Data
		{
			get{return _data;}
		}

	    public string Guid 
        {
	        get{return _guid;}
	    }
	}

	/// <summary>
	/// This class acts as a connector between different modules.
	/// It acts as a proxy between the objects holding the connection.
	/// </summary>
	public class EventManagerConnector
	{
		/// <summary>
		/// Defines the event handler for the EventFired event.
		/// </summary>
		private EventManagerEventHandler eventEventFired;

		/// <summary>
		/// EventFired event.
		/// </summary>
		public event EventManagerEventHandler EventFired
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add {eventEventFired +=	value;}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove {eventEventFired -=	value;}
		}

		/// <summary>
		/// The function to call when the event is fired
		/// </summary>
		internal void OnEventFired(object sender, EventManagerEventArgs args)
		{
			// invocation list contains the delegates for the event
			if (eventEventFired != null)
			{
				// The original sender is passed on, not the connector.
				eventEventFired(sender, args);
			}
		}
	}

	/// <summary>
	/// This class acts as a proxy between the different modules
	/// </summary>
	public class EventManager
	{
		#region Variables
		/// <summary>
		/// takes care of creation of our only instance
		/// </summary>
		private static readonly ServicesCreationManager<EventManager> _serviceCreationManager = new ServicesCreationManager<EventManager>();

		/// <summary>
		/// The event handler set where we store our entries in.
		/// </summary>
		private readonly EventHandlerSet _eventHandlerSet = new EventHandlerSet();
		#endregion
		
		#region Constructors
		/// <summary>
		/// Constructor for an EventManager.
		/// </summary>
		public EventManager() : base()
		{
           	// Throws when the object is not being created through ServicesCreationManager.
           	InstantiateUtils.CanInstantiateObject(typeof(ServicesCreationManager<EventManager>),typeof(EventManager));
		}
		#endregion

		#region StaticMethods
		/// <summary>
		/// Retieve the private instance, by generating or returning singleton instance.
		/// </summary>
		/// <returns>Our instance.</returns>
		public static EventManager GetInstance()
		{
			return _serviceCreationManager.GetServiceInstance();
		}

		/// <summary>
		/// Retieve the private instance, by generating or returning singleton instance.
		/// </summary>
		/// <returns>Our instance.</returns>
		public static EventManager GetInstance(string guid)
		{
			return _serviceCreationManager.GetServiceInstance(guid);
		}
		/// <summary>
		/// This function releases the instance registered for the guid
		/// </summary>
		public static void RemoveInstance(string guid)
		{
			_serviceCreationManager.RemoveInstance(guid);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds a new handler for a specified guid.
		/// Since there is no corresponding relation between the connectors and the handlers
		/// it is necessary to remove the handler when being unloaded.
		/// </summary>
		/// <param name="guid">Handle identifier of the handler.</param>
		/// <param name="handler">Callback function.</param>
		public void AddHandler(string guid, EventManagerEventHandler handler)
		{
			try
			{
				// Keys are normalized so that add, remove and fire agree on the same entry.
				this._eventHandlerSet.AddHandler(GuidHelper.NormalizeGUID(guid), handler);
			}
			catch (System.Exception e)
			{
				throw new RegisterException(RegisterException.RegisteringType.EventHandler, e);
			}
		}

		/// <summary>
		/// Removes a connector for the specified handler.
		/// </summary>
		/// <param name="guid">GUID of the event.</param>
		/// <param name="handler">Callback function.</param>
		public void RemoveHandler(string guid, EventManagerEventHandler handler)
		{
			try
			{
				this._eventHandlerSet.RemoveHandler(GuidHelper.NormalizeGUID(guid), handler);
			}
			catch (System.Exception e)
			{
				throw new UnRegisterException(UnRegisterException.UnRegisteringType.EventHandler, e);
			}
		}

		/// <summary>
		/// Adds a new connector for a specified guid.
		/// </summary>
		/// <param name="guid">GUID of the event.</param>
		/// <param name="connector">Destination.</param>
		public void AddConnector(string guid, EventManagerConnector connector)
		{
			// Delegates to the same instance method compare equal, so RemoveConnector with the
			// same connector removes this handler.
			this.AddHandler(GuidHelper.NormalizeGUID(guid), new EventManagerEventHandler(connector.OnEventFired));
		}

		/// <summary>
		/// Removes a connector for the specified event.
		/// </summary>
		/// <param name="guid">GUID of the event.</param>
		/// <param name="connector">destination.</param>
		public void RemoveConnector(string guid, EventManagerConnector connector)
		{
			this.RemoveHandler(GuidHelper.NormalizeGUID(guid), new EventManagerEventHandler(connector.OnEventFired));
		}

		/// <summary>
		/// Fires an event with the specified GUID and data.
		/// </summary>
		/// <param name="sender">Sender.</param>
		/// <param name="guid">GUID of the event.</param>
		/// <param name="args">EventArgs</param>
		public void FireEvent(object sender, string guid, object args)
		{
            guid = GuidHelper.NormalizeGUID(guid);
			// The cast fails if a delegate of another type was stored under this key through
			// EventHandlerSet.
			EventManagerEventHandler del = (EventManagerEventHandler)_eventHandlerSet[guid];

			if (del != null)
			{
				// Handlers run synchronously in order; an exception stops the handlers after it
				// and reaches the caller.
				del(sender, new EventManagerEventArgs(guid, args));
			}
		}
		#endregion
	}
}
