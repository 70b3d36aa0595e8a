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
   /// This class represents a resource item to translate a token (String ID) to an localized display value.
   /// </summary>

   [Serializable] 
   [TypeRelationDynamics (TypeRelationType.One, TypeRelationId.DesktopObjectsPackage)]    
   [ClassObject ("ResourceImage")]    
    public class ResourceImage : ResourceItem
    {
        #region Fields

        private Image _constantImage;
        /// <summary>
        /// Filled only by translation; ignored while a constant image is set.
        /// </summary>
        private Image _languageImage = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for standalone usage of the class. 
        /// Means without attaching a resource description to the resource item.<br></br>
        /// !!! So the resource description has to be set via a 
        ///     property of the generic property editor !!!
        /// </summary>
        protected internal ResourceImage()
        {
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="parent">Parent object</param>
        protected internal ResourceImage(DesktopObject parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="parent">Parent instance</param>
        /// <param name="name">Designated name</param>
        protected internal ResourceImage(DesktopObject parent, string name)
            : base(parent, name)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// This property gives the current image.
        /// </summary>
        [NotSerializable]
        public Image Image
        {
            get
            {
                // The constant image takes precedence over the translated one.
                return (_constantImage == null) ? _languageImage : _constantImage;
            }
        }

        /// <summary>
        /// Set or get the bitmap.
        /// </summary>
        public Image ConstantImage
        {
            get
            {
                return this._constantImage;
            }
            set
            {
                // Retranslation is not triggered; the translated image remains in memory.
                this._constantImage = value;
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
                // Until creation, translation is left to OnObjectCreated, unless the item is
                // standalone.
                return;
            }

            try
            {
                if (_constantImage == null)
                {
                    // Cleared first, so that a missing token or description leaves no image
                    // behind.
                    this._languageImage = null;
                    if ((this.resourceDescription != null) &&
                        (!string.IsNullOrEmpty(this.token)))
                    {
                        this._languageImage = this.resourceDescription.TranslateImage(this.token);
                    }
                }
            }
            catch (TranslationException ex)
            {
                // Without a FailureHandler, the failure is silently dropped and the image stays
                // null.
                this._languageImage = null;

                if (this.FailureHandler != null)
                {
                    FailureResourceImageStructure failureData =
                        new FailureResourceImageStructure(this, ex);

                    this.FailureHandler.OnHandleFailure(failureData);

                    if (failureData.ThrowException)
                    {
                        // A rethrow skips the change notification below.
                        throw;
                    }

                    LogResourceException(ex);

                    if (failureData.UseFallBackValue)
                    {
                        // The fallback is used only on request; otherwise the image stays null.
                        this._languageImage = failureData.FallBackImage;
                    }
                }
            }
            // Subscribers are notified after every attempt, even when a constant image suppressed
            // translation.
            base.OnResourceItemChanged();
        }

        /// <summary>
        /// This method resets the item.
        /// </summary>
        protected override void ResetItem()
        {
            base.ResetItem();
            this._languageImage = null;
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
            ResourceImage theDestinationObject = (ResourceImage)destination;
            theDestinationObject.token = this.token;
            theDestinationObject._constantImage = this._constantImage;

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
            // Unlike ResourceIcon, the token is read before the constant, so the token setter
            // translates before a constant image is known.
            this.Token = _xmlHelper.ReadStringAttribute("Token", reader,
                this.Token);

            try
            {
                // A missing attribute keeps the current image as the default.
                this.ConstantImage = _xmlHelper.ReadImageAttribute
                    ("Constant", reader, this.ConstantImage);
            }
            catch (Exception ex)
            {
                if (this.FailureHandler != null)
                {
                    ConstantResourceCreationException constantResourceCreationException =
                        new ConstantResourceCreationException(ex);

                    FailureResourceImageStructure failureData =
                        new FailureResourceImageStructure(this, constantResourceCreationException);

                    this.FailureHandler.OnHandleFailure(failureData);

                    if (failureData.ThrowException)
                    {
                        // The wrapped exception is thrown; the inner exception holds the cause.
                        throw constantResourceCreationException;
                    }

                    if (failureData.UseFallBackValue)
                    {
                        this.ConstantImage = failureData.FallBackImage;
                    }
                }
            }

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
            // Nothing to save when there is neither an image nor a token.
            return ConstantImage != null || !string.IsNullOrEmpty(this.Token);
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

            _xmlHelper.WriteConstantImageAttribute("Constant", xmlWriter, this.ConstantImage);
            // No default is passed here, unlike ResourceIcon and ResourceString.
            _xmlHelper.WriteAttribute("Token", xmlWriter, this.Token);

            base.WriteChildListProperties(xmlWriter);
        }

        /// <summary>
        /// This method returns the Element of the XmlFile.
        /// </summary>
        /// <returns>
        /// Returns the Element of the XmlFile (xml-attribute)
        /// </returns>
        protected internal override string GetXmlElement()
        {
            return "ResourceImage";
        }
        #endregion
    }
}
