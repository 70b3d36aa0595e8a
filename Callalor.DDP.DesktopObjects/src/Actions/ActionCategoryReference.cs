/*
 * Holds a typed reference to an ActionCategory. The constructors fix ActionCategory as the
 * referenced type, GetXmlElement names the element it is written under, and Reference returns the
 * resolved target.
 */
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Resources;



namespace Callalor.DDP.DesktopObjects.Actions
{
    public class ActionCategoryReference : DesktopObjectReference
    {
        #region Constructors
        /// <summary>
        /// typeof(ActionCategory) becomes ReferencedType, which SetByObject checks with
        /// IsAssignableFrom and SetByLocalNameAndType(string) uses as the lookup type.
        /// </summary>
        protected internal ActionCategoryReference(DesktopObject parent)
            : base(parent, typeof(ActionCategory))
        {
        }

        protected internal ActionCategoryReference(DesktopObject parent, string name)
            : base(parent, name, typeof(ActionCategory))
        {
        }
        #endregion

        #region Public Properties
        public ActionCategory Reference
        {
            get
            {
                // No reference set yields null; otherwise the Resolve result is cast, which throws
                // InvalidCastException for an object of another type.
                if (ReferenceInfo == null)
                {
                    return null;
                }
                return (ActionCategory)ReferenceInfo.Resolve();
            }
        }
        #endregion

        #region Serialization

        protected internal override string GetXmlElement()
        {
            return "ActionCategoryReference";
        }
        #endregion
    }
}
