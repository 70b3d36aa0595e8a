using System;
using System.Drawing;
using System.Xml;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.SystemReflection;

namespace Callalor.DDP.DesktopObjects.Resources
{
   /// <summary>
   /// This class represents a resource item used to translate a token (String ID) to an localized display value.
   /// </summary>
   
   [Serializable] 
   [TypeRelationDynamics (TypeRelationType.One, TypeRelationId.DesktopObjectsPackage)]    
   [ClassObject ("ResourceIcon")]    
    public class ResourceIcon : ResourceItem
    {
        #region Fields

        /// <summary>
        /// A constant icon overrides any translated icon.
        /// </summary>
        private Icon _constantIcon;
        private Icon _languageIcon = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="parent">Parent object</param>
        protected internal ResourceIcon(DesktopObject parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="parent">Parent instance</param>
        /// <param name="name">Designated name</param>
        protected internal ResourceIcon(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        /// <summary>
        /// Constructor for standalone usage of the class. 
        /// Means without attaching a resource description to the resource item.<br></br>
        /// !!! So the resource description has to be set via a 
        ///     property of the generic property editor !!!
        /// </summary>
        protected internal ResourceIcon()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// This property gives the current icon.
        /// </summary>
        [NotSerializable]
        public Icon Icon
        {
            get
            {
                // The constant icon wins; the translated icon is used only when no constant icon
                // is set.
                return (_constantIcon == null) ? _languageIcon : _constantIcon;
            }
        }

        /// <summary>
        /// Set or get the icon.
        /// </summary>
        public Icon ConstantIcon
        {
            get
            {
                return this._constantIcon;
            }
            set
            {
                // Setting a constant icon does not retranslate; clearing it leaves whatever
                // translated icon was last computed.
                this._constantIcon = value;
                base.OnResourceItemChanged();
                this.NotifyParent(this);
            }
        }
        #endregion

        #region Methodes

        /// <summary>
        /// This method retranslates the token to a displayable language dependent value.
        /// </summary>
        protected override void RetranslateItem()
        {
            //use membervariable for fast translation.
            if (!(this.IsCreated || this._isStandalone))
            {
                // Attached items are not translated before creation; OnObjectCreated translates
                // them afterwards.
                return;
            }

            try
            {
                if (_constantIcon == null)
                {
                    // Reset first, so that a missing description or an empty token yields no icon
                    // rather than a stale one.
                    this._languageIcon = null;
                    if ((this.resourceDescription != null) && 
                        (!string.IsNullOrEmpty(this.token)))
                    {
                        this._languageIcon = this.resourceDescription.TranslateIcon(this.token);
                    }
                }
            }
            catch (TranslationException ex)
            {
                // On a translation failure with no FailureHandler, the icon stays null and the
                // error is swallowed.
                this._languageIcon = null;

                if (this.FailureHandler != null)
                {
                    FailureResourceIconStructure failureData =
                        new FailureResourceIconStructure(this, ex);

                    this.FailureHandler.OnHandleFailure(failureData);

                    if (failureData.ThrowException)
                    {
                        // Rethrows with the original stack trace; no change notification is sent
                        // in that case.
                        throw;
                    }

                    LogResourceException(ex);

                    if (failureData.UseFallBackValue)
                    {
                        // The fallback is used only when the handler asks for it; otherwise the
                        // icon stays null.
                        this._languageIcon = failureData.FallBackIcon;
                    }
                }
            }

            // Subscribers are notified even when nothing changed, for example when a constant icon
            // is set.
            base.OnResourceItemChanged();
        }

        /// <summary>
        /// This method resets the item.
        /// </summary>
        protected override void ResetItem()
        {
            base.ResetItem();
            this._languageIcon = null;
        }

        #endregion

        #region DesktopObject override methods

        /// <summary>
        /// This method copies all member fields from
        /// an object instance to another object instance of same type.
        /// </summary>
        /// <param name="destination">
        ///     Instance to copy data to.
        /// </param>
        protected internal override void CopyTo(DesktopObject destination)
        {
            ResourceIcon theDestinationObject = (ResourceIcon)destination;
            // The token field is copied directly, so no retranslation runs while copying.
            theDestinationObject.token = this.token;
            theDestinationObject._constantIcon = this._constantIcon;

            base.CopyTo(destination);
        }

        /// <summary>
        /// This method gives the information to deserialization.
        /// </summary>
        /// <param name="reader">
        ///     XmlReader is used during XML-serialization.
        /// </param>
        protected internal override void Deserialize(XmlReader reader)
        {
            try
            {
                // The current value is passed as the default, so a missing attribute keeps the
                // existing icon.
                this.ConstantIcon = _xmlHelper.ReadIconAttribute
                    ("Constant", reader, this.ConstantIcon);
            }
            catch (Exception ex)
            {
                // With no FailureHandler, a corrupt icon attribute is ignored and loading goes on.
                if (this.FailureHandler != null)
                {
                    ConstantResourceCreationException constantResourceCreationException =
                        new ConstantResourceCreationException(ex);

                    FailureResourceIconStructure failureData = new
                        FailureResourceIconStructure(this, constantResourceCreationException);

                    this.FailureHandler.OnHandleFailure(failureData);

                    if (failureData.ThrowException)
                    {
                        // A new exception wrapping the cause is thrown, so the original stack
                        // trace is kept only as the inner exception.
                        throw constantResourceCreationException;
                    }

                    if (failureData.UseFallBackValue)
                    {
                        this.ConstantIcon = failureData.FallBackIcon;
                    }
                }
            }

            // The token is read after the icon; for a non-standalone item that is not yet created,
            // no translation happens here.
            this.Token = _xmlHelper.ReadStringAttribute("Token", reader,
                this.Token);

            base.Deserialize(reader);
        }

        /// <summary>
        /// This method tests wether the desktop object has properties to serialize or not.
        /// </summary>
        /// <returns>
        /// True if object has one or more properties to serialize, otherwise false.
        /// </returns>
        protected internal override bool HasPropertiesToWrite()
        {
            // Returns false when there is neither an icon nor a token, so the element may be
            // omitted.
            return ConstantIcon != null || !string.IsNullOrEmpty(this.Token);
        }

        /// <summary>
        /// This method gives the information to serialization.
        /// </summary>
        /// <param name="xmlWriter">
        ///     XmlWriter is used during XML-serialization.
        /// </param>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);

            _xmlHelper.WriteConstantIconAttribute("Constant", xmlWriter, this.ConstantIcon);
            // The empty-string default lets the writer skip the attribute when the token is empty.
            _xmlHelper.WriteAttribute("Token", xmlWriter, this.Token, string.Empty);

            base.WriteChildListProperties(xmlWriter);
        }

        /// <summary>
        /// This method returns the Element of the XmlFile.
        /// </summary>
        /// <returns> Returns the Element of the XmlFile (xml-attribute). </returns>
        protected internal override string GetXmlElement()
        {
            return "ResourceIcon";
        }

        #endregion
    }
}
