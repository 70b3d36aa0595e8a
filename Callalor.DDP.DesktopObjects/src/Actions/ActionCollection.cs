/*
 * Holds a parent's list of Action objects. The typed indexers cast entries taken from the base
 * collection, and Add goes through the inherited AddObject. During deserialization, GetChildType
 * maps each child element name to the concrete class the base collection should instantiate.
 */
using System;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Actions
{
    public class ActionCollection : DesktopObjectCollection
    {
        #region Constructors
        protected internal ActionCollection(DesktopObject parent)
            : base(parent)
        {
        }

        protected internal ActionCollection(DesktopObject parent, string name)
            : base(parent, name)
        {
        }
        #endregion

        #region Public Properties
        public new Action this[int index]
        {
            get
            {
                return (Action)base[index];
            }
        }
        public new Action this[string key]
        {
            get
            {
                return (Action)base[key];
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// AddObject is inherited; the Action parameter type restricts what callers can add.
        /// </summary>
        public void Add(Action newObject)
        {
            AddObject(newObject);
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Five element names map to their own classes. Every other name, including an unknown one,
        /// falls through to ToggleStateAction, so this method never returns null.
        /// </summary>
        protected internal override Type GetChildType(string elementName)
        {
            switch (elementName)
            {
                case "CommandAction":
                    return typeof(CommandAction);
                case "SelectFromListAction":
                    return typeof(SelectFromListAction);
                case "EnterTextAction":
                    return typeof(EnterTextAction);
                case "HostControlAction":
                    return typeof(HostControlAction);
                case "DynamicSubListAction":
                    return typeof(DynamicSubListAction);
            }
            return typeof(ToggleStateAction);
        }

        protected internal override string GetXmlElement()
        {
            return "ActionCollection";
        }
        #endregion
    }
}
