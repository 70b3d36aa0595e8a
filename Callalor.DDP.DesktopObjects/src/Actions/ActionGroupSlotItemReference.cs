/*
 * Holds a typed reference to an ActionGroupSlotItem, the kind ActionGroup creates for its slot.
 * Construction fixes the referenced type, GetXmlElement names the XML element, and the
 * ActionGroupSlotItem property returns the resolved target.
 */
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;



namespace Callalor.DDP.DesktopObjects.Actions
{
    public class ActionGroupSlotItemReference : DesktopObjectReference
    {
        #region Constructors
        protected internal ActionGroupSlotItemReference(DesktopObject parent)
            : base(parent, typeof(ActionGroupSlotItem))
        {
        }

        protected internal ActionGroupSlotItemReference(DesktopObject parent, string name)
            : base(parent, name, typeof(ActionGroupSlotItem))
        {
        }
        #endregion

        #region Public Properties
        public ActionGroupSlotItem ActionGroupSlotItem
        {
            get
            {
                // Returns null while no reference is set. Otherwise the Resolve result is cast,
                // which throws InvalidCastException if the object is of another type.
                if (ReferenceInfo == null)
                {
                    return null;
                }
                return (ActionGroupSlotItem)ReferenceInfo.Resolve();
            }
        }
        #endregion

        #region Serialization

        protected internal override string GetXmlElement()
        {
            return "ActionGroupSlotItemReference";
        }
        #endregion
    }
}
