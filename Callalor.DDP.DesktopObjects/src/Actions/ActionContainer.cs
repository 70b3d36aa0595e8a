/*
 * Serves as the base for action objects that own a child item list. Every constructor calls
 * CreateFields, so each instance gets an ActionGroupItemList named "SubItems" with itself as
 * parent, exposed read-only through SubItems.
 */
namespace Callalor.DDP.DesktopObjects.Actions
{
    public class ActionContainer : DesktopObject
    {
        #region ActionContainer (members)
        // fields
        protected ActionGroupItemList actionGroupItems;
        #endregion

        #region Constructor
        // constructors
        protected ActionContainer()
        {
            CreateFields();
        }

        protected internal ActionContainer(DesktopObject parent, string name)
            : base(parent, name)
        {
            CreateFields();
        }

        protected internal ActionContainer(DesktopObject parent)
            : base(parent)
        {
            CreateFields();
        }

        /// <summary>
        /// This runs in the constructor body, after the base constructor has set parent and name,
        /// so the list can take this object as its parent.
        /// </summary>
        private void CreateFields()
        {
            actionGroupItems = new ActionGroupItemList(this, "SubItems");
        }
        #endregion

        #region Public Properties
        public ActionGroupItemList SubItems
        {
            get { return this.actionGroupItems; }
        }
        #endregion
    }
}
