/*
 * Builds action observers from override XML and keeps them in a table owned by the single shared
 * instance. Init walks the child nodes of each given node, picks the observer type by the element
 * name and passes the element to that observer's constructor. The table holds each created
 * observer as a key with a null value, which keeps a reference to it.
 */
using System.Collections;
using System.Xml;

namespace Callalor.DDP.DDPMenuLoader
{
    public class DDPActionObserverManager
    {
        #region services creation
        private static readonly Callalor.DDP.FoundationObjects.ServicesCreationManager<DDPActionObserverManager> _serviceCreationManager =
            new Callalor.DDP.FoundationObjects.ServicesCreationManager<DDPActionObserverManager>();

        public static DDPActionObserverManager GetInstance()
        {
            return _serviceCreationManager.GetServiceInstance();
        }
        #endregion

        /// <summary>
        /// Precondition: actionOverrides is not null. Calling Init again adds further observers and
        /// leaves the earlier ones in the table.
        /// </summary>
        public void Init(XmlNodeList actionOverrides)
        {
            for (int iii = 0; iii < actionOverrides.Count; ++iii)
            {
                XmlNodeList xmlNodeList = actionOverrides[iii].ChildNodes;
                for (int jjj = 0; jjj < xmlNodeList.Count; ++jjj)
                {
                    DDPActionObserver actionOverride = null;
                    XmlNode xmlNode = xmlNodeList[jjj];
                    // Names other than the five cases below leave actionOverride null, so the node
                    // is skipped. This includes comment and text nodes, whose names start with a
                    // hash sign.
                    switch (xmlNode.Name)
                    {
                        case "CommandAction":
                            actionOverride = new DDPCommandActionObserver(xmlNode);
                            break;

                        case "ToggleStateAction":
                            actionOverride = new DDPToggleStateActionObserver(xmlNode);
                            break;

                        case "EnterTextAction":
                            actionOverride = new DDPEnterTextActionObserver(xmlNode);
                            break;

                        case "SelectFromListAction":
                            actionOverride = new DDPSelectFromListActionObserver(xmlNode);
                            break;

                        case "HostControlAction":
                            actionOverride = new DDPHostControlActionObserver(xmlNode);
                            break;
                    }
                    if (null != actionOverride)
                    {
                        // Only the key is used; the value stays null.
                        _actionObservers.Add(actionOverride, null);
                    }
                }
            }
        }

        #region private fields
        private readonly Hashtable _actionObservers = new Hashtable();
        #endregion
    }
}
