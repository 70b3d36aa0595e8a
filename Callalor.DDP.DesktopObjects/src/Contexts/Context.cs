using System;
using System.Xml;
using Callalor.DDP.DesktopObjects.Visitors;
using System.Collections.Generic;

namespace Callalor.DDP.DesktopObjects.Contexts
{
	/// <summary>
	/// Represents a context.
	/// </summary>
	public class Context : DesktopObject
	{
		private bool _enabled;
		private EventHandler _contextStateChanged;
		private EventHandler _enabledChanged;

        protected internal Context() { }

		/// <summary>
		/// Holds the current state of the Context.
		/// </summary>
		public bool Enabled
		{
            get
            {
                return _enabled;
            }
            set
            {
                // Setting the same value returns early, so no event and no parent notification
                // fire for a no-op.
                if (_enabled == value)
                    return;

                //-- Flag to see if the context state has been modified
                _enabled = value;

                //-- When the owner is created, "ContextStateChanged" evnt will be thrown later.
                //-- Use this flag to throw the event only when the owner has been created.
                if (IsCreated)
                {
                    //-- Tell the owner container that there was a change 
                    this.OnContextStateChanged();
                }

                // EnabledChanged fires whether or not the object has been created.
                this.OnEnabledChanged();
                //-- Now notify the Parent that the context has been changed.
				this.NotifyParent(this);
            }
        }

		/// <summary>
		/// Event fired when a Context State has been changed
		/// </summary>
		public event EventHandler ContextStateChanged
        {
            add
            {
                _contextStateChanged += value;
            }
            remove
            {
                _contextStateChanged -= value;
            }
        }


		/// <summary>
		/// Event fired when a Context State has been Enabled or not
		/// </summary>
		public event EventHandler EnabledChanged
        {
            add
            {
                _enabledChanged += value;
            }
            remove
            {
                _enabledChanged -= value;
            }
        }

		/// <summary>
		/// Enabled property used for Deserialization.Internal Use
		/// </summary>
		protected bool SetEnabled
        {
            set
            {
 	            // Same sequence as the Enabled setter: no-op on an equal value, state event only
 	            // once created, then EnabledChanged and the parent notification.
 	            if (_enabled == value)
                    return;

                //-- Flag to see if the context state has been modified
                _enabled = value;

                //-- When the owner is created, "ContextStateChanged" evnt will be thrown later.
                //-- Use this flag to throw the event only when the owner has been created.
                if (IsCreated)
                {
                    //-- Tell the owner container that there was a change 
                    this.OnContextStateChanged();
                }

                this.OnEnabledChanged();
                //-- Now notify the Parent that the context has been changed.
				this.NotifyParent(this);            
            }
        }

		/// <summary>
		/// Called when the desktop object has to copy its properties to another desktop object.
		/// </summary>
		/// <param name="destination">The desktop object which holds the properties to be copied.</param>
		protected internal override void CopyTo(DesktopObject destination)
        {
            Context ContextSetObj = (Context)destination;

            // The field is written directly, so no change events fire on the destination.
            ContextSetObj._enabled = this._enabled;

            base.CopyTo(destination);
        }

		/// <summary>
		/// Serialization
		/// </summary>
		/// <param name="xmlWriter">XML writer to write along</param>
		protected internal override void WriteProperties(XmlWriter xmlWriter)
        {      
            // always serialize base type first as this sets up the basic Desktop Objects
            base.WriteProperties(xmlWriter);  
            
            // Written after the base properties and before the child list, so the attribute sits
            // on the element before any child elements are written.
            _xmlHelper.WriteBooleanAttribute("Enabled", xmlWriter, this.Enabled);

            base.WriteChildListProperties(xmlWriter);
        }

		/// <summary>
		/// Deserialization.
		/// </summary>
		/// <param name="reader">XML reader.</param>
		protected internal override void Deserialize(XmlReader reader)
        {
            // Goes through the Enabled setter, so loading raises EnabledChanged and notifies the
            // parent when the value differs from the current one.
            Enabled = _xmlHelper.ReadBooleanAttribute("Enabled", reader, this.Enabled);
            base.Deserialize(reader);
         }

		/// <summary>
		/// Retrieves the xml element.
		/// </summary>
		/// <returns>String containing XML element.</returns>
		protected internal override string GetXmlElement()
        {
            return "Context";
        }

        /// <summary>
        /// Called when the state of the Context has changed.
        /// </summary>
        protected void OnContextStateChanged()
        {
            if (_contextStateChanged != null)
            {
                _contextStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when the enabled state has changed.
        /// </summary>
        protected virtual void OnEnabledChanged()
        {

            if (_enabledChanged != null)
            {
                _enabledChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Pre Create functionality to force the indication of a context 
        /// state change.
        /// </summary>
        protected internal override void PreCreate()
        {
            // Raised unconditionally at creation so listeners see the initial state even when
            // Enabled never changed.
            OnContextStateChanged();
        }
    }

	/// <summary>
	/// Represents a ContextCollection object.
	/// </summary>
	public class ContextCollection : Collections.DesktopObjectCollection
    {
        protected internal ContextCollection(DesktopObject parent) : base(parent) { }

        protected internal ContextCollection(DesktopObject parent, string name) : base(parent, name) { }

		/// <summary>
		/// Accesses an item in the collection via its index
		/// </summary>
		/// <param name="index">Index of the context, zero based.</param>
		/// <returns>The instance of the context.</returns>
		public new Context this[int index]
        {
            get { return (Context)base[index]; }
        }


		/// <summary>
		/// Accesses an item in the collection via its name.
		/// </summary>
		/// <param name="key">Name of the context.</param>
		/// <returns>The instance of the context.</returns>
		public new Context this[string key]
        {
            get { return (Context)base[key]; }
        }

		/// <summary>
		/// Adds a desktop object to the end of the context collection.
		/// </summary>
		/// <param name="newObject">The desktop object to add.</param>
		public void Add(Context newObject)
        {
            this.AddObject(newObject);
        }

		/// <summary>
		/// Returns the type of the context.
		/// </summary>
		/// <param name="elementName">Name of the context.</param>
		/// <returns>Type of the context.</returns>
		protected internal override Type GetChildType(string elementName)
        {
            // Only "KeyStrokeContext" maps to a subtype; any other element name, including unknown
            // ones, is read as a plain Context.
            switch (elementName)
            {
                case "KeyStrokeContext":
                    return typeof(KeyStrokeContext);
                default:
                    return typeof(Context);
            }
        }

		/// <summary>
		/// Returns the xml element
		/// </summary>
		/// <returns>XML element: ContextCollection.</returns>
		protected internal override string GetXmlElement()
        {
            return "ContextCollection";
        }
    }
}
