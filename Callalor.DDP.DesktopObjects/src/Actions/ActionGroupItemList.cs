/*
 * Wraps the base desktop-object list so that callers work with ActionGroupItem values. Each add,
 * insert, remove and get is forwarded to the base list, which parents new items, raises the add
 * and remove events, and creates or destroys items as needed. When the list is loaded, the base
 * Deserialize loop calls GetChildType to pick a type for each child element, and uses
 * GetXmlElement both to check the start tag and to recognise the closing tag.
 */
using System;
using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// An ordered list of action group items: views, sublists, slots and separators.
    /// </summary>
    public class ActionGroupItemList : DesktopObjectList
    {
        #region Constructors
        public ActionGroupItemList(DesktopObject parent)
            : base(parent)
        {
        }
        public ActionGroupItemList(DesktopObject parent, string name)
            : base(parent, name)
        {
        }
        #endregion

        #region Public Operations

        #region Indexer
        public ActionGroupItem this[int index]
        {
            get
            {
                return (ActionGroupItem)GetDesktopObject(index);
            }
            // The setter replaces the element at the index, so the list size stays the same.
            set
            {
                // Removal comes first so that the index still points at the old item. That item is
                // destroyed if it was created and is released from its parent. The new item must
                // not be owned, and it is created on insert if this list is already created.
                RemoveDesktopObjectAt(index);
                InsertDesktopObjectAt(index, value);
            }
        }
        #endregion

        public void Add(ActionGroupItem item)
        {
            AddDesktopObject(item);
        }

        public void InsertAt(int index, ActionGroupItem item)
        {
            InsertDesktopObjectAt(index, item);
        }

        public void Remove(ActionGroupItem item)
        {
            RemoveDesktopObject(item);
        }

        public void RemoveAt(int index)
        {
            RemoveDesktopObjectAt(index);
        }

        /// <summary>
        /// The ID here is the object name.
        /// </summary>
        public void RemoveByID(String item)
        {
            // A name that is not in the list leaves it unchanged and raises no events.
            RemoveDesktopObjectByName(item);
        }

        public void RemoveByGuid(String guid)
        {
            // Only the first item whose GUID matches is removed. If no item matches, nothing
            // happens.
            RemoveDesktopObjectByGuid(guid);
        }

        public ActionGroupItem Get(int index)
        {
            return (ActionGroupItem)GetDesktopObject(index);
        }
        #endregion

        #region Serialization       
        protected internal override Type GetChildType(String elementName)
        {           
            switch (elementName)
            {
                // Element names are matched exactly, including case. For example,
                // "actionseparatoritem" does not match "ActionSeparatorItem" and is loaded as an
                // ActionViewItem.
                case "ActionSubListItem":
                    return typeof(ActionSubListItem);

                case "ActionGroupSlotItem":
                    return typeof(ActionGroupSlotItem);
                case "ActionSeparatorItem":
                    return typeof(ActionSeparatorItem);
            }
            // Any unknown element name is loaded as an ActionViewItem.
            return typeof(ActionViewItem);
        }

        protected internal override String GetXmlElement()
        {
            // Deserialize throws if the start element does not have this name, and it stops
            // reading at the closing tag with this name.
            return "ActionGroupItemList";
        }
        #endregion
    }
}
