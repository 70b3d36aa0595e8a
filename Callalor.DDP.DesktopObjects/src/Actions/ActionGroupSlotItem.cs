/*
 * Describes a slot in an action group with a DisplayText resource string and an IsCustomizable
 * flag. The flag changes either through the public setter, which first calls VerifyNotCreated, or
 * through the protected SetIsCustomizable, which skips it. Both paths raise IsCustomizableChanged
 * and then call NotifyParent. Deserialize reads the flag as a boolean attribute, and
 * WriteProperties writes it back in lowercase.
 */
using System;
using System.Xml;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;


namespace Callalor.DDP.DesktopObjects.Actions
{
    public class ActionGroupSlotItem : ActionGroupItem
    {
        #region ActionGroupSlotItem (members)
        // fields
        private readonly ResourceString _displayText;

        // properties
        private bool _isCustomizable;

        // events
        public event EventHandler IsCustomizableChanged;
        #endregion

        #region Public Properties
        public bool IsCustomizable
        {
            get { return _isCustomizable; }
            set
            {
                VerifyNotCreated();
                _isCustomizable = value;
                OnIsCustomizableChanged();
                NotifyParent(this);
            }
        }

        public ResourceString DisplayText
        {
            get { return _displayText; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// _displayText is built once here with this object as owner and "DisplayText" as name;
        /// because the field is readonly, the ResourceString instance is never replaced.
        /// </summary>
        protected internal ActionGroupSlotItem()
        {
            // init fields
            _displayText = new ResourceString(this, "DisplayText");
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// Raises the event directly rather than through the virtual OnIsCustomizableChanged, so an
        /// override of that method is not called from here.
        /// </summary>
        protected bool SetIsCustomizable
        {
            set
            {
                _isCustomizable = value;
                if (IsCustomizableChanged != null)
                {
                    IsCustomizableChanged(this, EventArgs.Empty);
                }
                NotifyParent(this);
            }
        }
        #endregion

        #region Serialization

        protected internal override String GetXmlElement()
        {
            return "ActionGroupSlotItem";
        }

        #region On Events
        /// <summary>
        /// Call this method to raise the
        /// <see cref="IsCustomizableChanged" /> event.
        /// </summary>
        protected virtual void OnIsCustomizableChanged()
        {
            if (IsCustomizableChanged != null)
            {
                IsCustomizableChanged(this, EventArgs.Empty);
            }
        }
        #endregion
        #endregion

        #region Serialization
        protected internal override void Deserialize(XmlReader reader)
        {
            // Going through the public setter means loading calls VerifyNotCreated, raises
            // IsCustomizableChanged and notifies the parent.
            IsCustomizable = _xmlHelper.ReadBooleanAttribute("IsCustomizable", reader, _isCustomizable);
            base.Deserialize(reader);
        }

        /// <summary>
        /// bool.ToString() gives "True" or "False"; lowercasing it yields "true" or "false", the
        /// form XML boolean values use.
        /// </summary>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // call base
            base.WriteProperties(xmlWriter);

            // write out own property IsCustomizable
            _xmlHelper.WriteAttribute("IsCustomizable", xmlWriter, _isCustomizable.ToString().ToLower());

            base.WriteChildListProperties(xmlWriter);
        }
        #endregion
    }
}
