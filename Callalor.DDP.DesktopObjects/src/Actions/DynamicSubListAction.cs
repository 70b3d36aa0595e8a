using System;
using System.Xml;
using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.DesktopObjects.Resources;

namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// Raised before a dynamic sub list expands, so that handlers can fill the list.
    /// </summary>
    public delegate void BeforeExpandEventHandler(object sender, ResourceStringList stringList);

    /// <summary>
    /// An action that expands into a list of texts which is filled when it is about to expand;
    /// clicking an entry raises SubItemClicked with its index.
    /// </summary>
    public class DynamicSubListAction : Action
    {
        #region Members
        private readonly ResourceStringList _subItemsList;
        private BeforeExpandEventHandler _beforeExpand;
        private SubItemClicked _subItemClicked;
        #endregion

        #region constructor/destructor
        protected internal DynamicSubListAction()
        {
            _subItemsList = (ResourceStringList)DesktopObjectFactory.CreateInstance(typeof(ResourceStringList));
            _subItemsList.Name = "SubItemsList";
            _subItemsList.SetParent(this);
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets the texts the action expands into.
        /// </summary>
        public ResourceStringList SubItemsList
        {
            get { return _subItemsList; }
        }
        #endregion

        #region Events
        public event BeforeExpandEventHandler BeforeExpand
        {
            add { _beforeExpand += value; }
            remove { _beforeExpand -= value; }
        }

        public event SubItemClicked SubItemClicked
        {
            add { _subItemClicked += value; }
            remove { _subItemClicked -= value; }
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Raises BeforeExpand with the list to fill.
        /// </summary>
        protected void OnBeforeExpand()
        {
            if (_beforeExpand != null)
            {
                _beforeExpand(this, _subItemsList);
            }
        }

        /// <summary>
        /// Raises SubItemClicked with the index of the clicked entry.
        /// </summary>
        protected void OnSubItemClicked(int index)
        {
            if (_subItemClicked != null)
            {
                _subItemClicked(this, index);
            }
        }
        #endregion

        #region serialization
        protected internal override string GetXmlElement()
        {
            return "DynamicSubListAction";
        }
        #endregion
    }
}
