using System;
using System.Xml;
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
   [ClassObject ("ResourceString")]    
    public class ResourceString : ResourceItem
    {
        #region Fields

        /// <summary>
        /// An empty string, not null, means "no constant"; the setter turns null into empty.
        /// </summary>
        private string _constantString = string.Empty;
        private string _languageString = string.Empty;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="parent">Parent object</param>
        protected internal ResourceString(DesktopObject parent)
            : base(parent)
        {
        }

        /// <summary>
        /// Constructor of the class
        /// </summary>
        /// <param name="parent">Parent instance</param>
        /// <param name="name">Designated name</param>
        protected internal ResourceString(DesktopObject parent, string name)
            : base(parent, name)
        {
        }

        /// <summary>
        /// Constructor for standalone usage of the class. 
        /// Means without attaching a resource description to the resource item.<br></br>
        /// !!! So the resource description has to be set via a 
        ///     property of the generic property editor !!!
        /// </summary>
        protected internal ResourceString()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Set or get the text.
        /// </summary>
        [NotSerializable]
        public string Text
        {
            get
            {
                // A non-empty constant always wins over translation.
                if (this._constantString != string.Empty)
                {
                    return this._constantString;
                }
                // Falls back to the raw token when translation gave nothing. For example, token
                // "Save" with no description gives the text "Save".
                return (string.IsNullOrEmpty(this._languageString)) ?
                    ((this.token == null) ? 
                    string.Empty : 
                    this.token) : 
                    this._languageString;
            }
        }

        /// <summary>
        /// A null value is stored as empty, which keeps the comparisons with string.Empty valid.
        /// </summary>
        public string ConstantText
        {
            get
            {
                return this._constantString;
            }
            set
            {
                // Null is turned into an empty string here.
                this._constantString = (value == null) ?
                    string.Empty :
                    value;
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
                return;
            }

            try
            {
                // Translation is skipped while a constant text is set, and the old translated
                // string is kept.
                if (this._constantString == string.Empty)
                {
                    // Set to null so that, with no token or description, Text falls back to the
                    // token.
                    this._languageString = null;
                    if ((this.resourceDescription != null) &&
                        (!string.IsNullOrEmpty(this.token)))
                    {
                        this._languageString = this.resourceDescription.
                            TranslateString(this.token);
                    }
                }
            }
            catch (Exception)
            {
                // All errors are swallowed here, with no FailureHandler involved; Text then shows
                // the token.
                this._languageString = null;
            }
            // Notifies even when translation failed.
            base.OnResourceItemChanged();
        }

        /// <summary>
        /// This method resets the item.
        /// </summary>
        protected override void ResetItem()
        {
            base.ResetItem();
            this._languageString = null;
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
            ResourceString theDestinationObject = (ResourceString)destination;
            // The token field is assigned directly to avoid retranslating during the copy.
            theDestinationObject.token = this.token;
            theDestinationObject._constantString = this._constantString;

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
            // The constant is read before the token, so an attached item that is already created
            // skips translation when a constant exists.
            this.ConstantText = _xmlHelper.ReadStringAttribute("Constant", reader,
                this.ConstantText);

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
            // An empty constant and an empty token mean there is nothing worth writing.
            return !string.IsNullOrEmpty(this.ConstantText) ||
                !string.IsNullOrEmpty(this.Token);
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

            // The empty default omits the attribute when the value is empty.
            _xmlHelper.WriteAttribute("Constant", xmlWriter, this.ConstantText, string.Empty);
            _xmlHelper.WriteAttribute("Token", xmlWriter, this.Token, string.Empty);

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
            return "ResourceString";
        }
        #endregion
    }
}
