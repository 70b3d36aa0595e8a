/*
 * Holds a typed reference to an Action. The constructors fix Action as the referenced type that
 * SetByObject checks, Reference resolves the target, and GetXmlElement names the element it is
 * written under.
 */
using System;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;



namespace Callalor.DDP.DesktopObjects.Actions
{
    public class ActionReference : DesktopObjectReference
    {
        #region Constructors
        protected internal ActionReference(DesktopObject parent)
            : base(parent, typeof(Action))
        {
        }

        protected internal ActionReference(DesktopObject parent, string name)
            : base(parent, name, typeof(Action))
        {
        }
        #endregion

        #region Public Properties
        public Action Reference
        {
            get
            {
                // Null until a reference has been set; afterwards the Resolve result is cast to
                // Action, throwing InvalidCastException for another type.
                if (ReferenceInfo == null)
                {
                    return null;
                }
                return (Action)ReferenceInfo.Resolve();
            }
        }
        #endregion

        #region Serialization

        protected internal override string GetXmlElement()
        {
            return "ActionReference";
        }
        #endregion
    }
}
