namespace MelmeNix.Application.HTMLExport
{
    #region Using Directives

    using System.IO;
    using System.Text;
    using System.Xml;
    using CommonServiceLocator;
    using MelmeNix.Application.Services;
    using MelmeNix.Runtime;

    #endregion

    /// <summary>
    /// The project page xml helper
    /// </summary>
    public class ProjectPageXmlHelper : PageXmlHelper
    {
        /// <summary>
        /// Counts the devices written, used to name the device files.
        /// </summary>
        protected int m_recursiveDeviceCount;

        /// <summary>
        /// Handles significant events like errors and warnings.
        /// </summary>
        protected PrintManagerEvents m_events;

        /// <summary>
        /// Intializes a new instance of the ProjectPageXmlHelper class
        /// </summary>
        /// <param name="events">Handles events from this class.</param>
        public ProjectPageXmlHelper(PrintManagerEvents events)
        {
            m_events = events;

            // Builds ProjectInfo with an empty Description and an empty DeviceNodes list that
            // SetDescription and AddProjectTopology fill in later.
            System.Xml.XmlElement root = m_pageXml.SelectSingleNode("//FDT") as System.Xml.XmlElement;

            if (root != null)
            {
                System.Xml.XmlElement projectInfo = m_pageXml.CreateElement("ProjectInfo");
                if (projectInfo != null)
                {
                    root.AppendChild(projectInfo);

                    System.Xml.XmlElement description =
                            CreateInfoElement(
                                "Description",
                                PrintResourceBundle.Resources.GetString("Print_Text_DeviceNote"),
                                string.Empty);

                    if (description != null)
                    {
                        projectInfo.AppendChild(description);
                    }

                    System.Xml.XmlElement deviceNodes = m_pageXml.CreateElement("DeviceNodes");
                    if (deviceNodes != null)
                    {
                        projectInfo.AppendChild(deviceNodes);
                    }
                }
            }
        }
        
        /// <summary>
        /// Recursive method to add all nodes to the document.
        /// </summary>
        /// <param name="nodeToWrite">The node to write.</param>
        /// <param name="parentNode">The node to write to.</param>
        /// <param name="exportJob">The export job.</param>
        /// <param name="baseLayoutNode">Defines how to layout the page.</param>
        /// <param name="isLastChild">True if the node is the last child of the parent.</param>
        protected void WriteDeviceNode(IProjectNode nodeToWrite, XmlElement parentNode, ExportJob exportJob, XmlElement baseLayoutNode, bool isLastChild)
        {
            if (nodeToWrite == null || parentNode == null || baseLayoutNode == null)
            {
                return;
            }

            // Device pages are named after the project file plus a running count, so the first
            // device written gets "_0.html"; the numbering follows the depth-first order of
            // writing.
            string deviceFileLink =
                exportJob.RelativeSaveLocation + 
                Path.DirectorySeparatorChar + GetProjectFilename(exportJob) + "_" + this.m_recursiveDeviceCount + ".html";
            
            // Links in HTML use forward slashes whatever the platform separator is.
            deviceFileLink = deviceFileLink.Replace(Path.DirectorySeparatorChar.ToString(), "/");

            this.m_recursiveDeviceCount++;

            string userDefinedName = PageXmlHelper.GetUserDefinedName(nodeToWrite, m_events);
            string protocolDependentAddress = PageXmlHelper.GetBusAddress(nodeToWrite);

            string channel = string.Empty;
            // Root nodes have no parent, so their channel stays empty; the parent's channel ID
            // ends with a colon, giving "ID:"; failures leave the channel empty.
            if (nodeToWrite.Parents.Length > 0)
            {
                try
                {
                    IDTMTopologyNode childNode = nodeToWrite.TopologyNode as IDTMTopologyNode;
                    string parentID = nodeToWrite.Parents[0].TopologyNode.NodeID; 
                    channel = new StringBuilder(
                                        childNode.GetCommChannelID(parentID))
                                            .Append(":").ToString();
                }
                catch
                {
                }
            }

            System.Xml.XmlElement ownerElement = m_pageXml.CreateElement("DeviceNode");
            if (ownerElement != null)
            {
                ownerElement.SetAttribute("bus", protocolDependentAddress);
                ownerElement.SetAttribute("name", userDefinedName);
                ownerElement.SetAttribute("id", nodeToWrite.ListItem.DTMID);
                ownerElement.SetAttribute("file", deviceFileLink);
                ownerElement.SetAttribute("channel", channel);

                // The layout passed in belongs to this node only, since callers pass a fresh
                // clone.
                ownerElement.AppendChild(baseLayoutNode);
            }

            // Children get a deep copy of this node's layout plus a connector column: "vert"
            // continues the line, while the last child gets "vspace" so no line runs below it.
            System.Xml.XmlElement perDevice = baseLayoutNode.CloneNode(true) as System.Xml.XmlElement;

            if (perDevice != null)
            {
                string name = "vert";
                if (isLastChild)
                {
                    name = "vspace";
                }

                System.Xml.XmlElement vertInfoElement = m_pageXml.CreateElement("Info");
                if (vertInfoElement != null)
                {
                    vertInfoElement.SetAttribute("name", name);
                    vertInfoElement.SetAttribute("label", string.Empty);
                    vertInfoElement.SetAttribute("value", m_imageLocation);
                }

                System.Xml.XmlElement horizontalInfoElement = m_pageXml.CreateElement("Info");
                if (horizontalInfoElement != null)
                {
                    horizontalInfoElement.SetAttribute("name", "hspace");
                    horizontalInfoElement.SetAttribute("label", string.Empty);
                    horizontalInfoElement.SetAttribute("value", m_imageLocation);
                }

                perDevice.AppendChild(vertInfoElement);
                perDevice.AppendChild(horizontalInfoElement);
            }

            IProjectNode[] childNodes = nodeToWrite.Children;
            if (childNodes.Length > 0)
            {
                System.Xml.XmlElement deviceNodes = m_pageXml.CreateElement("DeviceNodes");

                if (deviceNodes != null)
                {
                    ownerElement.AppendChild(deviceNodes);

                    // Recursion: each level passes a layout one column deeper than its parent.
                    this.WriteSortedNodes(childNodes, perDevice, deviceNodes, exportJob);
                }
            }

            // Appended after the children are written, so the whole subtree is attached in one
            // step.
            parentNode.AppendChild(ownerElement);
        }

        /// <summary>
        /// Gets a project file name and removes the path and '.sgx' extender.
        /// </summary>
        /// <param name="exportJob">Information about the export operation</param>
        /// <returns>Returns the cleaned up project name.</returns>
        public static string GetProjectFilename(ExportJob exportJob)
        {
            string projectFile = exportJob.ProjectFile;

            try
            {
                // A plain path or relative name is not a valid URI, so the exception is ignored
                // and the name is used as it is.
                System.Uri uri = new System.Uri(projectFile);
                string[] segments = uri.Segments;
                if (segments.Length > 0)
                {
                    projectFile = segments[segments.Length - 1];
                }
            }
            catch
            { 
            }

            // Only the last extension is dropped, so "a.b.sgx" gives "a.b".
            int index = projectFile.LastIndexOf(".");

            if (index >= 0)
            {
                projectFile = projectFile.Substring(0, index);
            }

            // some times filename might contains %20 like unnamed%20Project but needs to be unnamed Project
            projectFile = projectFile.Replace("%20", " "); 
            
            return projectFile;
        }

        /// <summary>
        /// Adds the description to the document.
        /// </summary>
        /// <param name="description">The description to add.</param>
        public void SetDescription(string description)
        {
            // Takes the first Info under ProjectInfo, which the constructor places there as the
            // Description entry.
            System.Xml.XmlElement info = m_pageXml.SelectSingleNode("//ProjectInfo/Info") as System.Xml.XmlElement;

            if (info == null)
            {
                XmlElement projectInfo = m_pageXml.SelectSingleNode("//ProjectInfo") as System.Xml.XmlElement;

                if (projectInfo != null)
                {                
                    info = CreateInfoElement(
                                "Description",
                                PrintResourceBundle.Resources.GetString("Print_Text_DeviceNote"),
                                description);

                    if (info != null)
                    {
                        projectInfo.AppendChild(info);
                    }
                }
            }
            else
            {
                info.SetAttribute("value", description);
            }
        }

        /// <summary>
        /// Adds the project topology to the document.
        /// </summary>
        /// <param name="rootNodes">Nodes in the project from which the topology is presented</param>
        /// <param name="exportJob">This is to fill relative save location in device node</param>
        public void AddProjectTopology(IProjectNode[] rootNodes, ExportJob exportJob)
        {
            if (rootNodes == null || rootNodes.Length == 0)
            {
                return;
            }

            // Numbering restarts for each topology so file names match those the device pages are
            // saved under.
            this.m_recursiveDeviceCount = 0;

            System.Xml.XmlElement deviceNodes = m_pageXml.SelectSingleNode("//ProjectInfo/DeviceNodes") as System.Xml.XmlElement;

            if (deviceNodes != null)
            {
                System.Xml.XmlElement layoutInfo = m_pageXml.CreateElement("LayoutInfo");

                this.WriteSortedNodes(rootNodes, layoutInfo, deviceNodes, exportJob);
            }
        }

        /// <summary>
        /// Helper method for writing information in sorted order
        /// </summary>
        /// <param name="rootNodes">Nodes in the project from which the topology will be presented</param>
        /// <param name="layoutInfo">The layout for the table for rows and columns</param>
        /// <param name="xmlNode">The node to which elements will be appended</param>
        /// <param name="exportJob">The export job details for exporting</param>
        private void WriteSortedNodes(IProjectNode[] rootNodes, XmlElement layoutInfo, XmlElement xmlNode, ExportJob exportJob)
        {
            XmlExporter xmlExporter = ServiceLocator.Current.GetInstance<XmlExporter>();

            IProjectNode[] sortedRootNodes = xmlExporter.SortTopologyNodes(rootNodes);

            for (int i = 0; i < sortedRootNodes.Length; i++)
            {
                // The last sibling is flagged so its connector stops at this row.
                bool isLastChild = i == sortedRootNodes.Length - 1;

                // Each sibling gets its own clone so the connector columns added for one sibling
                // do not leak into another.
                System.Xml.XmlElement perInstanceLayoutInfo = layoutInfo.CloneNode(true) as System.Xml.XmlElement;

                this.WriteDeviceNode(sortedRootNodes[i], xmlNode, exportJob, perInstanceLayoutInfo, isLastChild);
            }
        }
    }
}
