/*
 * Describes a prioritized group of actions that carries a reference to an ActionGroupSlotItem on
 * top of the SubItems list inherited from ActionContainer. Priority changes either through the
 * public setter, which first calls VerifyNotCreated, or through the protected SetPriority, which
 * skips that call. Both paths raise PriorityChanged and then call NotifyParent. CopyTo,
 * Deserialize and WriteProperties carry Priority as an integer attribute alongside the base
 * object's data.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Callalor.DDP.DesktopObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Actions
{
    public class ActionGroup : ActionContainer
    {
        #region ActionGroup (members)
        // fields
        protected ActionGroupSlotItemReference actionGroupSlotItemReference;

        // properties
        private int _priority;

        // events
        public event EventHandler PriorityChanged;
        #endregion

        #region Constructor
        protected internal ActionGroup(DesktopObject parent, string name)
            : base(parent, name)
        {
            CreateFields();
        }

        protected internal ActionGroup(DesktopObject parent)
            : base(parent)
        {
            CreateFields();
        }

        protected internal ActionGroup()
        {
            CreateFields();
        }

        /// <summary>
        /// Each constructor calls this after ActionContainer's own CreateFields has built SubItems,
        /// so both child objects exist once construction ends.
        /// </summary>
        private void CreateFields()
        {
            actionGroupSlotItemReference = new ActionGroupSlotItemReference(this, "ActionGroupSlotItemReference");
        }
        #endregion

        #region Public Properties
        public ActionGroupSlotItemReference ActionGroupSlotItemReference
        {
            get { return actionGroupSlotItemReference; }
        }

        public Int32 Priority
        {
            get { return _priority; }
            // PriorityChanged handlers run before NotifyParent, so subscribers see the new value
            // before the parent is told.
            set
            {
                VerifyNotCreated();
                _priority = value;
                OnPriorityChanged();
                NotifyParent(this);
            }
        }
        #endregion

        #region Protected Properties
        /// <summary>
        /// This setter is write-only. It raises PriorityChanged directly rather than through the
        /// virtual OnPriorityChanged, so an override of that method is not called from here.
        /// </summary>
        protected Int32 SetPriority
        {
            set
            {
                _priority = value;
                if (PriorityChanged != null)
                {
                    PriorityChanged(this, EventArgs.Empty);
                }
                NotifyParent(this);
            }
        }
        #endregion

        #region On Events
        //events
        protected virtual void OnPriorityChanged()
        {
            if (PriorityChanged != null)
            {
                PriorityChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Serialization
        /// <summary>
        /// Assigns the field directly, so copying neither calls VerifyNotCreated nor raises
        /// PriorityChanged. The cast throws InvalidCastException if destination is not an
        /// ActionGroup.
        /// </summary>
        protected internal override void CopyTo(DesktopObject destination)
        {
            // get the destination
            ActionGroup DestinationActionGroup = (ActionGroup)destination;

            // set destination property Priority
            DestinationActionGroup._priority = _priority;

            base.CopyTo(destination);
        }

        protected internal override void Deserialize(XmlReader reader)
        {
            // Assigning through the Priority setter means loading also calls VerifyNotCreated,
            // raises PriorityChanged and calls NotifyParent.
            Priority = _xmlHelper.ReadIntegerAttribute("Priority", reader, Priority);
            base.Deserialize(reader);
        }

        /// <summary>
        /// Priority is written with int.ToString() after the base properties, and the base child
        /// lists follow it.
        /// </summary>
        protected internal override void WriteProperties(XmlWriter xmlWriter)
        {
            // call base
            base.WriteProperties(xmlWriter);

            // write out own property Priority
            _xmlHelper.WriteAttribute("Priority", xmlWriter, _priority.ToString());

            // write out the ActionGroupItems
            base.WriteChildListProperties(xmlWriter);
        }

        protected internal override String GetXmlElement()
        {
            return "ActionGroup";
        }
        #endregion
    }
}
