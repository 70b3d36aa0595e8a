using System.Collections;
using System;

namespace Callalor.DDP.FoundationObjects.Misc
{
    /// <summary>
    /// Class having an event handler set identified by an item.
    /// </summary>
    public class EventHandlerSet
    {
        #region Variables
        /// <summary>
        /// the hashtable of the evenets
        /// </summary>
        private System.Collections.Hashtable _events = new Hashtable();
        #endregion
        
        #region Properites
		/// <summary>
		/// Delegate handler belonging to the key provided.
		/// </summary>
		public virtual System.Delegate this[object key]
		{
			// A key that is missing gives null.
			get{ return (System.Delegate)events[key];}
			set{ events[key] = value;}
		}


		/// <summary>
		/// The list of delegate handlers.
		/// </summary>
		public System.Collections.Hashtable events
		{
			get{ return _events;}
			// Replacing the table drops every handler registered so far.
			set{ _events = value;}
		}
        #endregion

        #region methods

		/// <summary>
		/// Add eventhandlers.
		/// </summary>
		/// <param name="key">KeyObject</param>
		/// <param name="handler">Eventhandler</param>
		public virtual void AddHandler(object key, System.Delegate handler)
		{
			// Delegate.Combine treats a missing entry (null) as empty, so the first handler for a
			// key starts the list.
			events[key] = Delegate.Combine((Delegate)events[key],handler);
		}

		/// <summary>
		/// Remove eventhandlers.
		/// </summary>
		/// <param name="key">KeyObject</param>
		/// <param name="handler">Eventhandler</param>
		public virtual void RemoveHandler(object key, System.Delegate handler)
		{
			// When the last handler is removed the entry is left holding null instead of being
			// deleted.
			events[key] = Delegate.Remove((Delegate)events[key],handler);
		}


		/// <summary>
		/// Call the event with the object arguments as source and EventArgs as Arguments.
		/// </summary>
		/// <param name="key">KeyObject</param>
		/// <param name="sender">Object calling this event</param>
		/// <param name="args">Arguments for the event</param>
		public virtual void Fire(object key, object sender, System.EventArgs args)
		{
			System.Delegate del = (System.Delegate)events[key];
			if (del != null)
			{
				// DynamicInvoke wraps exceptions from handlers in TargetInvocationException.
				del.DynamicInvoke(new Object[2] { sender, args });
			}
		}
        #endregion
    }
}
