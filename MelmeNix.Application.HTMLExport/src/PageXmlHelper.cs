namespace MelmeNix.Application.HTMLExport
{
    #region Using Directives

    using System;
    using System.Xml;
    using Fdt.Dtm;
    using CommonServiceLocator;
    using MelmeNix.Application.Exceptions;
    using MelmeNix.Application.Services;
    using MelmeNix.Runtime;

    #endregion

    /// <summary>
    /// The project page xml helper
    /// </summary>
    public class PageXmlHelper
    {
        /// <summary>
        /// protected member variables
        /// </summary>
        protected XmlDocument m_pageXml;

        /// <summary>
        /// location of image files
        /// </summary>
        protected string m_imageLocation;

        /// <summary>
        /// Gets BaseXml.
        /// </summary>
        protected virtual string BaseXml 
        { 
            get 
            {             
                // Every page starts from this skeleton; the setters below rely on the PageInfo and
                // ApplicationInfo elements existing and do nothing when they are not found.
                return "<FDT xmlns:fdt='x-schema:FDTDataTypesSchema.xml'>\r\n" + 
                    "<PageInfo>\r\n" + 
                    "<ApplicationInfo>\r\n" + 
                    "</ApplicationInfo>\r\n" + 
                    "</PageInfo>\r\n" + 
                    "</FDT>"; 
            }
        }

        /// <summary>
        /// Intializes a new instance of the PageXmlHelper class
        /// </summary>
        public PageXmlHelper()
        {
            m_pageXml = new XmlDocument();
            m_pageXml.LoadXml(BaseXml);
        }

        /// <summary>
        /// This method extracts and returns a devices bus address.
        /// </summary>
        /// <param name="node">
        /// The DTMTopologyNode the bus Address is extracted 
        /// for.
        /// </param>
        /// <returns>
        /// The DTMs bus address or a dash '-' if the bus address 
        /// could not be reterived.
        /// </returns>
        public static string GetBusAddress(IProjectNode node)
        {
            try
            {
                IDTMListItem item = node.ListItem;
                Guid protocolID;

                // A host has no parent to take a protocol from, so the empty Guid is passed as its
                // protocol.
                if (item.DTMTypeInfo.DTMType == DtmCategory.Host)
                {
                    protocolID = default(Guid);
                }
                else
                {
                    // Only the first parent is used to pick the protocol.
                    protocolID = GetProtocolId(node.Parents[0].ListItem, item);
                }

                ICustomBusAddressService customBusAddress = ServiceLocator.Current.GetInstance<ICustomBusAddressService>();
                return customBusAddress.GetDisplayBusAddress(node.ListItem, protocolID);
            }
            catch (CancelException)
            {
                throw;
            }
            catch (System.Exception)
            {
                return "-";
            }
        }

        /// <summary>
        /// Extracts the User defined property from a DTM Topology node 
        /// (TAG field from the DTMInfo)
        /// </summary>
        /// <param name="node">The node the information is taken from</param>
        /// <param name="prEvent">The event manager used to notify external listeners.</param>
        /// <returns>Returns the user defined name.</returns>
        public static string GetUserDefinedName(IProjectNode node, PrintManagerEvents prEvent)
        {
            // A null node yields an empty name; a failure reading TAG is reported through the
            // events and also yields an empty name.
            if (node != null)
            {
                try
                {
                    return node.ListItem.TAG;
                }
                catch (System.Exception ex)
                {
                    if (prEvent != null)
                    {
                        prEvent.OnDTMError(null, node.ListItem, ex.Message);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Extracts the User defined property from a DTM Topology node 
        /// (TAG field from the DTMInfo)
        /// </summary>
        /// <param name="node">The node to examine for a parent.</param>
        /// <param name="prEvents">Event manager used to notify listeners of significant events.</param>
        /// <returns>Returns the user defined name.</returns>
        public static string GetParentUserDefinedName(IProjectNode node, PrintManagerEvents prEvents)
        {
            if (node != null)
            {
                IProjectNode[] parents = node.Parents;
                if (parents.Length > 0)
                {
                    return GetUserDefinedName(parents[0], prEvents);
                }
            }

            // A node with no parent, or a null node, shows a dash.
            return "-";
        }
        
        /// <summary>
        /// Sets the file attribute
        /// </summary>
        /// <param name="projectFile">The project file name to set</param>
        public void SetFile(string projectFile)
        {
            System.Xml.XmlElement pageInfo = m_pageXml.SelectSingleNode("//PageInfo") as System.Xml.XmlElement;

            if (pageInfo != null)
            {
                // Gives the localized label, a space, then the file name.
                string value = new System.Text.StringBuilder(
                    PrintResourceBundle.Resources.GetString("Print_Text_ProjectFile")).Append(" ").Append(projectFile).ToString();

                pageInfo.SetAttribute("file", value);
            }
        }

        /// <summary>
        /// Sets the title attribute
        /// </summary>
        /// <param name="title">Title of the document to set.</param>
        public void SetTitle(string title)
        {
            System.Xml.XmlElement pageInfo = m_pageXml.SelectSingleNode("//PageInfo") as System.Xml.XmlElement;
            
            if (pageInfo != null)
            {
                string value = title;
                pageInfo.SetAttribute("title", value);
            }
        }
        
        /// <summary>
        /// Sets the image attribute
        /// </summary>
        /// <param name="imageFile">The image file to set</param>
        public void SetImage(string imageFile)
        {
            // Kept so the tree rows can point their connector images at the same location.
            m_imageLocation = imageFile;

            System.Xml.XmlElement pageInfo = m_pageXml.SelectSingleNode("//PageInfo") as System.Xml.XmlElement;
            
            if (pageInfo != null)
            {
                string value = imageFile;
                pageInfo.SetAttribute("image", value);
            }
        }
        
        /// <summary>
        /// Sets the footer attribute
        /// </summary>
        /// <param name="date">The date the export was done</param>
        /// <param name="time">The time the export was done</param>
        /// <param name="userRole">The current user</param>
        public void SetFooter(string date, string time, string userRole)
        {
            System.Xml.XmlElement pageInfo = m_pageXml.SelectSingleNode("//PageInfo") as System.Xml.XmlElement;

            if (pageInfo != null)
            {
                string footerFormat = PrintResourceBundle.Resources.GetString("Print_Text_PageFooter");
                // The localized footer format takes the date as {0}, the time as {1} and the user
                // role as {2}.
                string value = string.Format(footerFormat, date, time, userRole);
                pageInfo.SetAttribute("footer", value);
            }
        }

        /// <summary>
        /// Sets the application name element
        /// </summary>
        /// <param name="appName">The url of the image file to load into the element</param>
        public void SetApplicationName(string appName)
        {
            System.Xml.XmlElement appInfo = m_pageXml.SelectSingleNode("//ApplicationInfo") as System.Xml.XmlElement;
            
            if (appInfo != null)
            {
                string value = appName;
                appInfo.SetAttribute("name", value);
            }
        }

        /// <summary>
        /// Sets the application version element
        /// </summary>
        /// <param name="appVersion">The application version to display</param>
        public void SetApplicationVersion(string appVersion)
        {
            System.Xml.XmlElement appInfo = m_pageXml.SelectSingleNode("//ApplicationInfo") as System.Xml.XmlElement;
            
            if (appInfo != null)
            {
                string value = appVersion;
                appInfo.SetAttribute("version", value);
            }
        }

        /// <summary>
        /// Gets the page specific xml.
        /// </summary>
        public string Xml
        {
            get 
            {
                return m_pageXml.OuterXml; 
            }
        }

        /// <summary>
        /// Creates an element conforming to the Info element stucture.
        /// </summary>
        /// <param name="name">The name attribute of the element.</param>
        /// <param name="label">The label attribute of the element.</param>
        /// <param name="value">The value attribute of the element.</param>
        /// <returns>An XmlElement conforming to the Info element structure</returns>
        protected System.Xml.XmlElement CreateInfoElement(string name, string label, string value)
        {
            System.Xml.XmlElement infoElement = m_pageXml.CreateElement("Info");
            if (infoElement != null)
            {
                infoElement.SetAttribute("name", name);
                infoElement.SetAttribute("label", label);
                infoElement.SetAttribute("value", value);
            }

            return infoElement;
        }

        /// <summary>
        /// Gets the ID for the first supported protocol of the required protocols.
        /// </summary>
        /// <param name="parentItem">The parent list item.</param>
        /// <param name="item">The item representing the DTM.</param>
        /// <returns>The ID of the protocol.</returns>
        private static Guid GetProtocolId(IDTMListItem parentItem, IDTMListItem item)
        {
            // The parent's supported protocols are the outer loop, so a parent order decides which
            // shared protocol wins; with no match the empty Guid is returned.
            foreach (var parentProtocol in parentItem.DTMTypeInfo.SupportedProtocols)
            {
                foreach (var protocol in item.DTMTypeInfo.RequiredProtocols)
                {
                    if (protocol.ProtocolId.CompareTo(parentProtocol.ProtocolId) == 0)
                    {
                        return protocol.ProtocolId;
                    }
                }
            }

            return default(Guid);
        }
    }
}
