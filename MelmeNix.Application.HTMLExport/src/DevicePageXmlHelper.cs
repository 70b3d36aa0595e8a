using System;
using System.Linq;
using System.Xml;
using System.Globalization;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Runtime;

namespace MelmeNix.Application.HTMLExport
{
    /// <summary>
    /// DevicePageXmlHelper class
    /// </summary>
    public class DevicePageXmlHelper : PageXmlHelper
    {
        /// <summary>
        /// device notes
        /// </summary>
        private const string DtmNotes = "Notes";
        /// <summary>
        /// constructor
        /// </summary>
        public DevicePageXmlHelper()
        {
            // The base page XML is expected to have an FDT root; without one no DeviceInfo or
            // Functions nodes exist and SetInfo and AddFunction add nothing.
            var fdtXmlElement = m_pageXml.SelectSingleNode("//FDT") as XmlElement;
            if (fdtXmlElement != null)
            {
                var deviceInfoXmlElement = m_pageXml.CreateElement("DeviceInfo");  //create DeviceInfo member node
                fdtXmlElement.AppendChild(deviceInfoXmlElement);

                XmlElement functionsXmlElement = m_pageXml.CreateElement("Functions");  //create Functions xmlelement
                deviceInfoXmlElement.AppendChild(functionsXmlElement);
            }
        }

        /// <summary>
        /// set user defined name
        /// </summary>
        /// <param name="textValue">text value</param>
        public void SetUserDefinedName(string textValue)
        {
            SetInfo("UserDefinedName", PrintResourceBundle.Resources.GetString("Print_Text_UserDefinedName"), textValue);
        }

        /// <summary>
        /// set Parent
        /// </summary>
        /// <param name="textValue">text value</param>
        public void SetParent(string textValue)
        {
            SetInfo("Parent", PrintResourceBundle.Resources.GetString("Print_Text_Parent"), textValue);
        }

        /// <summary>
        /// set parent file
        /// </summary>
        /// <param name="textValue">text value</param>
        public void SetParentFile(string textValue)
        {
            // The label is empty, so this entry holds only a value for the stylesheet to use.
            SetInfo("ParentFile", string.Empty, textValue);
        }
		
		/// <summary>
        /// set bus address
        /// </summary>
        /// <param name="textValue">text value</param>
        public void SetBusAddress(string textValue)
        {
            SetInfo("BusAddress", PrintResourceBundle.Resources.GetString("Print_Text_BusAddress"), textValue);
        }

        /// <summary>
        /// add function
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="label">label</param>
        /// <param name="functionXml">function XML</param>
        public void AddFunction(string name, string label, XmlNode functionXml)
        {
            if (m_pageXml != null)
            {
                XmlElement functionsXmlElement = m_pageXml.SelectSingleNode("//Functions") as XmlElement;
                if (functionsXmlElement != null)
                {
                    var functionXmlElement = m_pageXml.CreateElement("Function");
                    functionXmlElement.SetAttribute("name", name);
                    functionXmlElement.SetAttribute("label", label);

                    // A function with no XML body is dropped entirely, not added as an empty
                    // element.
                    if (functionXml != null)
                    {
                        var documentVariablesNode = m_pageXml.ImportNode(functionXml, true);
                        functionXmlElement.AppendChild(documentVariablesNode);
                        functionsXmlElement.AppendChild(functionXmlElement);
                    }
                }
            }
        }

        /// <summary>
        /// add function will file
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="label">label</param>
        /// <param name="xhtmlFileName">XHTML file name</param>
        public void AddFunction(string name, string label, string xhtmlFileName)
        {
            if (m_pageXml == null)
            {
                return;
            }

            // Each guard returns silently, so a missing Functions node or file name adds nothing.
            if (!(m_pageXml.SelectSingleNode("//Functions") is XmlElement functionsXmlElement))
            {
                return;
            }

            if (string.IsNullOrEmpty(xhtmlFileName))
            {
                return;
            }

            var functionXmlElement = m_pageXml.CreateElement("Function");
            functionXmlElement.SetAttribute("name", name);
            functionXmlElement.SetAttribute("label", label);
 
            var documentVariablesXmlElement = m_pageXml.CreateElement("DocumentVariables");
            // The file name is stored as a namespaced name attribute on both the DocumentVariables
            // element and its child.
            documentVariablesXmlElement.SetAttribute("name", "x-schema:FDTDataTypesSchema.xml", xhtmlFileName);

            var documentVariableXmlElement = m_pageXml.CreateElement("DocumentVariable");
            documentVariableXmlElement.SetAttribute("name", "x-schema:FDTDataTypesSchema.xml", xhtmlFileName);

            documentVariablesXmlElement.AppendChild(documentVariableXmlElement);
            functionXmlElement.AppendChild(documentVariablesXmlElement);

            functionsXmlElement.AppendChild(functionXmlElement);
        }

        /// <summary>
        /// Extract Document Variables
        /// </summary>
        /// <param name="functionXml">function XML</param>
        /// <param name="hasPrivateStyleSheet">has private style sheet</param>
        /// <returns>Xml Node</returns>
        internal XmlNode ExtractDocumentVariables(string functionXml, out bool hasPrivateStyleSheet)
        {
            var xmlDocument = new XmlDocument();
            // Throws an XmlException when the function XML is not well formed.
            xmlDocument.LoadXml(functionXml);
            var xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
            xmlNamespaceManager.AddNamespace("ns", "x-schema:DTMDocumentationSchema.xml");
            xmlNamespaceManager.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
            xmlNamespaceManager.AddNamespace("dtmi", "x-schema:DTMInformationSchema.xml");
            
            //get if we have a private style sheet
            hasPrivateStyleSheet = false;
            // Local prefixes are bound to the schema URIs; the query matches by URI, not by the
            // prefix in the source.
            var styleForwholenode = xmlDocument.SelectSingleNode("//ns:DTMStyleForCompleteDocument", xmlNamespaceManager);
            if (styleForwholenode != null)
            {
                // Content of 10 characters or fewer does not count as a private stylesheet.
                string stylesheet = styleForwholenode.InnerXml;
                //arbitrary number for nuisance guard
                hasPrivateStyleSheet = stylesheet.Length > 10;
            }

            //Document variables
            var documentVariablesNode = xmlDocument.SelectSingleNode("//ns:DocumentVariables", xmlNamespaceManager);
            if (documentVariablesNode != null && documentVariablesNode.ParentNode != null)
            {
                // Detached from its parent so the caller can import it without the rest of the
                // function document.
                documentVariablesNode = documentVariablesNode.ParentNode.RemoveChild(documentVariablesNode);
            }

            // Null when the function XML has no DocumentVariables element.
            return documentVariablesNode;
        }

        /// <summary>
        /// set information
        /// </summary>
        /// <param name="infoName">info name</param>
        /// <param name="infoLabel">info label</param>
        /// <param name="infoValue">info Value</param>
        protected void SetInfo(string infoName, string infoLabel, string infoValue)
        {
            // An existing Info entry is updated in place, so calling a setter twice never adds a
            // duplicate.
            if (!(m_pageXml.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, "//Info[name=\"{0}\"]", infoName)) is
                    XmlElement infoElement))
            {
                XmlElement deviceInfoElement = m_pageXml.SelectSingleNode("//DeviceInfo") as XmlElement;
                if (deviceInfoElement != null)
                {
                    // New entries go under DeviceInfo; without that node the value is silently
                    // dropped.
                    infoElement = CreateInfoElement(infoName, infoLabel, infoValue);
                    if (infoElement != null)
                    {
                        deviceInfoElement.AppendChild(infoElement);
                    }
                }
            }
            else
            {
                infoElement.SetAttribute("name", infoName);
                infoElement.SetAttribute("label", infoLabel);
                infoElement.SetAttribute("value", infoValue);
            }
        }

        /// <summary>
        /// set device description
        /// </summary>
        /// <param name="node">project node</param>
        public void SetDeviceDescription(IProjectNode node)
        {
            // The node must not be null; a null ListItem still passes, and each field then falls
            // back to empty text.
            var dtmInfo = ServiceLocator.Current.GetInstance<IDtmInfoService>().GetDtmInfo(node.ListItem);
            SetDeviceTypeInfo(GetDeviceTag(node), GetDeviceName(dtmInfo), GetDeviceVendor(dtmInfo),
                GetVersion(dtmInfo), GetDtmCategory(dtmInfo), GetDtmClassification(dtmInfo),
                GetDeviceProtocol(node), GetDeviceChannel(node), GetAddress(node),
                GetDtmState(node), GetDeviceSystemtag(node));
        }
        
        /// <summary>
        /// Get Device System Tag
        /// </summary>
        /// <param name="node">project node</param>
        /// <returns>Device System Tag, if address is null - empty string</returns>
        private string GetDeviceSystemtag(IProjectNode node)
        {
            return node.ListItem != null ? node.ListItem.DTMID : string.Empty;
        }

        /// <summary>
        /// Get Dtm State
        /// </summary>
        /// <param name="node">project node</param>
        /// <returns>DTM state, if list item is null - empty string</returns>
        private string GetDtmState(IProjectNode node)
        {
            return node.ListItem != null ? ServiceLocator.Current.GetInstance<IDtmStateService>().GetStateInformation(node.ListItem.DTMState) : string.Empty;
        }

        /// <summary>
        /// Get Dtm Classification
        /// </summary>
        /// <param name="dtmInfo">dtm info</param>
        /// <returns>Classification, if address is null - empty string</returns>
        private string GetDtmClassification(IDtmInfo dtmInfo)
        {
            return dtmInfo != null ? dtmInfo.Classifications : string.Empty;
        }

        /// <summary>
        /// Get Dtm Category
        /// </summary>
        /// <param name="dtmInfo">dtm info</param>
        /// <returns>Category, if address is null - empty string</returns>
        private string GetDtmCategory(IDtmInfo dtmInfo)
        {
            return dtmInfo != null ? dtmInfo.DtmCategoryName : string.Empty;
        }

        /// <summary>
        /// Get Device Vendor
        /// </summary>
        /// <param name="dtmInfo">dtm info</param>
        /// <returns>Device vendor, if address is null - empty string</returns>
        private string GetDeviceVendor(IDtmInfo dtmInfo)
        {
            return dtmInfo != null ? dtmInfo.DeviceVendor : string.Empty;
        }

        /// <summary>
        /// Get Device Name
        /// </summary>
        /// <param name="dtmInfo">dtm info</param>
        /// <returns>Device name, if address is null - empty string</returns>
        private string GetDeviceName(IDtmInfo dtmInfo)
        {
            return dtmInfo != null ? dtmInfo.DeviceName : string.Empty;
        }

        /// <summary>
        /// Get Device Tag
        /// </summary>
        /// <param name="node">project node</param>
        /// <returns>TAG, if address is null - empty string</returns>
        private string GetDeviceTag(IProjectNode node)
        {
            return node.ListItem != null ? node.ListItem.TAG : string.Empty;
        }

        /// <summary>
        /// Get Version
        /// </summary>
        /// <param name="dtmInfo">dtm info</param>
        /// <returns>Version, if address is null - empty string</returns>
        private string GetVersion(IDtmInfo dtmInfo)
        {
            if (dtmInfo == null || dtmInfo.DeviceVersion == null)
            {
                return string.Empty;
            }
            // Example: version "1.2" with date "2020-01-01" reads "1.2 / 2020-01-01"; a blank date
            // gives the version alone.
            var version = new CustomVersion(dtmInfo.DeviceVersion).ToString();
            var date = dtmInfo.DeviceDate;
            return !string.IsNullOrWhiteSpace(date) ? version + " / " + date : version;
        }

        /// <summary>
        /// Get Device Channel
        /// </summary>
        /// <param name="node">project node</param>
        /// <returns>Device channel, if address is null - empty string</returns>
        private string GetDeviceChannel(IProjectNode node)
        {
            // Uses the first parent only; a parent with a null ListItem throws here.
            return !node.Parents.ToList().Any() ? string.Empty : node.TopologyNode.GetCommChannelID(node.Parents[0].ListItem.DTMID);
        }

        /// <summary>
        /// Get Device Protocol
        /// </summary>
        /// <param name="node">project node</param>
        /// <returns>Device protocol, if address is null - empty string</returns>
        private string GetDeviceProtocol(IProjectNode node)
        {
            return node.ListItem != null ? ServiceLocator.Current.GetInstance<IProtocolsProvider>().GetAllProtocolsName(node.ListItem) : string.Empty;
        }

        /// <summary>
        /// Get Address
        /// </summary>
        /// <param name="node">project node</param>
        /// <returns>Device address, if address is null - empty string</returns>
        private string GetAddress(IProjectNode node)
        {
            if (!node.Parents.ToList().Any())
            {
                return string.Empty;
            }

            // Picks the first protocol this device requires that its first parent supports;
            // ListItem and DTMTypeInfo must be set.
            var busProtocol = node.ListItem.DTMTypeInfo.RequiredProtocols.FirstOrDefault(requiredProtocol =>
                node.Parents[0].ListItem.DTMTypeInfo.SupportedProtocols.Any(supportProtocol =>
                    supportProtocol.ProtocolId == requiredProtocol.ProtocolId));

            var currentBusAddress = busProtocol == null ? null:
            ServiceLocator.Current.GetInstance<ICustomBusAddressService>().
                GetCustomBusAddress(node.ListItem, busProtocol.ProtocolId);

            // Empty when no common protocol exists or no custom address is stored for it.
            return currentBusAddress != null ? currentBusAddress.DisplayAddress : string.Empty;
        }

        /// <summary>
        /// Accepting device parameters for html print of device.
        /// </summary>
        /// <param name="tag">device tag</param>
        /// <param name="deviceName">device name</param>
        /// <param name="deviceVendor">device vendor</param>
        /// <param name="deviceVersion">device version</param>
        /// <param name="catagory">catagory</param>
        /// <param name="classification">classfication</param>
        /// <param name="protocol">protocol</param>
        /// <param name="channel">channel</param>
        /// <param name="address">address</param>
        /// <param name="dtmState">dtmState</param>
        /// <param name="dtmid">dtmid</param>
        public void SetDeviceTypeInfo(string tag, string deviceName, string deviceVendor, string deviceVersion,
                                     string catagory, string classification, string protocol, string channel,
                                     string address, string dtmState, string dtmid)
        {
            var resourceManager = PrintResourceBundle.Resources;
            //Device type info section
            SetInfo("DeviceTypeInfo", resourceManager.GetString("Print_Text_DeviceTypeInfo"), string.Empty);

            SetInfo("DeviceTypeInfoTag", resourceManager.GetString("Print_Text_TagName"), tag);
            SetInfo("DeviceTypeInfoName", resourceManager.GetString("Print_Text_DeviceName"), deviceName);
            SetInfo("DeviceTypeInfoVendor", resourceManager.GetString("Print_Text_DeviceVendor"), deviceVendor);
            SetInfo("DeviceTypeInfoVersion", resourceManager.GetString("Print_Text_DeviceVersion"), deviceVersion);
            SetInfo("DeviceTypeInfoCatagory", resourceManager.GetString("Print_Text_DeviceCategory"), catagory);
            SetInfo("DeviceTypeInfoClassification", resourceManager.GetString("Print_Text_DeviceClassification"),
                    classification);
            SetInfo("DeviceTypeInfoProtocols", resourceManager.GetString("Print_Text_DeviceProtocols"), protocol);
            SetInfo("DeviceTypeInfoChannel", resourceManager.GetString("Print_Text_DeviceChannel"), channel);
            SetInfo("DeviceTypeInfoAddress", resourceManager.GetString("Print_Text_DeviceAddress"), address);
            SetInfo("DeviceTypeInfoState", resourceManager.GetString("Print_Text_DeviceState"), dtmState);
            SetInfo("DeviceTypeInfoSystemTag", resourceManager.GetString("Print_Text_DeviceSystemTag"), dtmid);
        }

        /// <summary>
        /// Set Dtm Information
        /// </summary>
        /// <param name="node">project node</param>
        internal void SetDtmInfo(IProjectNode node)
        {
            var dtmInfo = ServiceLocator.Current.GetInstance<IDtmInfoService>().GetDtmInfo(node.ListItem);
            var extendedInfo = GetExtenedInfo(dtmInfo);

            SetDTMInfo(GetDtmFdtVersion(dtmInfo), GetDtmName(dtmInfo), GetDtmVendor(dtmInfo),
                GetDtmVersion(extendedInfo), GetDtmProgId(extendedInfo), GetDtmDllPath(extendedInfo));
        }

        /// <summary>
        /// Get Dtm DLL Path
        /// </summary>
        /// <param name="extendedInfo">DTM extended info</param>
        /// <returns>DLL name, if address is null - empty string</returns>
        private string GetDtmDllPath(IDtmExtendedInfo extendedInfo)
        {
            return extendedInfo != null ? extendedInfo.DtmExecutablePath : string.Empty;
        }

        /// <summary>
        /// Get Dtm ProgID
        /// </summary>
        /// <param name="extendedInfo">DTM extended info</param>
        /// <returns>ProgID, if address is null - empty string</returns>
        private string GetDtmProgId(IDtmExtendedInfo extendedInfo)
        {
            return extendedInfo != null ? extendedInfo.DtmProgId : string.Empty;
        }

        /// <summary>
        /// Get Extened Info
        /// </summary>
        /// <param name="dtmInfo">dtm info</param>
        /// <returns>DTM extended info</returns>
        private IDtmExtendedInfo GetExtenedInfo(IDtmInfo dtmInfo)
        {
            // A null info skips the service call and gives null, which every extended-info getter
            // maps to empty text.
            return dtmInfo != null ? ServiceLocator.Current.GetInstance<IDtmInfoService>().GetExtendedDtmInfo(dtmInfo) : null;
        }

        /// <summary>
        /// Get Dtm Version
        /// </summary>
        /// <param name="extendedInfo">DTM extended info</param>
        /// <returns>Version, if address is null - empty string</returns>
        private string GetDtmVersion(IDtmExtendedInfo extendedInfo)
        {
            if (extendedInfo == null || extendedInfo.DtmVersion == null)
            {
                return string.Empty;
            }
            var version = extendedInfo.DtmVersion;
            var date = extendedInfo.DtmDate;
            return !string.IsNullOrWhiteSpace(date) ? version + " / " + date : version;
        }

        /// <summary>
        /// Get Dtm Vendor
        /// </summary>
        /// <param name="dtmInfo">dtm info</param>
        /// <returns>dtm vendor, if address is null - empty string</returns>
        private string GetDtmVendor(IDtmInfo dtmInfo)
        {
            return dtmInfo != null ? dtmInfo.DtmVendor : string.Empty;
        }

        /// <summary>
        /// Get Dtm Name
        /// </summary>
        /// <param name="dtmInfo">dtm info</param>
        /// <returns>Device name, if address is null - empty string</returns>
        private string GetDtmName(IDtmInfo dtmInfo)
        {
            return dtmInfo != null ? dtmInfo.DtmName : string.Empty;
        }

        /// <summary>
        /// Get Dtm Fdt Version
        /// </summary>
        /// <param name="dtmInfo">DTM info</param>
        /// <returns>FDT version, if address is null - empty string</returns>
        private string GetDtmFdtVersion(IDtmInfo dtmInfo)
        {
            return dtmInfo != null ? new CustomVersion(dtmInfo.FdtVersion).ToString() : string.Empty;
        }

        /// <summary>
        /// Accepting DTM (container/Device/Interface dtm) parameters for html print.
        /// </summary>
        /// <param name="fdtVersion">FDT version</param>
        /// <param name="dtmName">DTM name</param>
        /// <param name="dtmVendor">vendor</param>
        /// <param name="dtmVersion">version</param>
        /// <param name="dtmProgId">progid</param>
        /// <param name="dtmExecutablePath">DLL name along with the path(ContainerLocation + \\ + DLLName)</param>
        public void SetDTMInfo(string fdtVersion, string dtmName,
                                       string dtmVendor, string dtmVersion,
                                       string dtmProgId, string dtmExecutablePath)
        {
            var resourceManager = PrintResourceBundle.Resources;
            //DTM info section
            SetInfo("DTMInfo", resourceManager.GetString("Print_Text_DtmInfo"), string.Empty);

            SetInfo("DTMInfoFdtVersion", resourceManager.GetString("Print_Text_DtmInfoFdtVersion"), fdtVersion);
            SetInfo("DTMInfoName", resourceManager.GetString("Print_Text_DtmInfoName"), dtmName);
            SetInfo("DTMInfoVendor", resourceManager.GetString("Print_Text_DtmInfoVendor"), dtmVendor);
            SetInfo("DTMInfoVersion", resourceManager.GetString("Print_Text_DtmInfoVersion"), dtmVersion);
            SetInfo("DTMInfoProgId", resourceManager.GetString("Print_Text_DtmInfoProgId"), dtmProgId);
            SetInfo("DTMInfoDllPath", resourceManager.GetString("Print_Text_DtmInfoDllFilePath"),
                   dtmExecutablePath);
        }
        /// <summary>
        /// Set Dtm Notes
        /// </summary>
        /// <param name="node">project node</param>
        /// <param name="isPrintDescriptionOrInfo">parameter to decider call for print description or print info</param>
        public void SetDtmNotes(IProjectNode node, bool isPrintDescriptionOrInfo)
        {
            // ListItem must be set; a missing Notes attribute is handled like empty notes.
            var notes = node.ListItem.CustomAttributes.Exists(DtmNotes) ? node.ListItem.CustomAttributes[DtmNotes] : string.Empty;
            SetDeviceNotes(notes, isPrintDescriptionOrInfo);
        }
        /// <summary>
        /// Get Device notes and call method to add to html
        /// </summary>
        /// <param name="notes">custom device notes</param>
        /// <param name="isPrintDescriptionOrInfo">parameter to decider call for print description or print info </param>
        public void SetDeviceNotes(string notes,bool isPrintDescriptionOrInfo)
        {            
            // Description printing shows notes only when there are some; info printing shows a
            // no-notes entry only when there are none. The other two cases add nothing.
            if (string.IsNullOrEmpty(notes))
            {
                if (!isPrintDescriptionOrInfo)
                {
                    SetInfo("DeviceTypeInfoNotes", PrintResourceBundle.Resources.GetString("Print_Text_DeviceNotes"), string.Empty);
                    SetInfo("DeviceNotes", PrintResourceBundle.Resources.GetString("Print_Text_NoDeviceNotes"), string.Empty);
                }
            }
            else
            {
                if (isPrintDescriptionOrInfo)
                {
                    SetInfo("DeviceTypeInfoNotes", PrintResourceBundle.Resources.GetString("Print_Text_DeviceNotes"), string.Empty);
                    // The notes text is passed as the label, not the value, of the DeviceNotes
                    // entry.
                    SetInfo("DeviceNotes", notes, string.Empty);
                }
            }
        }
    }
}
