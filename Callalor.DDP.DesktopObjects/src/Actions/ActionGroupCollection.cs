/*
 * Holds a list of ActionGroup objects. The typed indexers cast entries from the base collection,
 * Add goes through AddObject, and deserialization maps every child element to ActionGroup.
 */
using System;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Actions
{
    public class ActionGroupCollection : DesktopObjectCollection
    {
        #region Constructors
        protected internal ActionGroupCollection(DesktopObject parent)
            : base(parent)
        {
        }

        protected internal ActionGroupCollection(DesktopObject parent, string name)
            : base(parent, name)
        {
        }
        #endregion

        #region Public Properties
        public new ActionGroup this[int index]
        {
            get
            {
                return (ActionGroup)base[index];
            }
        }
        /// <summary>
        /// The cast throws InvalidCastException if the entry under key is not an ActionGroup; a
        /// null entry stays null.
        /// </summary>
        public new ActionGroup this[string key]
        {
            get
            {
                return (ActionGroup)base[key];
            }
        }
        #endregion

        #region Public Methods
        public void Add(ActionGroup newObject)
        {
            AddObject(newObject);
        }
        #endregion

        #region Serialization
        /// <summary>
        /// elementName is ignored, so every child element of this collection is read as an
        /// ActionGroup.
        /// </summary>
        protected internal override Type GetChildType(string elementName)
        {
            return typeof(ActionGroup);
        }

        protected internal override string GetXmlElement()
        {
            return "ActionGroupCollection";
        }
        #endregion
    }
}
