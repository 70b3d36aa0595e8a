/*
 * Turns the text of an XML export document into a TopologyImportExport object.
 * ConvertFdt1ExportXmlToFdt3ImportData parses the text into the shared doc and ns fields, then
 * reads the source info and the top-level DtmInfo elements. Each DtmInfo loads its channels, and
 * each channel loads its child DtmInfo elements through the same method, so nesting follows the
 * XML. Any exception makes the call return false, with ImportData possibly half filled. Empty
 * lists are stored as null.
 */
using System;
using System.Xml;
using Fdt;
using Fdt.Frame.ImportExport;

namespace SydaRio.FdtContainer.ExportXmlConverters
{
    public class ExportXmlConverter : IExportXmlConverter
    {
        /// <summary>
        /// Set by LoadXmlDocument; every XPath query below relies on the prefixes registered in ns,
        /// so it must run first.
        /// </summary>
        private XmlDocument doc;
        private XmlNamespaceManager ns;
        public TopologyImportExport ImportData { get; private set; }

        public bool ConvertFdt1ExportXmlToFdt3ImportData(string fdt1ExportContent)
        {
            // A fresh object on each call keeps data from an earlier conversion out; callers
            // should check the result before reading it.
            this.ImportData = new TopologyImportExport();

            try
            {
                this.LoadXmlDocument(fdt1ExportContent);
                // A missing SourceInfo element or attribute throws here and the conversion returns
                // false.
                this.LoadSourceInfo();
                this.LoadSourceDtmInfos();
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private void LoadXmlDocument(string fdt1ExportContent)
        {
            this.doc = new XmlDocument();
            this.doc.LoadXml(fdt1ExportContent);

            this.ns = new XmlNamespaceManager(this.doc.NameTable);
            this.ns.AddNamespace("Fdt", "http://www.prostep.org/fdt/schema/FdtApplicationDataInterchange");
            this.ns.AddNamespace("FdtCfg", "http://www.prostep.org/fdt/schema/FdtCfg");
            this.ns.AddNamespace("FdtInfo", "http://www.prostep.org/fdt/schema/FdtInfo");
            this.ns.AddNamespace("FdtMethodInfo", "http://www.prostep.org/fdt/schema/FdtMethodInfo");
        }

        private void LoadSourceInfo()
        {
            this.ImportData.SourceInfo = new SourceInfo();

            var sourceNode = this.doc.SelectSingleNode("/Fdt:Data/FdtCfg:SourceInfo", this.ns);

            this.ImportData.SourceInfo.Id = sourceNode.Attributes["TcrId"].Value;
            this.ImportData.SourceInfo.Label = sourceNode.Attributes["Label"].Value;
        }

        private void LoadSourceDtmInfos()
        {
            var dtmNodes = this.doc.SelectNodes("/Fdt:Data/FdtCfg:SourceInfo/FdtCfg:DtmInfo", this.ns);
            if (dtmNodes == null || dtmNodes.Count == 0)
            {
                // The fallback searches any depth but keeps only outermost DtmInfo elements, so
                // DTMs nested under channels are not loaded twice at top level.
                dtmNodes = this.doc.SelectNodes("/Fdt:Data/FdtCfg:SourceInfo//FdtCfg:DtmInfo[not(ancestor::FdtCfg:DtmInfo)]", this.ns);
            }

            if (dtmNodes == null || dtmNodes.Count == 0)
            {
                // With no DTMs, DtmNodes keeps whatever the new TopologyImportExport set.
                return;
            }

            FdtList<DtmNode> dtmList = new FdtList<DtmNode>(); 
            foreach (XmlNode xmlDtmNode in dtmNodes)
            {
                var dtmNode = this.LoadSourceDtmInfo(xmlDtmNode);

                if (dtmNode != null)
                {
                    dtmList.Add(dtmNode);
                }
            }

            // An all-skipped list is stored as null, not as an empty list.
            this.ImportData.DtmNodes = dtmList.Count > 0 ? dtmList : null; 
        }

        private Fdt1DtmNode LoadSourceDtmInfo(XmlNode xmlDtmNode)
        {
            if (xmlDtmNode.Attributes == null)
            {
                return null;
            }

            // A missing Label attribute throws and aborts the whole conversion, not just this
            // node.
            var label = xmlDtmNode.Attributes["Label"].Value;
            var dtmInfoXml = this.GetDtmInfoXmlElement(xmlDtmNode);
            // A DtmInfo with no DTMInfo under Instance or ExternalRefInfo is dropped together with
            // its channels and child DTMs.
            if (!string.IsNullOrEmpty(dtmInfoXml))
            {
                var dtmNode = new Fdt1DtmNode
                {
                    Dataset = this.GetDescriptorValue(xmlDtmNode),
                    DtmInfoXml = dtmInfoXml,
                    DtmSystemGuiLabel = label,
                    DtmSystemTag = new Guid(xmlDtmNode.Attributes["DtmSystemTag"].Value),
                    ChannelNodes = this.LoadSourceChannelInfos(xmlDtmNode),
                };

                return dtmNode;
            }

            return null;
        }

        private FdtList<CommunicationChannelNode> LoadSourceChannelInfos(XmlNode xmlDtmNode)
        {
            FdtList<CommunicationChannelNode> channelList = new FdtList<CommunicationChannelNode>();

            var xmlChannels = xmlDtmNode.SelectSingleNode("FdtCfg:Channels", this.ns);
            if (xmlChannels == null)
            {
                // Callers get null, not an empty list, when there is no Channels element.
                return null;
            }

            var chnNodes = xmlChannels.SelectNodes("FdtCfg:Channel", this.ns);
            if (chnNodes == null || chnNodes.Count == 0)
            {
                return null;
            }

            foreach (XmlNode chnNode in chnNodes)
            {
                // IdentificationKey is optional and defaults to an empty string, while Label and
                // Descriptor must exist or the conversion fails.
                var chId = string.Empty;
                var chIdAttribute = chnNode.Attributes["IdentificationKey"];
                if (chIdAttribute != null)
                {
                    chId = chIdAttribute.Value;
                }

                var channelInfo = new CommunicationChannelNode()
                {
                    Id = chId,
                    Label = chnNode.Attributes["Label"].Value,
                    Descriptor = chnNode.Attributes["Descriptor"].Value,
                };

                var subDtmNodes = chnNode.SelectNodes("FdtCfg:ListOfChildDTMInfos/FdtCfg:DtmInfo", this.ns);
                if (subDtmNodes != null && subDtmNodes.Count > 0)
                {
                    FdtList<DtmNode> subDtmInfoList = new FdtList<DtmNode>();
                    foreach (XmlNode subXmlDtmNode in subDtmNodes)
                    {
                        // Recursive call, so grandchildren under deeper channels are loaded the
                        // same way.
                        var dtmNode = this.LoadSourceDtmInfo(subXmlDtmNode);

                        if (dtmNode != null)
                        {
                            subDtmInfoList.Add(dtmNode);
                        }
                    }

                    // When the channel has no child DtmInfo elements, ChildDtmNodes is left unset.
                    channelInfo.ChildDtmNodes = subDtmInfoList.Count > 0 ? subDtmInfoList : null;
                }

                channelList.Add(channelInfo);
            }

            return channelList.Count > 0 ? channelList : null;
        }

        private string GetDtmInfoXmlElement(XmlNode xmlDtmNode)
        {
            // A DTMInfo under Instance wins over one under ExternalRefInfo; OuterXml keeps the
            // element's own tag.
            var xmlRefInfo = xmlDtmNode.SelectSingleNode("FdtCfg:Instance/FdtInfo:DTMInfo", this.ns);
            if (xmlRefInfo != null)
            {
                return xmlRefInfo.OuterXml;
            }

            xmlRefInfo = xmlDtmNode.SelectSingleNode("FdtCfg:ExternalRefInfo/FdtInfo:DTMInfo", this.ns);
            if (xmlRefInfo != null)
            {
                return xmlRefInfo.OuterXml;
            }

            return string.Empty;
        }

        private string GetDescriptorValue(XmlNode xmlDtmNode)
        {
            // Only a Descriptor under Instance counts; otherwise the dataset is an empty string.
            XmlNode xmlDesc = xmlDtmNode.SelectSingleNode("FdtCfg:Instance/FdtCfg:Descriptor", this.ns);
            if (xmlDesc == null)
            {
                return string.Empty;
            }

            return xmlDesc.OuterXml;
        }
    }
}
