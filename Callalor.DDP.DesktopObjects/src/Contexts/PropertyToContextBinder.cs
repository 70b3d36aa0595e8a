using System;
using System.Xml;
using System.Reflection;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.FoundationObjects.SystemReflection;

namespace Callalor.DDP.DesktopObjects.Contexts
{
    /// <summary>
    /// This class is used to bind a boolean property of a <see cref="DesktopObject"/> to the state of a context.<br></br>
    /// If the context changes state, the bound property also changes state.
    /// </summary>
    [Serializable] 
    [TypeRelationDynamics (TypeRelationType.One, TypeRelationId.DesktopObjectsPackage)]    
    [ClassObject ("PropertyToContextBinder")]    
    public class PropertyToContextBinder : DesktopObject
    {
        #region Fields

        /// <summary>
        /// Reference to the context whose state drives the bound property; created once in the
        /// constructor and never replaced.
        /// </summary>
        private readonly ContextReference _contextReference; //!< @brief Reference to a <see cref="Context"/> object

        /// <summary>
        /// Name of the property set by reflection on the grandparent object; an empty name makes
        /// every update fail with a PropertyBindingException.
        /// </summary>
        private string _propertyName = string.Empty;
        /// <summary>
        /// Value written to the bound property while the referenced context reports Enabled.
        /// </summary>
        private object _enabledValue;
        private object _disabledValue;
        private object _disconnectedValue;

        #endregion

        #region Constructors

        /// <summary>
        /// This constructor initializes the <see cref="PropertyToContextBinder"/> object.
        /// </summary>
        public PropertyToContextBinder()
        {
            // The reference is named "ContextReference" and is owned by this binder for its whole
            // lifetime.
            this._contextReference = new ContextReference(this, "ContextReference");
            // Both the valid and the invalid events of the reference are subscribed here.
            this._contextReference.ReferenceValid += this.ContextValidHandler;
            this._contextReference.ReferenceInvalid += this.ContextReferenceInvalidHandler;
        }
        #endregion

        #region Properties

        /// <summary>
        /// This property returns a <see cref="ContextReference"/> object set by the given reference.
        /// </summary>
        public ContextReference Context
        {
            get
            {
                return this._contextReference;
            }
        }

        /// <summary>
        /// This property sets the property name of a <see cref="DesktopObject"/> which is to be bound.
        /// </summary>
        public string PropertyName
        {
            get
            {
                return this._propertyName;
            }
            set
            {
                // The field is stored before the event is raised, so handlers of
                // PropertyNameChanged see the new name.
                this._propertyName = value;
                this.OnPropertyNameChanged();
                this.NotifyParent(this);
            }
        }

        /// <summary>
        /// This property sets the property value to set as value, when bound context is disconnected.
        /// </summary>
        public object DisconnectedValue
        {
            get
            {
                return this._disconnectedValue;
            }
            set
            {
                // Setting this does not re-apply the binding; the new value takes effect at the
                // next context state change or PostCreate.
                this._disconnectedValue = value;
                this.OnDisconnectedValueChanged();
                this.NotifyParent(this);
            }
        }

        /// <summary>
        /// This property sets the property value, which is set, when the context is enabled.
        /// </summary>
        public object EnabledValue
        {
            get
            {
                return this._enabledValue;
            }
            set
            {
                // Like the other value setters, this only stores the value and notifies; the bound
                // property is not updated here.
                this._enabledValue = value;
                this.OnEnabledStateChanged();
                this.NotifyParent(this);
            }
        }

        /// <summary>
        /// This property sets the property value, which is set, when the context is disabled.
        /// </summary>
        public object DisabledValue
        {
            get
            {
                return this._disabledValue;
            }
            set
            {
                this._disabledValue = value;
                this.OnDisabledStateChanged();
                this.NotifyParent(this);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// This method sets defined values to the according fields to avoid unnecessary changed-events.
        /// </summary>
        /// <param name="desktopobject">            The DesktopObject which is about to be bound. </param>
        /// <param name="propertyName">             The Property name. </param>
        /// <param name="enabledValue">             Property value that bound property gets, if the context is enabled. </param>
        /// <param name="disabledValue">            Property value that bound property gets, if the context is disabled. </param>
        /// <param name="disconnectedValue">        Property value that bound property gets, if desktop object is disconnected. </param>
        /// <param name="context">                  Context which is bound to the property. </param><param name="theDesktopObjectPool">       The DesktopObjectPool. </param>
        public void PropertyToContextBinderHelper(DesktopObject desktopobject,
                                                string propertyName,
                                                object enabledValue,
                                                object disabledValue,
                                                object disconnectedValue,
                                                Context context,
                                                DesktopObjectPool theDesktopObjectPool)
        {
            // Each setter raises its own changed event and notifies the parent, so this helper
            // produces four notifications before the context is set.
            this.PropertyName = propertyName;
            this.EnabledValue = enabledValue;
            this.DisabledValue = disabledValue;
            this.DisconnectedValue = disconnectedValue;
            // The context is linked by GUID, so a null context throws a NullReferenceException
            // here before the binder is added.
            this.Context.SetByGUID(context.GUID);
            // The binder is added to the target's BoundProperties last, after all values are in
            // place.
            desktopobject.BoundProperties.Add(this);
        }

        /// <summary>
        /// This method sets the property name field.
        /// </summary>
        protected string SetPropertyName
        {
            set
            {
                // Unlike PropertyName, this raises PropertyNameChanged directly instead of through
                // the virtual OnPropertyNameChanged, so overrides of that method are bypassed.
                this._propertyName = value;
                if (this.PropertyNameChanged != null)
                {
                    this.PropertyNameChanged(this, EventArgs.Empty);
                }
                this.NotifyParent(this);
            }
        }

        /// <summary>
        /// This method sets the disconnected value field to avoid unnecessary changed-events.
        /// </summary>
        protected object SetDisconnectedValue
        {
            set
            {
                this._disconnectedValue = value;
                if (this.DisconnectedValueChanged != null)
                {
                    this.DisconnectedValueChanged(this, EventArgs.Empty);
                }
                this.NotifyParent(this);
            }
        }

        /// <summary>
        /// This method sets the enabled value field to avoid unnecessary changed-events.
        /// </summary>
        protected object SetEnabledValue
        {
            set
            {
                this._enabledValue = value;
                if (this.EnabledStateChanged != null)
                {
                    this.EnabledStateChanged(this, EventArgs.Empty);
                }
                this.NotifyParent(this);
            }
        }

        /// <summary>
        /// This method sets the disabled value field to avoid unnecessary changed-events.
        /// </summary>
        protected object SetDisabledValue
        {
            set
            {
                this._disabledValue = value;
                if (this.DisabledStateChanged != null)
                {
                    this.DisabledStateChanged(this, EventArgs.Empty);
                }
                this.NotifyParent(this);
            }
        }

        /// <summary>
        /// This method checks the validity of the context reference.
        /// </summary>
        /// <param name="sender">   The sender of the reference valid event. </param>
        /// <param name="args">     The arguments of the reference valid event. </param>
        protected void ContextValidHandler(object sender, ReferenceValidEventArgs args)
        {
            // The resolved object may not be a Context; in that case nothing is subscribed.
            Context context = args.ResolvedReference as Context;
            // Subscription happens here only while the binder is still in the Created state;
            // otherwise PostCreate does the subscribing, which avoids registering the handler
            // twice.
            if ((this.State == DesktopObjectState.Created) && (context != null))
            {
                context.ContextStateChanged += this.ContextStateChangedEventHandler;
            }
        }

        /// <summary>
        /// This method handles context reference invalidity.
        /// </summary>
        /// <param name="sender">   The sender of the reference invalid event. </param>
        /// <param name="args">     The arguments of the reference invalid event. </param>
        protected void ContextReferenceInvalidHandler(object sender, ReferenceInvalidEventArgs args)
        {
            // Reference is read again instead of taken from args; when it no longer resolves,
            // there is no context to unsubscribe from here.
            Context context = this._contextReference.Reference;

            if (context != null)
            {
                context.ContextStateChanged -= this.ContextStateChangedEventHandler;
            }
        }

        /// <summary>
        /// This method handles changed-events of a context.
        /// </summary>
        /// <param name="sender">     The sender of the changed event. </param>
        /// <param name="e">             Arguments for the changed event. </param>
        protected void ContextStateChangedEventHandler(object sender, EventArgs e)
        {
            // Any state change re-applies the full Enabled, Disabled or Disconnected mapping,
            // regardless of sender.
            UpdateDesktopObject();
        }

        /// <summary>
        /// This method is called after the object has been created.
        /// </summary>
        protected internal override void PostCreate()
        {
            base.PostCreate();
            // If the reference already resolves at creation, subscribe here because the valid
            // event may have fired before the Created state was reached.
            Context context = this._contextReference.Reference;
            if (context != null)
            {
                context.ContextStateChanged +=
                    this.ContextStateChangedEventHandler;
            }
            // Applies the initial value even when no context is linked, in which case
            // DisconnectedValue is written.
            UpdateDesktopObject();
        }

        /// <summary>
        /// This method updates the bound <see cref="DesktopObject"/>.
        /// </summary>
        /// <exception cref="PropertyBindingException">
        ///     If the property binding is invalid.
        /// </exception>
        private void UpdateDesktopObject()
        {
            try
            {
                // InvokeMember with SetProperty expects the new value as the single element of the
                // argument array.
                object[] parameters = new object[1];

                // A reference that does not resolve counts as disconnected. For example, with no
                // context linked, the property receives _disconnectedValue.
                if (this._contextReference.Reference != null)
                {
                    parameters[0] = this._contextReference.Reference.Enabled ?
                        this._enabledValue : this._disabledValue;
                }
                else
                {
                    parameters[0] = this._disconnectedValue;
                }

                // The target is the grandparent: the binder's parent is the BoundProperties
                // collection, and that collection's parent is the bound object. NonPublic allows
                // binding to non-public setters too.
                this.Parent.Parent.GetType().InvokeMember(this._propertyName,
                    BindingFlags.SetProperty | BindingFlags.Instance |
                    BindingFlags.Public | BindingFlags.NonPublic,
                    null, this.Parent.Parent, parameters);
            }
            catch (Exception ex)
            {
                // Every failure, whether an unknown property name, a wrong value type or a null
                // parent, is wrapped into a single PropertyBindingException.
                throw (new PropertyBindingException(ex));
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// This event is raised, when the property name has been changed.
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler PropertyNameChanged;

        /// <summary>
        /// This event is raised, when the DisconnectedValue of the PropertyToContextBinder object has been changed.
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler DisconnectedValueChanged;

        /// <summary>
        /// This event is raised, when the EnabledValue of the PropertyToContextBinder object has been changed.
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler EnabledStateChanged;

        /// <summary>
        /// This event is raised, when the DisabledValue of the PropertyToContextBinder object has been changed.
        /// </summary>
        [field: NonSerialized()]
        public event EventHandler DisabledStateChanged;
        #endregion

        #region Raise events

        /// <summary>
        /// Raises the property name changed event.
        /// </summary>
        protected virtual void OnPropertyNameChanged()
        {
            if (this.PropertyNameChanged != null)
            {
                this.PropertyNameChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the disconnected value changed event.
        /// </summary>
        protected virtual void OnDisconnectedValueChanged()
        {
            if (this.DisconnectedValueChanged != null)
            {
                this.DisconnectedValueChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the enabled value changed event.
        /// </summary>
        protected virtual void OnEnabledStateChanged()
        {
            if (this.EnabledStateChanged != null)
            {
                this.EnabledStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises the Disabled value changed event.
        /// </summary>
        protected virtual void OnDisabledStateChanged()
        {
            if (this.DisabledStateChanged != null)
            {
                this.DisabledStateChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region DesktopObject override methods

        /// <summary>
        /// This method copies all member fields from an object instance to another object instance of same type.
        /// </summary>
        /// <param name="destination">
        ///     Destination object where from all member fields should be copied
        /// </param>
        protected internal override void CopyTo(DesktopObject destination)
        {
            // Throws InvalidCastException if the destination is not a PropertyToContextBinder.
            PropertyToContextBinder theDestinationObject = (PropertyToContextBinder)destination;

            // Fields are assigned directly so that copying raises no changed events; the context
            // reference is left to the base copy.
            theDestinationObject._propertyName = this._propertyName;
            theDestinationObject._enabledValue = this._enabledValue;
            theDestinationObject._disabledValue = this._disabledValue;
            theDestinationObject._disconnectedValue = this._disconnectedValue;
            // The base copy runs last, after this type's fields are set.
            base.CopyTo(destination);
        }

        /// <summary>
        /// This method is used for XML-serialization
        /// </summary>
        /// <param name="reader">
        ///     XmlReader is used during XML-serialization
        /// </param>
        protected internal override void Deserialize(XmlReader reader)
        {
            // Going through the public setters means each loaded value raises its changed event
            // and notifies the parent.
            this.PropertyName =
                _xmlHelper.ReadStringAttribute("PropertyName", reader, null);

            // The attribute names must match the ones written in WriteProperties for a save and
            // load round trip to work.
            this.DisconnectedValue =
                _xmlHelper.ReadTypeFromXml("DisconnectedValue", reader, null);

                this.EnabledValue =
                    _xmlHelper.ReadTypeFromXml("EnabledValue", reader, null);
 
                this.DisabledValue =
                    _xmlHelper.ReadTypeFromXml("DisabledValue", reader, null);

            // Base deserialization runs after the attributes, because it may move the reader into
            // child elements.
            base.Deserialize(reader);
        }
        /// <summary>
        /// This method is used for XML-serialization
        /// </summary>
        /// <param name="xmlWriter">
        ///     XmlWriter is used during XML-serialization
        /// </param>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // Base attributes are written first, then this type's attributes, then child lists;
            // attributes must come before any child element in XML.
            base.WriteProperties(xmlWriter);

            _xmlHelper.WriteAttribute("PropertyName", xmlWriter, PropertyName);
            // A null value writes no attribute, so it reads back as null.
            SerializeObject(this.DisconnectedValue, xmlWriter, "DisconnectedValue");
            SerializeObject(this.EnabledValue, xmlWriter, "EnabledValue");
            SerializeObject(this.DisabledValue, xmlWriter, "DisabledValue");

            base.WriteChildListProperties(xmlWriter);
        }

        private static void SerializeObject(
            object objectToBeSerialized,
            XmlWriter xmlWriter,
            string desktopAttribute)
        {
            // Nulls are skipped rather than written as empty attributes.
            if (objectToBeSerialized != null)
            {
                if (objectToBeSerialized is bool)
                {
                    _xmlHelper.WriteBooleanAttribute(
                        desktopAttribute,
                        xmlWriter,
                        (bool)objectToBeSerialized);
                }
                else if (objectToBeSerialized is int)
                {
                    // XmlConvert gives a culture-invariant form, so an int reads back the same
                    // whatever the UI culture is.
                    _xmlHelper.WriteAttribute(
                        desktopAttribute,
                        xmlWriter,
                        XmlConvert.ToString((int)objectToBeSerialized));
                }
                else if (objectToBeSerialized is string)
                {
                    _xmlHelper.WriteAttribute(
                        desktopAttribute,
                        xmlWriter,
                        objectToBeSerialized as string);
                }
                else
                {
                    // Any other type is stored through ToString, so reading it back depends on
                    // what ReadTypeFromXml can parse.
                    _xmlHelper.WriteAttribute(
                        desktopAttribute,
                        xmlWriter,
                        objectToBeSerialized.ToString());
                }
            }
        }

        /// <summary>
        /// This method returns the XML-Element.
        /// </summary>
        /// <returns>
        /// The name of the type.
        /// </returns>
        protected internal override string GetXmlElement()
        {
            // The element name is used as the XML tag for saving and for matching when loading.
            return "PropertyToContextBinder";
        }
        #endregion
    }
}
