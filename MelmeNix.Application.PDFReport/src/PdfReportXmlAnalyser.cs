namespace MelmeNix.Application.PDFReport
{
    using System.ComponentModel.Composition;
    using System.Xml;
    using MelmeNix.Application.Services;

    /// <summary>
    /// Reads the file hierarchy an HTML export hands on to the report (the project page's XML, one
    /// DeviceNode with the device's id and page file for each device).
    /// </summary>
    [Export(typeof(IPdfReportXmlAnalyser))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PdfReportXmlAnalyser : IPdfReportXmlAnalyser
    {
        private readonly XmlDocument _fileHierarchy = new XmlDocument();

        public void Initialize(string xmlFileString)
        {
            _fileHierarchy.LoadXml(xmlFileString);
        }

        /// <summary>
        /// The page file of the device, relative to the folder of the main page; empty when the
        /// export wrote no page for it.
        /// </summary>
        public string GetDeviceHtmlFileNameByDeviceId(string deviceId)
        {
            foreach (XmlElement deviceNode in _fileHierarchy.GetElementsByTagName("DeviceNode"))
            {
                if (deviceNode.GetAttribute("id") == deviceId)
                {
                    return deviceNode.GetAttribute("file");
                }
            }

            return string.Empty;
        }
    }
}
