namespace MelmeNix.Application.Infrastructure
{
    // This interface is used to extract device type information saved in
    // xml file, it stores information related to a device.
    public interface IXmlDocumentHelper
    {
        /// <summary>
        /// Reads an element's value from XML text. The other method reads the root name from a file
        /// path.
        /// </summary>
        string GetValueFromXmlContext(string xmlContext, string elementName);

        string GetRootName(string xmlFilePath);
    }
}
